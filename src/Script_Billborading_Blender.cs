/*
 * After all Update calls, turns this object to face away from the camera, then applies a fixed
 * 90/-90 degree local correction.
 */
using UnityEngine;

public class Script_Billborading_Blender : MonoBehaviour
{
    public Camera targetCamera;


    void Start()
    {
        if (targetCamera == null)
            targetCamera = Camera.main;
    }

    void LateUpdate()
    {
        // The vector runs from the camera to the object, so forward points away from the camera.
        Quaternion look = Quaternion.LookRotation(
            transform.position - targetCamera.transform.position,
        Vector3.up);


        transform.rotation = look * Quaternion.Euler(90f, -90f, 0f);
    }
}
