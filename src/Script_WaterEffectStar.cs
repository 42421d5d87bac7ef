/*
 * When a Stone-tagged collider enters this water trigger, it is marked with StoneProcessedFlag and
 * a timed sequence starts. A random StarPair is chosen, its surface star appears on the water at
 * the stone's X and Z, a random surface splash plays, and then a flyingPrefab travels from there
 * to a point in the sky. On arrival the flyer is removed, a random top splash plays, and the
 * pair's top star is spawned and scaled. Each stage waits for its own delay.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the surface and sky versions of one star together so both stages of an effect use the same
/// variant.
/// </summary>
[System.Serializable]
public class StarPair
{
    public GameObject surfaceStar;
    public GameObject topStar;
}

public class Script_WaterEffectStar : MonoBehaviour
{
    [Header("Star Variants (Paired)")]
    public StarPair[] starPairs;

    [Header("Water Surface")]
    public Transform waterSurface;
    public float surfaceOffset = 0.02f;

    [Header("Sky Star Settings")]
    public Transform lakeCenter;
    public float skyDistance = 50f;
    public float topStarScale = 1f;

    [Header("Water Splash Animations")]
    public GameObject[] splashPrefabsSurface;
    public GameObject[] splashPrefabsTop;
    public float splashLifetime = 1f;

    [Header("Delay Settings")]
    public float surfaceStarDelay = 0.1f;   
    public float surfaceSplashDelay = 0f;   

    public float flyingDelay = 0.2f;          
    public float topStarDelayAfterArrival = 0.2f; 

    [Header("Flying Prefab Settings")]
    public GameObject flyingPrefab;
    public float flyingSpeed = 10f;
    public float flyingStartYOffset = 0f;

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Stone"))
            return;

        // The flag lives on the stone itself, so a stone that enters again is ignored.
        StoneProcessedFlag flag = other.GetComponent<StoneProcessedFlag>();
        if (flag != null && flag.processed)
            return;

        if (flag == null)
            flag = other.gameObject.AddComponent<StoneProcessedFlag>();

        flag.processed = true;

        StartCoroutine(SpawnSurfaceAndFly(other.transform.position));
    }

    IEnumerator SpawnSurfaceAndFly(Vector3 hitPos)
    {
        if (starPairs == null || starPairs.Length == 0)
        {
            Debug.LogWarning("StarPairs nejsou nastavené!");
            yield break;
        }

        int index = Random.Range(0, starPairs.Length);
        StarPair selectedPair = starPairs[index];

        yield return new WaitForSeconds(surfaceStarDelay);

        // Keeps the stone's horizontal position but sets the height to the water surface plus
        // surfaceOffset.
        Vector3 surfacePos = new Vector3(
            hitPos.x,
            waterSurface.position.y + surfaceOffset,
            hitPos.z
        );

        Instantiate(selectedPair.surfaceStar, surfacePos, Quaternion.identity);

        if (splashPrefabsSurface != null && splashPrefabsSurface.Length > 0)
        {
            // The splash delay is waited only when splash prefabs exist.
            yield return new WaitForSeconds(surfaceSplashDelay);

            int splashIndex = Random.Range(0, splashPrefabsSurface.Length);

            Vector3 offset = new Vector3(
                Random.Range(-0.2f, 0.2f),
                0f,
                Random.Range(-0.2f, 0.2f)
            );

            Quaternion randomRot = Quaternion.Euler(
                0f,
                Random.Range(0f, 360f),
                0f
            );

            GameObject splash = Instantiate(
                splashPrefabsSurface[splashIndex],
                surfacePos + offset,
                randomRot
            );

            Destroy(splash, splashLifetime);
        }

        // Pushes the point outward from lakeCenter by skyDistance and lifts it to skyDistance
        // above the water. For example, with the center at the origin, the water at y 0, a surface
        // point at (10,0,0) and skyDistance 50, the result is (60,50,0). A hit exactly at the
        // center gives a zero direction, so the point sits straight above the center.
        Vector3 dirFromLake = (surfacePos - lakeCenter.position).normalized;
        float distanceFromLake = (surfacePos - lakeCenter.position).magnitude;
        float totalDistance = distanceFromLake + skyDistance;

        Vector3 topPos = lakeCenter.position + dirFromLake * totalDistance;
        topPos.y = waterSurface.position.y + skyDistance;

        // Without flyingPrefab the sequence ends here, and no top splash or top star appears.
        if (flyingPrefab != null)
        {
            yield return new WaitForSeconds(flyingDelay);

            Vector3 startPos = surfacePos + Vector3.up * flyingStartYOffset;

            // Started separately so this coroutine can finish while the flight continues.
            StartCoroutine(FlyToTargetWithTopAnimation(
                flyingPrefab,
                startPos,
                topPos,
                selectedPair
            ));
        }
    }

    IEnumerator FlyToTargetWithTopAnimation(
        GameObject prefab,
        Vector3 start,
        Vector3 target,
        StarPair starPair)
    {
        GameObject obj = Instantiate(prefab, start, Quaternion.identity);

        // Loops until within 0.1 units (squared distance 0.01); MoveTowards never overshoots, so
        // the loop ends on arrival.
        while ((obj.transform.position - target).sqrMagnitude > 0.01f)
        {
            obj.transform.position = Vector3.MoveTowards(
                obj.transform.position,
                target,
                flyingSpeed * Time.deltaTime
            );

            yield return null;
        }

        Destroy(obj);

        yield return new WaitForSeconds(topStarDelayAfterArrival);

        if (splashPrefabsTop != null && splashPrefabsTop.Length > 0)
        {
            int topSplashIndex = Random.Range(0, splashPrefabsTop.Length);

            Vector3 offset = new Vector3(
                Random.Range(-0.2f, 0.2f),
                0f,
                Random.Range(-0.2f, 0.2f)
            );

            Quaternion splashRot = Quaternion.Euler(
                0f,
                Random.Range(0f, 360f),
                0f
            );

            GameObject splash = Instantiate(
                splashPrefabsTop[topSplashIndex],
                target + offset,
                splashRot
            );

            Destroy(splash, splashLifetime);
        }

        GameObject topInstance = Instantiate(
            starPair.topStar,
            target,
            Quaternion.identity
        );

        // Sets an absolute scale, replacing the prefab's own scale.
        topInstance.transform.localScale = Vector3.one * topStarScale;
    }
}
