/*
 * Tests the stone gameplay: an inventory whose HUD shows stones in slot images, picking stones up
 * by mouse, scrolling and throwing, spawning them behind the player, and stones that set off
 * reveals, overlays, birds, roses and water stars. Player builds an inventory and HUD and links
 * them through inventory.hud. Shown reads which slots show the stone icon, and Fill adds stones
 * one at a time so each test learns which slot each took. Stone builds a "Stone"-tagged object
 * with a BoxCollider and Rigidbody. Enter sends OnTriggerEnter with that object's collider.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class StoneTests
{
    /// <summary>
    /// The inventory is tagged "Player", which the pick-up checks for. The HUD gets the given
    /// number of slot images, one notification sound and an AudioSource to play it on.
    /// </summary>
    static (Script_PlayerInventory inventory, Script_InventoryHUD hud) Player(int slots = 4)
    {
        var inventory = Add<Script_PlayerInventory>("Player", "Player");
        var hud = Add<Script_InventoryHUD>("HUD");
        hud.stoneIcon = new Sprite("stone");
        hud.audioSource = hud.gameObject.AddComponent<AudioSource>();
        hud.notificationSounds = new[] { new AudioClip("ding") };
        for (int i = 0; i < slots; i++) hud.slotIcons.Add(Add<Image>("Slot"));
        inventory.hud = hud;
        return (inventory, hud);
    }

    /// <summary>
    /// A slot counts as holding a stone only while its Image is enabled and shows stoneIcon; a
    /// disabled image with the icon still set does not count.
    /// </summary>
    static int[] Shown(Script_InventoryHUD hud) =>
        Enumerable.Range(0, hud.slotIcons.Count).Where(i => hud.slotIcons[i].enabled && hud.slotIcons[i].sprite == hud.stoneIcon).ToArray();

    /// <summary>Adds stones one by one and returns the slot each took.</summary>
    static int[] Fill(Script_PlayerInventory inventory, Script_InventoryHUD hud, int count) =>
        Enumerable.Range(0, count).Select(_ =>
        {
            var before = Shown(hud);
            inventory.AddStone();
            // Single fails the test unless this AddStone lit exactly one new slot.
            return Shown(hud).Except(before).Single();
        }).ToArray();

    static void Scroll(float delta)
    {
        Input.ScrollWheel(delta);
        Frames(1);
    }

    static GameObject Stone(Vector3 position = default)
    {
        var stone = new GameObject("Stone") { tag = "Stone" };
        stone.transform.position = position;
        stone.AddComponent<BoxCollider>();
        stone.AddComponent<Rigidbody>();
        return stone;
    }

    /// <summary>
    /// Unlike the PlayerTests helper, this takes a GameObject and passes the Collider found on that
    /// object itself, not on its children.
    /// </summary>
    static void Enter(Component trigger, GameObject other) => trigger.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    [Fact]
    public void ClickOnStoneNearPlayerPicksItUp()
    {
        New();
        var (inventory, hud) = Player();
        var stone = Add<Script_StoneCollectible>("Stone");
        stone.stoneAmount = 2;
        // The player stands at the origin, so this stone lies 2 away.
        stone.transform.position = new Vector3(0, 0, 2);
        Frames(1);

        Input.PressMouseButton(0);
        stone.gameObject.SendMessage("OnMouseOver");
        Frames(1);

        Assert.Equal(2, inventory.stoneCount);
        Assert.Equal(2, Shown(hud).Length);
        Assert.True(hud.audioSource.isPlaying);
        // stoneAmount 2 adds two stones and fills two slots. A sound plays and the picked-up stone
        // is destroyed.
        Assert.True(stone == null);
    }

    [Fact]
    public void PickUpNeedsAPlayerWithinReach()
    {
        New();
        var (inventory, _) = Player();
        var stone = Add<Script_StoneCollectible>("Stone");
        // At 3.5 away the click is out of reach; with the 2 of the previous test, the reach lies
        // between them.
        stone.transform.position = new Vector3(0, 0, 3.5f);
        Input.PressMouseButton(0);
        stone.gameObject.SendMessage("OnMouseOver");
        Frames(1);
        // With the tag gone no player is found, even at distance 0. The last OnMouseOver comes
        // without a press, so it must not pick up either.
        inventory.gameObject.tag = "Untagged";
        stone.transform.position = Vector3.zero;
        Input.PressMouseButton(0);
        stone.gameObject.SendMessage("OnMouseOver");
        Frames(1);
        stone.gameObject.SendMessage("OnMouseOver");

        Assert.Equal(0, inventory.stoneCount);
        Assert.True(stone != null);
    }

    [Fact]
    public void WheelStepsThroughOccupiedSlotsAndRemovalFreesTheSelected()
    {
        New();
        var (inventory, hud) = Player();
        int[] slots = Fill(inventory, hud, 3);

        Scroll(1f);
        // RemoveSelectedStone returns the slot it cleared. One wheel step up selects slots[2] and
        // one step down slots[0].
        Assert.Equal(slots[2], hud.RemoveSelectedStone());
        Scroll(-1f);
        Assert.Equal(slots[0], hud.RemoveSelectedStone());
        Assert.Equal(new[] { slots[1] }, Shown(hud));
        // With slots[0] removed, the selection falls on the only stone left without scrolling.
        // Once no slot is shown, -1 comes back.
        Assert.Equal(slots[1], hud.RemoveSelectedStone());
        Assert.Equal(-1, hud.RemoveSelectedStone());
        Assert.Empty(Shown(hud));
    }

    [Fact]
    public void SlotsFollowTheCountAndOnlyARiseSounds()
    {
        New();
        var (inventory, hud) = Player(3);
        int first = Fill(inventory, hud, 1)[0];
        // The count becomes 5 but only three slots exist, so three are shown.
        inventory.AddStone(4);
        Assert.Equal(3, Shown(hud).Length);

        // Stopping the sound here lets the final assert show that no later call played it.
        hud.audioSource.Stop();
        inventory.RemoveStone(4);
        Assert.Equal(new[] { first }, Shown(hud));
        // Called directly with the unchanged count of 1, so it must not sound either.
        hud.OnInventoryChanged(1);
        // Removing 5 from 1 leaves 0, not a negative count.
        inventory.RemoveStone(5);
        Assert.Equal(0, inventory.stoneCount);
        Assert.Empty(Shown(hud));
        Assert.False(hud.audioSource.isPlaying);
    }

    static Script_Throwing Thrower(Script_PlayerInventory inventory, Script_InventoryHUD hud)
    {
        var throwing = inventory.gameObject.AddComponent<Script_Throwing>();
        throwing.inventory = inventory;
        throwing.hud = hud;
        var prefab = Prefab("Stone");
        // The thrower spawns copies of this Rigidbody from a "Stone"-tagged prefab, so spawned
        // stones can be found by tag.
        throwing.stonePrefab = prefab.AddComponent<Rigidbody>();
        throwing.handImage = Add<Image>("Hand");
        throwing.handSprites = new[] { new Sprite("hand 1"), new Sprite("hand 2") };
        throwing.handImage.gameObject.SetActive(false);
        return throwing;
    }

    [Fact]
    public void RightClickThrowsTheSelectedStone()
    {
        New();
        var (inventory, hud) = Player();
        var throwing = Thrower(inventory, hud);
        throwing.transform.position = new Vector3(1, 2, 3);
        // Euler(0, 90, 0) faces the player along +x.
        throwing.transform.rotation = Quaternion.Euler(0, 90, 0);
        int[] slots = Fill(inventory, hud, 2);

        Input.PressMouseButton(1);
        // Frames of 0.06 s step through the throw. At 0.06 s the hand shows its first sprite and
        // at 0.12 s the second. At 0.24 s the hand is hidden and no stone exists yet.
        Frames(1, 0.06f);
        Assert.True(throwing.handImage.gameObject.activeSelf);
        Assert.Equal("hand 1", throwing.handImage.sprite.name);
        Frames(1, 0.06f);
        Assert.Equal("hand 2", throwing.handImage.sprite.name);
        Frames(2, 0.06f);
        Assert.False(throwing.handImage.gameObject.activeSelf);
        Assert.Null(GameObject.FindGameObjectWithTag("Stone"));

        // At 0.30 s the stone appears. It lies 1 ahead of (1,2,3) along +x, at (2,2,3). Its
        // velocity (20,0,0) is forward × 20, since the stub's AddForce divides by the default mass
        // 1. The stone of slots[0] was used up, and slots[1] stays shown.
        Frames(1, 0.06f);
        Assert.Equal(1, inventory.stoneCount);
        Assert.Equal(new[] { slots[1] }, Shown(hud));
        var stone = GameObject.FindGameObjectWithTag("Stone");
        Assert.Equal(new Vector3(2, 2, 3), stone.transform.position);
        Assert.Equal(new Vector3(20, 0, 0), stone.GetComponent<Rigidbody>().linearVelocity);
    }

    [Fact]
    public void ThrowNeedsAStoneAndWaitsOutTheCooldown()
    {
        New();
        var (inventory, hud) = Player();
        Thrower(inventory, hud);
        Input.PressMouseButton(1);
        // With no stones, a throw spawns nothing.
        Frames(3);
        Assert.Null(GameObject.FindGameObjectWithTag("Stone"));

        inventory.AddStone(2);
        Input.PressMouseButton(1);
        Frames(4);
        Assert.Equal(1, inventory.stoneCount);
        Input.PressMouseButton(1);
        // A press 0.4 s after the first throw is ignored because of the cooldown. One made 1.5 s
        // after it, below, throws the second stone.
        Frames(5);
        Assert.Equal(1, inventory.stoneCount);
        Frames(6);
        Input.PressMouseButton(1);
        Frames(4);
        Assert.Equal(0, inventory.stoneCount);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Stone").Length);
    }

    [Fact]
    public void SpawnerDropsStonesBehindThePlayerAboveTheFloor()
    {
        New();
        var spawner = Add<Script_StoneSpawner>("Floor");
        spawner.gameObject.AddComponent<BoxCollider>();
        // The floor box spans x and z from -5 to 5 and its top is at y 0.5.
        spawner.transform.localScale = new Vector3(10, 1, 10);
        spawner.stonePrefab = Prefab("Stone");
        spawner.player = new GameObject("Player").transform;
        spawner.player.position = new Vector3(2, 3, 4);
        spawner.spawnInterval = 1f;
        // With a 1 s interval, nothing is spawned by 0.9 s and one stone exists by 1.1 s.
        Frames(9);
        Assert.Null(GameObject.FindGameObjectWithTag("Stone"));
        Frames(2);

        var stone = GameObject.FindGameObjectWithTag("Stone").transform.position;
        Assert.InRange(stone.x, -5f, 5f);
        // y 5.5 is 5 above the floor's top at 0.5. z -6 is 10 behind the player's z of 4 along its
        // default forward +z, even though that is outside the floor's z range.
        Assert.Equal(5.5f, stone.y, 3);
        Assert.Equal(-6f, stone.z, 3);
        Frames(10);
        // One more interval later there are two stones.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Stone").Length);
    }

    [Fact]
    public void SpawnerWithoutColliderLogsAndSpawnsNothing()
    {
        New();
        var spawner = Add<Script_StoneSpawner>("Floor");
        spawner.stonePrefab = Prefab("Stone");
        spawner.player = new GameObject("Player").transform;
        // Without a collider the spawner has no area to drop stones in. It logs the error through
        // Console, captured by Scene.Console, and spawns nothing in 6 s.
        string log = Console(() => Frames(60));
        Assert.Contains("Error: StoneSpawner", log);
        Assert.Null(GameObject.FindGameObjectWithTag("Stone"));
    }

    [Fact]
    public void StoneStopsAndVanishesInWaterOnly()
    {
        New();
        var stone = Stone();
        stone.AddComponent<Script_StoneBehavior>();
        var body = stone.GetComponent<Rigidbody>();
        body.linearVelocity = body.angularVelocity = Vector3.one;
        Frames(1);
        // After one frame the stone's rotation is frozen.
        Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);

        stone.SendMessage("OnCollisionEnter", new Collision(new GameObject("Ground")));
        Frames(1);
        Assert.True(stone != null);
        // A collision with anything not tagged "Water" leaves the stone and its velocity alone.
        Assert.Equal(Vector3.one, body.linearVelocity);

        stone.SendMessage("OnCollisionEnter", new Collision(new GameObject("Lake") { tag = "Water" }));
        // A "Water" collision zeroes both velocities at once; the stone is gone by the next frame.
        Assert.Equal(Vector3.zero, body.linearVelocity);
        Assert.Equal(Vector3.zero, body.angularVelocity);
        Frames(1);
        Assert.True(stone == null);
    }

    [Fact]
    public void FirstStoneRevealsTheObjectOnce()
    {
        New();
        var trigger = Add<Script_Object_spawner_trigger>("Trigger");
        var collider = trigger.gameObject.AddComponent<BoxCollider>();
        trigger.objectToReveal = Switched("Hidden", false);
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<BoxCollider>();
        // The player is not a stone, so it must neither reveal nor use up the trigger.
        Enter(trigger, player);
        Frames(1);
        Assert.False(trigger.objectToReveal.activeSelf);
        Assert.True(collider.enabled);

        var first = Stone();
        Enter(trigger, first);
        // The test hides the object again, so the second stone can show whether the trigger fires
        // twice. It must not: the object stays hidden and the second stone survives.
        trigger.objectToReveal.SetActive(false);
        var second = Stone();
        Enter(trigger, second);
        Frames(1);
        Assert.False(trigger.objectToReveal.activeSelf);
        Assert.False(collider.enabled);
        Assert.True(first == null);
        Assert.True(second != null && player != null);
    }

    [Fact]
    public void StonesRevealObjectsInTurn()
    {
        New();
        var trigger = Add<Script_textskytrigger>("Trigger");
        var collider = trigger.gameObject.AddComponent<BoxCollider>();
        for (int i = 0; i < 2; i++) trigger.objectsToReveal.Add(Switched("Line " + i, false));
        var bird = Stone();
        bird.tag = "Bird";
        // A "Bird"-tagged object with a Rigidbody and collider does not count, although it is
        // built like a stone.
        Enter(trigger, bird);
        Assert.False(trigger.objectsToReveal[0].activeSelf);

        // A stone's child collider counts for the stone as a whole.
        var stone = Stone();
        var part = new GameObject("Part");
        part.transform.parent = stone.transform;
        // The part has no tag or Rigidbody of its own; only its parent is tagged "Stone". The
        // stub's attachedRigidbody finds the parent's Rigidbody. The whole stone is destroyed and
        // the first object revealed.
        Enter(trigger, part.AddComponent<BoxCollider>().gameObject);
        Frames(1);
        Assert.True(stone == null);
        Assert.True(trigger.objectsToReveal[0].activeSelf);
        Assert.False(trigger.objectsToReveal[1].activeSelf);
        Assert.True(collider.enabled);

        // A stone with only the tag and a collider, no Rigidbody, counts as well. It reveals the
        // second and last object, after which the trigger's collider is disabled.
        var plain = new GameObject("Plain") { tag = "Stone" };
        Enter(trigger, plain.AddComponent<BoxCollider>().gameObject);
        Frames(1);
        Assert.True(plain == null);
        Assert.True(trigger.objectsToReveal[1].activeSelf);
        Assert.False(collider.enabled);
        Assert.True(bird != null);
    }

    [Fact]
    public void StoneShowsTheOverlayForShowTime()
    {
        New();
        var au = Add<Script_AU>("Trigger");
        var canvas = new GameObject("Canvas");
        var overlay = Add<Image>("Overlay");
        overlay.transform.parent = canvas.transform;
        // The overlay is the first of two children, so a sibling index of 1 means it is moved to
        // the end, in front of "Sky".
        new GameObject("Sky").transform.parent = canvas.transform;
        Set(au, "overlayImage", overlay);
        Set(au, "showTime", 1f);
        Frames(1);
        Assert.False(overlay.gameObject.activeSelf);

        Enter(au, Stone());
        Assert.True(overlay.gameObject.activeSelf);
        Assert.Equal(1, overlay.transform.GetSiblingIndex());
        Frames(5);
        // The second stone comes 0.5 s in. The overlay is still gone 1.1 s after the first stone,
        // only 0.6 s after the second, so a stone while it shows does not extend the time.
        Enter(au, Stone());
        Frames(6);
        Assert.False(overlay.gameObject.activeSelf);
        // An untagged object does not show the overlay.
        Enter(au, new GameObject("Bird").AddComponent<BoxCollider>().gameObject);
        Frames(1);
        Assert.False(overlay.gameObject.activeSelf);
    }

    [Fact]
    public void StoneTurnsIntoABirdOrbitingTheMapCenter()
    {
        New();
        var wall = Add<Script_StoneToBirdWall>("Wall");
        wall.mapCenter = new GameObject("Center").transform;
        wall.mapCenter.position = new Vector3(0, 20, 0);
        wall.birdPrefab = Prefab("Bird");
        var fly = wall.birdPrefab.AddComponent<Script_BirdCircleFly>();
        // Equal radii fix the circle at 10 around the centre.
        fly.minRadius = fly.maxRadius = 10f;
        fly.approachSpeed = 5f;
        var stone = Stone(new Vector3(30, 0, 0));

        Enter(wall, stone);
        var bird = GameObject.FindGameObjectWithTag("Bird").transform;
        Assert.Equal(new Vector3(30, 0, 0), bird.position);
        Assert.Same(wall.mapCenter, bird.GetComponent<Script_BirdCircleFly>().center);

        // From the stone to the circle and around it, never faster than it flies.
        Vector3 last = bird.position;
        for (int i = 0; i < 300; i++)
        {
            Frames(1);
            // At most 1.51 per 0.1 s frame keeps the bird at no more than about 15 units a second,
            // from the stone to the circle and around it.
            Assert.InRange(Vector3.Distance(last, bird.position), 0f, 1.51f);
            // From the second frame on, the bird faces the way it moves.
            if (i > 0) Assert.True(Vector3.Dot(bird.forward, bird.position - last) > 0f);
            last = bird.position;
        }
        Vector3 offset = bird.position - wall.mapCenter.position;
        // After 30 s the bird circles 12 to 18 above the centre, exactly 10 from it horizontally.
        Assert.InRange(offset.y, 12f, 18f);
        offset.y = 0;
        Assert.Equal(10f, offset.magnitude, 3);
        Assert.True(stone == null);
    }

    [Fact]
    public void StoneGrowsARose()
    {
        New();
        var rose = Add<Script_ruzerostou>("Ground");
        rose.temporaryPrefab = Prefab("Bud");
        rose.temporaryPrefab.AddComponent<Animator>();
        rose.permanentPrefab = Prefab("Rose");
        rose.temporaryDuration = 1f;
        var stone = Stone();
        // The contact point, not the stone's position, places the flowers.
        rose.gameObject.SendMessage("OnCollisionEnter", new Collision(stone, new ContactPoint(new Vector3(1, 2, 3))));
        Frames(1);

        var bud = GameObject.FindGameObjectWithTag("Bud");
        // The bud stands 0.1 above the contact point.
        Assert.Equal(new Vector3(1, 2.1f, 3), bud.transform.position);
        Assert.Equal(0, bud.GetComponent<Animator>().playingState);
        Assert.True(stone == null);
        Assert.Null(GameObject.FindGameObjectWithTag("Rose"));
        // After temporaryDuration (1 s) the bud is replaced by the permanent rose at the same
        // spot.
        Frames(10);
        Assert.Equal(new Vector3(1, 2.1f, 3), GameObject.FindGameObjectWithTag("Rose").transform.position);
        Assert.True(bud == null);
    }

    static Script_WaterEffectStar Water()
    {
        var water = Add<Script_WaterEffectStar>("Water");
        water.transform.position = new Vector3(0, 2, 0);
        // The water object is both surface and lake centre, at height 2.
        water.waterSurface = water.lakeCenter = water.transform;
        water.starPairs = new[] { new StarPair { surfaceStar = Prefab("Surface"), topStar = Prefab("Top") } };
        water.splashPrefabsSurface = new[] { Prefab("Splash") };
        water.splashPrefabsTop = new[] { Prefab("Top splash") };
        water.flyingPrefab = Prefab("Flying");
        water.skyDistance = 10f;
        water.topStarScale = 3f;
        return water;
    }

    [Fact]
    public void StoneInWaterRaisesAStar()
    {
        New();
        var water = Water();
        Enter(water, Stone(new Vector3(3, 0, 4)));
        Frames(2);
        // The surface star takes the stone's x and z, 0.02 above the water's height of 2.
        Assert.Equal(new Vector3(3, 2.02f, 4), GameObject.FindGameObjectWithTag("Surface").transform.position);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Splash"));
        Frames(3);
        var flying = GameObject.FindGameObjectWithTag("Flying");
        Assert.NotNull(flying);
        Frames(8);
        Assert.Null(GameObject.FindGameObjectWithTag("Splash"));
        // 1.3 s in, the splash is gone but the flying object still exists.
        Assert.True(flying != null);

        for (int i = 0; i < 30 && GameObject.FindGameObjectWithTag("Top") == null; i++) Frames(1);
        var top = GameObject.FindGameObjectWithTag("Top").transform;
        Assert.InRange(Vector3.Distance(top.position, GameObject.FindGameObjectWithTag("Top splash").transform.position), 0f, 0.3f);
        // The top star at (9,12,12) lies skyDistance (10) above the water's 2. Its horizontal
        // offset (3,4), 5 from the lake centre, is stretched to 15 = 5 + 10. The star is scaled to
        // topStarScale and the flying object is destroyed.
        Assert.InRange(Vector3.Distance(new Vector3(9, 12, 12), top.position), 0f, 0.001f);
        Assert.Equal(Vector3.one * 3, top.localScale);
        Assert.True(flying == null);
    }

    [Fact]
    public void WaterCountsAStoneOnceAndWarnsWithoutPairs()
    {
        New();
        var water = Water();
        var stone = Stone(new Vector3(3, 0, 4));
        Enter(water, stone);
        // Entering the same stone twice must raise only one surface star.
        Enter(water, stone);
        Frames(1);
        Assert.Single(GameObject.FindGameObjectsWithTag("Surface"));

        // With no star pairs, a new stone only logs a warning and raises no star.
        water.starPairs = new StarPair[0];
        string log = Console(() =>
        {
            Enter(water, Stone());
            Frames(40);
        });
        Assert.Equal("Warning: StarPairs nejsou nastavené!", log.Trim());
        Assert.Single(GameObject.FindGameObjectsWithTag("Surface"));
    }
}
