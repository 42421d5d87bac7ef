/*
 * Activates hiddenObject the first time a Player-tagged collider enters this trigger, then
 * disables its own collider. The triggered flag ignores any later entries.
 */
using UnityEngine;

public class Script_collideractivate : MonoBehaviour
{
    public GameObject hiddenObject;

    private bool triggered;

    private void OnTriggerEnter(Collider other)
    {
        if (triggered) return;

        if (other.CompareTag("Player"))
        {
            triggered = true;

            if (hiddenObject != null)
            {
                hiddenObject.SetActive(true);
            }

            // volitelné: aby se už triggerem nic nestalo
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = false;
            }
        }
    }
}
