using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class StoneTests
{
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

    static int Shown(Script_InventoryHUD hud) => hud.slotIcons.FindAll(s => s.enabled && s.sprite == hud.stoneIcon).Count;

    [Fact]
    public void ClickOnStoneNearPlayerPicksItUp()
    {
        New();
        var (inventory, hud) = Player();
        var stone = Add<Script_StoneCollectible>("Stone");
        stone.stoneAmount = 2;
        stone.transform.position = new Vector3(0, 0, 2);
        Frames(1);

        Input.PressMouseButton(0);
        stone.gameObject.SendMessage("OnMouseOver");
        Frames(1);

        Assert.Equal(2, inventory.stoneCount);
        Assert.Equal(2, Shown(hud));
        Assert.True(hud.audioSource.isPlaying);
        Assert.True(stone == null);
    }
}
