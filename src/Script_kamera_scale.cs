/*
 * Makes this object's camera draw only into a sub-rectangle of the screen, in normalized 0–1
 * viewport coordinates. The defaults span 12% to 88% across and 18% to 86% up.
 */
using UnityEngine;

public class Script_kamera_scale : MonoBehaviour
{
    [Header("Viewport frame (ramecek)")]
    public float x = 0.12f;
    public float y = 0.18f;
    public float width = 0.76f;
    public float height = 0.68f;

    void Awake()
    {
        ApplyViewport();
    }

    void ApplyViewport()
    {
        Camera cam = GetComponent<Camera>();
        cam.rect = new Rect(x, y, width, height);
    }
}
