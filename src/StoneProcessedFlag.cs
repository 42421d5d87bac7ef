/*
 * Holds one flag that Script_WaterEffectStar sets so a stone triggers its effect only once.
 */
using UnityEngine;

public class StoneProcessedFlag : MonoBehaviour
{
    public bool processed;
}
