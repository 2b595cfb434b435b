/*
 * Holds one enemy type's tuning values as an asset made from the EnemyData menu entry; SpiderBoss
 * multiplies baseDamage, attackRate and baseHp through its localEnemyData field.
 */
using UnityEngine;

/// <summary>
/// Enemy ScriptableObject
/// </summary>

[CreateAssetMenu(fileName = "New EnemyData", menuName = "EnemyData", order = 51)]
public class EnemyData : ScriptableObject
{
    public float baseDamage;
    public float baseHp;
    public int baseXp;
    public float attackRate = 2f;
    public int level = 1;
    public int baseDropLevel;

    //status resistance 
    public float statusResistBleeding;
    public float statusResistBlind;
    public float statusResistCurse;
    public float statusResistSilence;
    public float statusResistWeak;
}
