/*
 * Spins this object every frame at rotationSpeed degrees per second on each axis, independent of
 * frame rate.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public Vector3 rotationSpeed = new Vector3(0f, 50f, 0f);

    void Update()
    {
        transform.Rotate(rotationSpeed * Time.deltaTime);
    }
}
