using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SpiderBoss Behaviour
/// </summary>
public class SpiderBoss : BaseEnemy
{
    private GameObject effect01;

    /// <summary>
    /// List of gameobject that are going be enable at 75% HP
    /// </summary>
    public List<GameObject> activateEnemiesOnHealth75 = new List<GameObject>();

    /// <summary>
    /// List of gameobject that are going to be enable at 50% HP
    /// </summary>
    public List<GameObject> activateEnemiesOnHealth50 = new List<GameObject>();

    /// <summary>
    /// List of gameobject that are going to be enable at 25% HP
    /// </summary>
    public List<GameObject> activateEnemiesOnHealth25 = new List<GameObject>();

    public override void SetUp()
    {
        effect01 = GameObject.Find("Effect01");
        resistancePhysical = 25;
        resistanceFire = 0;
        resistanceChaos = 40;
        fancyName = LocalizationManager.GetTranslation("Enemy/Spider");
        raceType = RaceType.SPIDER;
        dropPercentage = 100;
        additionalDropsPercentage = 75;
        additionalDrops.Add(10002, 100);

    }

    public override void HalfHealthEvent()
    {
        gameManager.audioManager.EnemyHurt(bossScaleUpClips);
        effect01.GetComponent<ParticleSystem>().Play();

        localEnemyData.baseDamage *= 1.8f;
        localEnemyData.attackRate *= 2f;
        localEnemyData.baseHp *= 1.6f;
        SetMaxHealth();

        gameManager.UpdateEnemyInfoPanel(this);

        transform.DOScale(1.9f, 2f).OnComplete(() => effect01.GetComponent<ParticleSystem>().Stop());
        ActivateHealthEventEnemies(activateEnemiesOnHealth50);
    }

    public override void Health75Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth75);
    }

    public override void Health25Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth25);
    }

    private void ActivateHealthEventEnemies(List<GameObject> pool)
    {
        if (pool.Count > 0)
        {
            foreach (var go in pool)
            {
                var enemy = go.GetComponent<BaseEnemy>();
                enemy.Spawn(go.transform.position);
            }
        }
    }
}
