/*
 * Each Stone-tagged object entering the trigger is destroyed and reveals the next entry of
 * objectsToReveal in order. Once the list is used up, the trigger's collider is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Script_textskytrigger : MonoBehaviour
{
    [Header("Objekty, které se budou postupně odhalovat")]
    public List<GameObject> objectsToReveal = new List<GameObject>();

    private int currentIndex = 0;
    private bool finished = false;

    void OnTriggerEnter(Collider other)
    {
        if (finished)
            return;

        // Finds the whole stone from a child collider: the rigidbody's object, or else the
        // hierarchy root.
        GameObject hitObj = other.attachedRigidbody != null
            ? other.attachedRigidbody.gameObject
            : other.transform.root.gameObject;

        if (!hitObj.CompareTag("Stone"))
            return;

        // Untagged at once because Destroy waits until the end of the frame, so other colliders of
        // this stone entering now are rejected.
        hitObj.tag = "Untagged";

        Destroy(hitObj);

        if (currentIndex < objectsToReveal.Count)
        {
            if (objectsToReveal[currentIndex] != null)
                objectsToReveal[currentIndex].SetActive(true);

            currentIndex++;
        }

        if (currentIndex >= objectsToReveal.Count)
        {
            finished = true;

            Collider myCol = GetComponent<Collider>();
            if (myCol != null)
                myCol.enabled = false;
        }
    }
}
