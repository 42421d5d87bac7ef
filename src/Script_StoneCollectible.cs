/*
 * Lets the player pick up this stone by left-clicking it while the pointer is over its collider.
 * The Player-tagged object must be within pickupDistance. A pickup adds stoneAmount to that
 * object's inventory and destroys the stone. pickedUp blocks a second add before the destroy takes
 * effect.
 */
using UnityEngine;

public class Script_StoneCollectible : MonoBehaviour
{
    public int stoneAmount = 1;
    public float pickupDistance = 3f;

    bool pickedUp;

    void OnMouseOver()
    {
        if (pickedUp) return;

        // levý klik
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("Klik na kamen");


            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player == null) return;

            float dist = Vector3.Distance(
                player.transform.position,
                transform.position
            );

            // Distance is measured between the two transform pivots, not collider surfaces.
            if (dist > pickupDistance) return;

            Script_PlayerInventory inv =
                player.GetComponent<Script_PlayerInventory>();

            // If the player has no inventory, nothing changes and the stone stays clickable.
            if (inv != null)
            {
                pickedUp = true;
                inv.AddStone(stoneAmount);
                Destroy(gameObject);
            }
        }
    }
}
