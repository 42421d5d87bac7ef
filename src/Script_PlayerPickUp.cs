/*
 * Declares a component whose Start and Update do nothing.
 */
using UnityEngine;

public class Script_PlayerPickUp : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
