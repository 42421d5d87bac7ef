/*
 * Turns global scene fog off while the player is inside this trigger, and restores the earlier fog
 * setting on exit. Each frame, Update also compares the two colliders' bounds and restores fog
 * once they stop overlapping. Fog therefore returns even if no exit event arrives.
 */
using UnityEngine;

public class Script_fogoff : MonoBehaviour
{
    public string playerTag = "Player";

    private bool playerInside = false;
    private bool previousFogState;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(playerTag))
        {
            playerInside = true;

            // uloží aktuální stav RenderSettings.fog
            previousFogState = RenderSettings.fog;

            // vypne fog
            RenderSettings.fog = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(playerTag))
        {
            playerInside = false;

            // obnoví původní stav fog
            RenderSettings.fog = previousFogState;
        }
    }

    void Update()
    {
        if (playerInside)
        {
            Collider playerCollider = GameObject.FindGameObjectWithTag(playerTag).GetComponent<Collider>();
            // Bounds are axis-aligned boxes, so this test is coarser than the trigger test for
            // rotated or round colliders.
            if (!GetComponent<Collider>().bounds.Intersects(playerCollider.bounds))
            {
                playerInside = false;
                RenderSettings.fog = previousFogState;
            }
        }
    }
}
