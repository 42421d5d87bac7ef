/*
 * Turns this object each frame about the vertical axis only, toward the camera, with a -90 degree
 * yaw correction.
 */
using UnityEngine;

public class Script_Bliboradingz : MonoBehaviour
{
    public Camera targetCamera;

    void Start()
    {
        if (targetCamera == null)
            targetCamera = Camera.main;
    }

    void Update()
    {
        Vector3 dir = targetCamera.transform.position - transform.position;
        // Dropping height keeps the object upright. With the camera nearly straight above or
        // below, the squared length is under 0.001 and the rotation stays as is.
        dir.y = 0;
        if (dir.sqrMagnitude < 0.001f) return;

        transform.rotation =
            Quaternion.LookRotation(dir, Vector3.up) *
            Quaternion.Euler(0, -90f, 0);
    }
}
