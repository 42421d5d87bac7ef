/*
 * At start, spawns bunnyCount bunnyPrefab instances at random points on this object's collider;
 * Script_zajici also calls GetPointOnSurface to pick walk targets.
 */
using UnityEngine;

public class Script_zajecilouka : MonoBehaviour
{
    public GameObject bunnyPrefab;
    public int bunnyCount = 10;

    Collider surfaceCollider;

    void Start()
    {
        surfaceCollider = GetComponent<Collider>();

        for (int i = 0; i < bunnyCount; i++)
        {
            Instantiate(bunnyPrefab, GetPointOnSurface(), Quaternion.identity);
        }
    }

    public Vector3 GetPointOnSurface()
    {
        Bounds b = surfaceCollider.bounds;

        // Casts up to 20 downward rays from 10 units above the bounds. A ray that first hits
        // another collider counts as a miss, and after 20 misses this object's position is
        // returned.
        for (int attempt = 0; attempt < 20; attempt++)
        {
            Vector3 origin = new Vector3(
                Random.Range(b.min.x, b.max.x),
                b.max.y + 10f,
                Random.Range(b.min.z, b.max.z)
            );

            RaycastHit hit;
            if (Physics.Raycast(origin, Vector3.down, out hit, 50f))
            {
                if (hit.collider == surfaceCollider)
                    return hit.point;
            }
        }

        return transform.position;
    }
}
