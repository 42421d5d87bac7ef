/*
 * Holds the player's stone count and reports every change to the HUD, which redraws from that
 * count.
 */
using UnityEngine;

public class Script_PlayerInventory : MonoBehaviour
{
    public int stoneCount = 0;

    public Script_InventoryHUD hud;

    public void AddStone(int amount = 1)
    {
        stoneCount += amount;
        Debug.Log("Kameny: " + stoneCount);

        if (hud != null)
            hud.OnInventoryChanged(stoneCount);
    }

    public void RemoveStone(int amount = 1)
    {
        stoneCount -= amount;
        // Clamped at zero; removing 3 from 1 leaves 0.
        if (stoneCount < 0) stoneCount = 0;

        Debug.Log("Kameny po odebrání: " + stoneCount);

        if (hud != null)
            hud.OnInventoryChanged(stoneCount);
    }

}
