/*
 * Stops the stone's rigidbody from rotating, and destroys the stone when it collides with an
 * object tagged Water.
 */
using UnityEngine;

public class Script_StoneBehavior : MonoBehaviour
{
    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }
    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Water"))
        {
            // Velocities are cleared first, because Destroy removes the object only at the end of
            // the frame.
            rb.linearVelocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            Destroy(gameObject);
        }
    }
}
