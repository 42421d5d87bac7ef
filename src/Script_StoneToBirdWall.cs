/*
 * When a Stone-tagged collider enters this trigger, it is replaced by a birdPrefab at the same
 * spot, and the bird's Script_BirdCircleFly gets mapCenter as its center.
 */
using UnityEngine;

public class Script_StoneToBirdWall : MonoBehaviour
{
    public GameObject birdPrefab;
    public Transform mapCenter;

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Stone"))
            return;

        Vector3 pos = other.transform.position;

        Destroy(other.gameObject);

        GameObject birdObj = Instantiate(birdPrefab, pos, Quaternion.identity);

        Script_BirdCircleFly birdScript = birdObj.GetComponent<Script_BirdCircleFly>();

        birdScript.center = mapCenter;
    }
}
