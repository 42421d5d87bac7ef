/*
 * When an object tagged Stone hits this collider, destroys it and spawns a temporary prefab at the
 * first contact point, raised by yOffset. After temporaryDuration seconds, a coroutine places
 * permanentPrefab at the same spot and removes the temporary object.
 */
using UnityEngine;

public class Script_ruzerostou : MonoBehaviour
{
    [Header("Dočasný prefab s animací")]
    public GameObject temporaryPrefab;
    [Header("Trvalý prefab po animaci")]
    public GameObject permanentPrefab;
    [Header("Délka animace / efektu v sekundách")]
    public float temporaryDuration = 1.5f;
    [Header("Posun objektů nahoru po ose Y")]
    public float yOffset = 0.1f;

    private void OnCollisionEnter(Collision collision)
    {
        if (!collision.gameObject.CompareTag("Stone")) return;
        // Only the first contact point is used; both prefabs share this raised position.
        Vector3 spawnPos = collision.contacts[0].point;
        spawnPos.y += yOffset;
        GameObject tempObj = Instantiate(temporaryPrefab, spawnPos, Quaternion.identity);
        Animator anim = tempObj.GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play(0);
        }
        // The coroutine runs on this object, so disabling or destroying this object before the
        // delay ends cancels the replacement.
        StartCoroutine(ReplaceWithPermanent(tempObj, spawnPos));
        // Destroying the stone does not stop the coroutine, because the coroutine belongs to this
        // object.
        Destroy(collision.gameObject);
    }
    System.Collections.IEnumerator ReplaceWithPermanent(GameObject tempObject, Vector3 position)
    {
        yield return new WaitForSeconds(temporaryDuration);
        Instantiate(permanentPrefab, position, Quaternion.identity);
        Destroy(tempObject);
    }
}
