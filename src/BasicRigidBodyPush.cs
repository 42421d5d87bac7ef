/*
 * Lets a CharacterController push non-kinematic rigidbodies on pushLayers as a horizontal impulse
 * along its movement, ignoring hits made while moving steeply downward.
 */
using UnityEngine;

public class BasicRigidBodyPush : MonoBehaviour
{
    public LayerMask pushLayers;
    public bool canPush;
    [Range(0.5f, 5f)] public float strength = 1.1f;

    void OnControllerColliderHit(ControllerColliderHit hit) {
        if (canPush) PushRigidBodies(hit);
    }
    void PushRigidBodies(ControllerColliderHit hit) {
        Rigidbody body = hit.collider.attachedRigidbody;
        if (body == null || body.isKinematic) return;
        // Bit test: an object on layer 8 passes only if bit 1<<8 is set in the mask.
        if (((1 << body.gameObject.layer) & pushLayers.value) == 0) return;
        if (hit.moveDirection.y < -0.3f) return;

        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }
    

}
