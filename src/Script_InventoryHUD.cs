/*
 * Shows the stone count as icons in randomly chosen HUD slots and lets the mouse wheel select one
 * of them. occupiedSlots lists slot indices in fill order, and selectedOccupiedIndex points into
 * that list, not into slotIcons. OnInventoryChanged resizes the list to the count it is given,
 * plays a random sound when the count rises, and redraws. RemoveSelectedStone takes out the
 * selected entry and returns its slot. RefreshVisuals rebuilds every slot's look from the list
 * after each change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Script_InventoryHUD : MonoBehaviour
{
    public List<Image> slotIcons = new List<Image>();
    public Sprite stoneIcon;

    /// <summary>
    /// Holds indices into slotIcons that show a stone. No index repeats, because new ones come only
    /// from free slots.
    /// </summary>
    private List<int> occupiedSlots = new List<int>();

    /// <summary>
    /// Position within occupiedSlots of the highlighted stone.
    /// </summary>
    private int selectedOccupiedIndex = 0;


    //zvuky 
    [Header("Zvuky oznámení")]
    public AudioSource audioSource;
    public AudioClip[] notificationSounds;

    /// <summary>
    /// Last count received, used only to tell a rise from a fall.
    /// </summary>
    private int previousStoneCount = 0;
    private void Update()
    {
        HandleScroll();
    }

    void HandleScroll()
    {
        if (occupiedSlots.Count == 0)
            return;

        float scroll = Input.mouseScrollDelta.y;
        if (scroll == 0f)
            return;

        // Scrolling up selects the previous entry and down the next, wrapping at both ends; with
        // three entries, up from 0 gives 2.
        if (scroll > 0)
            selectedOccupiedIndex--;
        else
            selectedOccupiedIndex++;

        if (selectedOccupiedIndex < 0)
            selectedOccupiedIndex = occupiedSlots.Count - 1;

        if (selectedOccupiedIndex >= occupiedSlots.Count)
            selectedOccupiedIndex = 0;

        RefreshVisuals();
    }

    public int RemoveSelectedStone()
    {
        if (occupiedSlots.Count == 0)
            return -1;

        // Returns the slot index, not the list position; -1 means nothing was held.
        int slotIndex = occupiedSlots[selectedOccupiedIndex];

        occupiedSlots.RemoveAt(selectedOccupiedIndex);

        // Removing the last entry moves the selection back one. Removing any other entry leaves
        // the same position, which now points at the next entry.
        if (selectedOccupiedIndex >= occupiedSlots.Count)
            selectedOccupiedIndex = Mathf.Max(0, occupiedSlots.Count - 1);

        RefreshVisuals();

        return slotIndex;
    }

    public void OnInventoryChanged(int stoneCount)
    {
        // Only an increase plays a sound; an equal or lower count is silent.
        if (stoneCount > previousStoneCount)
        {
            PlayRandomNotification();
        }

        previousStoneCount = stoneCount;

        UpdateSlots(stoneCount);

        // oprav index, pokud by přesáhl
        if (selectedOccupiedIndex >= occupiedSlots.Count)
            selectedOccupiedIndex = Mathf.Max(0, occupiedSlots.Count - 1);

        RefreshVisuals();

    }
    void PlayRandomNotification()
    {
        if (audioSource == null)
        {
            return;
        }

        if (notificationSounds == null || notificationSounds.Length == 0)
        {
            return;
        }

        int randomIndex = Random.Range(0, notificationSounds.Length);
        audioSource.PlayOneShot(notificationSounds[randomIndex]);
    }

    void UpdateSlots(int stoneCount)
    {
        // Stops once every slot is taken, so a count above slotIcons.Count shows only as many
        // icons as there are slots.
        while (occupiedSlots.Count < stoneCount)
        {
            int freeSlot = GetRandomFreeSlot();
            if (freeSlot == -1) break;

            occupiedSlots.Add(freeSlot);
        }

        // Shrinking drops the most recently filled slots first, whichever entry is selected.
        while (occupiedSlots.Count > stoneCount)
        {
            occupiedSlots.RemoveAt(occupiedSlots.Count - 1);
        }
    }

    int GetRandomFreeSlot()
    {
        // Each call rescans every slot against the whole occupied list.
        List<int> freeSlots = new List<int>();

        for (int i = 0; i < slotIcons.Count; i++)
        {
            if (!occupiedSlots.Contains(i))
                freeSlots.Add(i);
        }

        if (freeSlots.Count == 0)
            return -1;

        // The integer Random.Range excludes the upper bound, so the pick is always a valid index
        // into freeSlots.
        return freeSlots[Random.Range(0, freeSlots.Count)];
    }

    void RefreshVisuals()
    {
        if (slotIcons == null || slotIcons.Count == 0)
            return;

        // reset VŠECH slotů
        for (int i = 0; i < slotIcons.Count; i++)
        {
            if (slotIcons[i] == null)
                continue;

            slotIcons[i].enabled = false;
            slotIcons[i].color = Color.white; // reset mimo jen "vypnutí"
        }

        // pokud nejsou žádné kameny → konec
        if (occupiedSlots.Count == 0)
            return;

        // nastav obsazené sloty
        for (int i = 0; i < occupiedSlots.Count; i++)
        {
            int realIndex = occupiedSlots[i];

            // Skips stored indices that no longer fit within slotIcons.
            if (realIndex < 0 || realIndex >= slotIcons.Count)
                continue;

            Image icon = slotIcons[realIndex];

            if (icon == null)
                continue;

            icon.sprite = stoneIcon;
            icon.enabled = true;

            // vybraný kámen je zvýrazněn
            if (i == selectedOccupiedIndex)
                icon.color = Color.yellow;
        }
    }

    public bool HasStone()
    {
        return occupiedSlots.Count > 0;
    }
}
