/*
 * On trigger entry, moves a collider tagged playerTag to teleportTarget's position and rotation.
 */
using UnityEngine;

public class Script_Teleport : MonoBehaviour
{
    public string playerTag = "Player";
    public Transform teleportTarget;

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(playerTag)) return;

        CharacterController cc = other.GetComponent<CharacterController>();
        // The controller is disabled during the move so it does not override the new position.
        if (cc != null) cc.enabled = false;

        other.transform.position = teleportTarget.position;
        other.transform.rotation = teleportTarget.rotation;

        if (cc != null) cc.enabled = true;
    }
}
