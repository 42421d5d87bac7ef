/*
 * Flies this object to a random point on a horizontal circle around center, then orbits that
 * circle. Start picks a radius, offsets the height, and takes the starting angle from the object's
 * current bearing to center. The approach therefore heads straight out or in toward the orbit.
 * Update moves at approachSpeed until the bird is within 0.05 units, then orbits with no way back.
 */
using UnityEngine;

public class Script_BirdCircleFly : MonoBehaviour
{
    public Transform center;
    public float minRadius = 40f;
    public float maxRadius = 70f;
    public float flyHeight = 15f;
    public float approachSpeed = 5f;
    public float circleSpeed = 1.5f;

    private float radius;
    private float angle;
    private bool circling;

    void Start()
    {
        radius = Random.Range(minRadius, maxRadius);

        // Each instance gets a height offset of up to 3 units either way.
        flyHeight += Random.Range(-3f, 3f);

        Vector3 diff = transform.position - center.position;
        // The angle is in radians in the XZ plane; an object lying due +Z of center gets Atan2(1,
        // 0) = pi/2.
        angle = Mathf.Atan2(diff.z, diff.x);
    }

    void Update()
    {
        if (center == null) return;

        if (!circling)
        {
            Vector3 targetPos =
                center.position +
                new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * radius;

            // The approach ends at the orbit's height, flyHeight above center, as while circling.
            targetPos.y = center.position.y + flyHeight;

            transform.position = Vector3.MoveTowards(
                transform.position,
                targetPos,
                approachSpeed * Time.deltaTime
            );

            Vector3 dir = targetPos - transform.position;
            if (dir != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(dir);

            // Once the bird is this close, circling is set, and nothing ever clears it.
            if (Vector3.Distance(transform.position, targetPos) < 0.05f)
                circling = true;
        }
        else
        {
            // circleSpeed is in radians per second; at 1.5 a full lap takes 2π/1.5, about 4.2
            // seconds.
            angle += circleSpeed * Time.deltaTime;

            float x = Mathf.Cos(angle) * radius;
            float z = Mathf.Sin(angle) * radius;

            transform.position =
                center.position +
                new Vector3(x, flyHeight, z);

            // This is the derivative of (cos, sin) with respect to angle, so the bird faces its
            // direction of travel.
            Vector3 forward = new Vector3(
                -Mathf.Sin(angle),
                0,
                Mathf.Cos(angle)
            );

            transform.rotation = Quaternion.LookRotation(forward);
        }
    }
}
