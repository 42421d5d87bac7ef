/*
 * Quits the application when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class Script_koneczaviramekram : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Application.Quit();
        }
    }
}
