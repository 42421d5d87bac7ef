/*
 * Turns this object every frame so its forward axis points at the camera, then tilts it 90 degrees
 * about its local X axis.
 */
using UnityEngine;

public class Script_Bilboarding : MonoBehaviour
{
    public Camera targetCamera;

    void Start()
    {
        // Uses the scene's main camera when none is assigned.
        if (targetCamera == null)
            targetCamera = Camera.main;
    }

    void Update()
    {
        Quaternion look = Quaternion.LookRotation(targetCamera.transform.position - transform.position);

        Quaternion correction = Quaternion.Euler(90f, 0f, 0f);

        transform.rotation = look * correction;
    }
}
