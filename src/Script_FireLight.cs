/*
 * Flickers the Light on this object by sampling Perlin noise over time for both intensity and
 * colour. The two read different axes of the noise field, so they vary independently.
 */
using UnityEngine;

public class Script_FireLight : MonoBehaviour
{
    private Light lightSource;

    [Header("Intensity Settings")]
    public float minIntensity = 0.8f;
    public float maxIntensity = 1.2f;
    public float intensitySpeed = 5f;

    [Header("Color Settings")]
    public Color colorA = new Color(1f, 0.5f, 0.2f);
    public Color colorB = new Color(1f, 0.3f, 0f);
    public float colorSpeed = 2f;

    void Start()
    {
        lightSource = GetComponent<Light>();
    }

    void Update()
    {
        float noise = Mathf.PerlinNoise(Time.time * intensitySpeed, 0f);
        // Lerp clamps t, so intensity stays between the bounds; noise of 0.5 gives 1.0 with the
        // defaults.
        lightSource.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);

        float noiseColor = Mathf.PerlinNoise(0f, Time.time * colorSpeed);
        // colorSpeed sets how fast the colour drifts between colorA and colorB.
        lightSource.color = Color.Lerp(colorA, colorB, noiseColor);
    }
}
