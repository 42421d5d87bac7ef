// The host's part: builds one scene from the game's scripts, loads it and runs frames, as Unity would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// These four are set only when LoadScene runs the builder below, so they stay null until then and
// refer to the freshly built objects after each load.
Script_InventoryHUD hud = null;
Script_PlayerInventory inventory = null;
GameObject[] stones = null;
GameObject water = null;

// AddScene only stores the lambda and returns its index, 0 here as the first scene registered;
// none of the building runs yet.
int scene = SceneManager.AddScene(() =>
{
    var player = new GameObject("Player") { tag = "Player" };
    player.AddComponent<CharacterController>();
    inventory = player.AddComponent<Script_PlayerInventory>();
    var throwing = player.AddComponent<Script_Throwing>();

    var hudObject = new GameObject("HUD");
    hud = hudObject.AddComponent<Script_InventoryHUD>();
    hud.stoneIcon = new Sprite("stone icon");
    hud.audioSource = hudObject.AddComponent<AudioSource>();
    hud.notificationSounds = new[] { new AudioClip("notification") };
    for (int i = 0; i < 4; i++)
    {
        var slot = new GameObject("Slot " + i);
        slot.transform.parent = hudObject.transform;
        hud.slotIcons.Add(slot.AddComponent<Image>());
        hud.slotIcons[i].enabled = false;
    }
    var hand = new GameObject("Hand");
    hand.transform.parent = hudObject.transform;
    hand.SetActive(false);

    // A prefab is an asset, so the loop never runs its scripts and Find skips it; only copies made
    // by Instantiate, which keep the Stone tag, are in the scene.
    var stonePrefab = GameObject.Prefab("Stone");
    stonePrefab.tag = "Stone";
    stonePrefab.AddComponent<BoxCollider>();
    stonePrefab.AddComponent<Script_StoneBehavior>();
    inventory.hud = hud;
    throwing.inventory = inventory;
    throwing.hud = hud;
    // Instantiate on this Rigidbody hands back the matching Rigidbody of the copy, not the copied
    // GameObject.
    throwing.stonePrefab = stonePrefab.AddComponent<Rigidbody>();
    throwing.handImage = hand.AddComponent<Image>();
    throwing.handSprites = new[] { new Sprite("hand 1"), new Sprite("hand 2") };

    stones = Enumerable.Range(0, 3).Select(i =>
    {
        var stone = new GameObject("Stone " + i);
        // i - 1 puts the three pickups at x = -1, 0 and 1, with z = 2; they stay untagged, so a
        // search for the Stone tag never finds them.
        stone.transform.position = new Vector3(i - 1, 0, 2);
        stone.AddComponent<BoxCollider>();
        stone.AddComponent<Script_StoneCollectible>();
        return stone;
    }).ToArray();

    water = new GameObject("Water") { tag = "Water" };
    water.transform.position = new Vector3(0, -1, 10);
    water.transform.localScale = new Vector3(20, 1, 20);
    water.AddComponent<BoxCollider>();
    var stars = water.AddComponent<Script_WaterEffectStar>();
    stars.starPairs = new[] { new StarPair { surfaceStar = GameObject.Prefab("Surface star"), topStar = GameObject.Prefab("Top star") } };
    stars.starPairs[0].surfaceStar.tag = "SurfaceStar";
    stars.starPairs[0].topStar.tag = "TopStar";
    stars.waterSurface = water.transform;
    stars.lakeCenter = water.transform;
    stars.flyingPrefab = GameObject.Prefab("Flying star");

    var menu = new GameObject("Pause menu").AddComponent<Script_Pause_menu>();
    menu.pausePanel = new GameObject("Pause panel");
    menu.pausePanel.transform.parent = menu.transform;
});

void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(0.1f); }
string Slots() => string.Join("", hud.slotIcons.Select(s => s.enabled ? "#" : "."));

SceneManager.LoadScene(scene);
// The first frame runs Awake and then Start on every live script before any Update.
Frames(1);
Console.WriteLine($"Loaded, paused: timeScale {Time.timeScale}");
// A press counts as down from now until the end of the next frame, so the key is seen by that one
// frame only.
Input.PressKey(KeyCode.Escape);
Frames(1);
Console.WriteLine($"Escape: timeScale {Time.timeScale}");

foreach (var stone in stones)
{
    Input.PressMouseButton(0);
    // OnMouseOver runs at once, while button 0 already reads as down; the frame after it clears
    // the press, so the next stone's click starts clean.
    stone.SendMessage("OnMouseOver");
    Frames(1);
}
Console.WriteLine($"Picked up: count {inventory.stoneCount}, HUD slots {Slots()}");

// mouseScrollDelta.y reads -1 during the next frame only.
Input.ScrollWheel(-1f);
Frames(1);
Input.PressMouseButton(1);
// Five frames of 0.1 s each, scaled by whatever Time.timeScale is at that moment.
Frames(5);
// Returns the first live object tagged Stone; the prefab is an asset and the pickups are untagged,
// so of the objects built here only an Instantiate copy of the prefab can match.
GameObject thrown = GameObject.FindGameObjectWithTag("Stone");
Console.WriteLine($"Thrown: count {inventory.stoneCount}, HUD slots {Slots()}, stone at {thrown.transform.position} flying {thrown.GetComponent<Rigidbody>().linearVelocity}");

// It lands in the water: the physics events of that moment.
thrown.transform.position = new Vector3(3, -1, 12);
// There is no physics here, so the host moves the stone and sends both events itself, the trigger
// on the water first.
water.SendMessage("OnTriggerEnter", thrown.GetComponent<Collider>());
thrown.SendMessage("OnCollisionEnter", new Collision(water, new ContactPoint(thrown.transform.position)));
// Runs frames one at a time until a live object tagged TopStar exists, for at most 200 frames.
for (int i = 0; i < 200 && GameObject.FindGameObjectWithTag("TopStar") == null; i++) Frames(1);

// A destroyed object is dropped from the engine's list and counts as null under Object's ==, so
// this prints True once the stone is gone.
Console.WriteLine($"Stone gone: {GameObject.FindGameObjectWithTag("Stone") == null}");
Console.WriteLine($"Surface star at {GameObject.FindGameObjectWithTag("SurfaceStar").transform.position}");
Console.WriteLine($"Top star at {GameObject.FindGameObjectWithTag("TopStar").transform.position}, time {Time.time:F1} s");
