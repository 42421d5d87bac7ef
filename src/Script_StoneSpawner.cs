/*
 * Every spawnInterval seconds, instantiates stonePrefab near the floor collider on this object.
 * The stone appears spawnDistanceBehindPlayer behind the player's facing, at a random X inside the
 * floor bounds, and spawnHeight above the floor's top.
 */
using UnityEngine;

public class Script_StoneSpawner : MonoBehaviour
{
    public GameObject stonePrefab;
    public Transform player;

    public float spawnDistanceBehindPlayer = 10f;
    public float spawnHeight = 5f;
    public float spawnInterval = 5f;

    private float timer;
    private Collider floorCollider;

    void Start()
    {
        floorCollider = GetComponent<Collider>();

        if (floorCollider == null)
        {
            Debug.LogError("StoneSpawner MUSÍ být na objektu s Colliderem (např. podlaha)!");
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= spawnInterval)
        {
            SpawnStone();
            // Resets to zero rather than subtracting, so any time past the interval is dropped.
            timer = 0f;
        }
    }

    void SpawnStone()
    {
        if (player == null || stonePrefab == null || floorCollider == null)
            return;

        Bounds floorBounds = floorCollider.bounds;

        Vector3 backDir = -player.forward;

        float randomX = Random.Range(floorBounds.min.x, floorBounds.max.x);

        Vector3 spawnPos = player.position + backDir * spawnDistanceBehindPlayer;
        // Overwrites X, so only Z keeps the behind-the-player offset.
        spawnPos.x = randomX;

        spawnPos.y = floorBounds.max.y + spawnHeight;

        Instantiate(stonePrefab, spawnPos, Quaternion.identity);
    }
}
