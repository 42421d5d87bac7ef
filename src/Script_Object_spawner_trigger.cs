/*
 * Acts once. The first Stone-tagged collider to enter this trigger activates objectToReveal, is
 * destroyed, and this object's collider is disabled. The used flag also blocks any further stones
 * that arrive before the collider is off.
 */
using UnityEngine;

public class Script_Object_spawner_trigger : MonoBehaviour
{
    [Header("Objekt, který bude odhalen")]
    public GameObject objectToReveal;

    private bool used = false;

    private void OnTriggerEnter(Collider other)
    {
        if (used) return;

        if (other.CompareTag("Stone"))
        {
            used = true;

            if (objectToReveal != null)
            {
                objectToReveal.SetActive(true);
            }

            Destroy(other.gameObject);

            Collider col = GetComponent<Collider>();
            if (col != null)
                col.enabled = false;
        }
    }
}
