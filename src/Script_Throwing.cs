/*
 * A right mouse click throws a stone when the HUD reports one. The hand sprites play, and after
 * throwDelay one stone is removed from both the HUD and the inventory, spawned one unit ahead, and
 * launched with an impulse along this object's forward. canThrow blocks new throws until
 * throwCooldown has also passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Script_Throwing : MonoBehaviour
{
    [Header("Stone Settings")]
    public Rigidbody stonePrefab;
    public float throwForce = 20f;

    [Header("References")]
    public Script_PlayerInventory inventory;
    public Script_InventoryHUD hud;

    [Header("Throw Timing")]
    public float throwDelay = 0.2f;   
    public float throwCooldown = 1f; 

    [Header("Hand Animation")]
    public Image handImage;
    public Sprite[] handSprites;
    public float animationSpeed = 0.05f;

    private bool canThrow = true;

    void Update()
    {
        if (Input.GetMouseButtonDown(1) && canThrow)
        {
            StartCoroutine(ThrowSequence());
        }
    }

    IEnumerator ThrowSequence()
    {
        if (inventory == null || hud == null) yield break;
        // Returns before canThrow is cleared, so a click with no stone leaves throwing available.
        if (!hud.HasStone()) yield break;

        canThrow = false;

        // Started as a separate coroutine so the animation runs during the throw delay rather than
        // before it.
        StartCoroutine(PlayHandAnimation());

        yield return new WaitForSeconds(throwDelay);

        hud.RemoveSelectedStone();
        inventory.RemoveStone(1);

        Rigidbody stone = Instantiate(
            stonePrefab,
            transform.position + transform.forward,
            Quaternion.identity
        );

        stone.AddForce(transform.forward * throwForce, ForceMode.Impulse);

        yield return new WaitForSeconds(throwCooldown);

        canThrow = true;
    }

    IEnumerator PlayHandAnimation()
    {
        if (handImage == null || handSprites.Length == 0) yield break;

        handImage.gameObject.SetActive(true);

        for (int i = 0; i < handSprites.Length; i++)
        {
            handImage.sprite = handSprites[i];
            yield return new WaitForSeconds(animationSpeed);
        }

        handImage.gameObject.SetActive(false);
    }
}
