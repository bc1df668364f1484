/*
 * Holds one inspector value, the wisp reroll chance, limited to 0–1 by its slider.
 */
using UnityEngine;

public class EnemySpawnerData : MonoBehaviour
{
    [Range(0, 1)]
    [Tooltip("If spawned enemy is wisp, there is chance (between 0 and 1) that it will be rerolled into a different enemy")]
    public float wispRerollChance;
}
