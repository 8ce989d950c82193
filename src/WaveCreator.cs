/*
 * Serializable plain data holding a wave's enemy counts and special enemy.
 */
using UnityEngine;

[System.Serializable]
public class WaveCreator
{
    public int Type1Enemy;
    public int Type2Enemy;
    public int Type3Enemy;
    public GameObject SpecialEnemy;
    public int SpecialAmount;
}
