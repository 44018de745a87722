/*
 * Holds a level number, starting at 1, that the status line reads.
 */
using UnityEngine;

public class EnemyCreate : MonoBehaviour
{
    public int Level = 1;
}
