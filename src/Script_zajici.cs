/*
 * Moves a bunny across the Script_zajecilouka surface in an endless loop. It idles for 2 to 5
 * seconds, picks a target from GetPointOnSurface, then turns toward it and walks until within 0.3
 * units. The Animator's isMoving flag is set while it walks.
 */
using UnityEngine;

public class Script_zajici : MonoBehaviour
{
    public float moveSpeed = 1.5f;
    public float rotateSpeed = 120f;

    Animator animator;
    Script_zajecilouka surface;

    void Start()
    {
        animator = GetComponent<Animator>();
        // Uses whichever surface FindObjectOfType returns, even when there are several in the
        // scene.
        surface = FindObjectOfType<Script_zajecilouka>();

        StartCoroutine(MoveLoop());
    }

    System.Collections.IEnumerator MoveLoop()
    {
        while (true)
        {
            animator.SetBool("isMoving", false);
            yield return new WaitForSeconds(Random.Range(2f, 5f));

            Vector3 target = surface.GetPointOnSurface();
            animator.SetBool("isMoving", true);

            while (Vector3.Distance(transform.position, target) > 0.3f)
            {
                Vector3 dir = (target - transform.position).normalized;
                Quaternion lookRot = Quaternion.LookRotation(dir);

                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation,
                    lookRot,
                    rotateSpeed * Time.deltaTime
                );

                // Walks straight at the target while turning toward it, so a target inside the
                // turning circle is reached too.
                transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);

                RaycastHit hit;
                // Snaps to the ground under a ray cast from 2 units up with a reach of 5, so the
                // bunny follows the terrain height; with no hit, the height from MoveTowards is
                // kept.
                if (Physics.Raycast(transform.position + Vector3.up * 2f, Vector3.down, out hit, 5f))
                {
                    transform.position = hit.point;
                }

                yield return null;
            }
        }
    }
}
