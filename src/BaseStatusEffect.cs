using System;
using UnityEngine;

/*
 * Base of the status effects on a hero or an enemy. The owner keeps it in its activeStatusEffects, calls
 * Tick every frame and drops it once isEnded. Saved with the hero (SaveFile); the owner is set again on load.
 */
[Serializable]
public class BaseStatusEffect
{
    public enum Type { NEGATIVE, POSITIVE }

    public string className;
    public string name;
    public string icon;
    public Type type;
    public float remainingTime;
    public float damageAmount;
    public float damageAmountPercentage;
    public bool isEnded;

    [NonSerialized]
    protected BasePlayerManager basePlayerManager;
    [NonSerialized]
    protected BaseEnemy baseEnemy;

    public virtual void Begin()
    {
    }

    public virtual void Tick()
    {
        remainingTime -= Time.deltaTime;

        if (remainingTime <= 0)
        {
            Dispel();
        }
    }

    /// <summary>
    /// Ends the effect and takes its icon away.
    /// </summary>
    public virtual void Dispel()
    {
        isEnded = true;

        if (basePlayerManager != null)
        {
            if (basePlayerManager.playerPosition == "left")
            {
                GuiManager.instance.RemoveLeftPlayerStatusEffect(this);
            }
            else
            {
                GuiManager.instance.RemoveRightPlayerStatusEffect(this);
            }
        }

        if (baseEnemy != null)
        {
            GuiManager.instance.RemoveEnemyStatusEffect(this);
        }
    }

    public void SetToPlayer(BasePlayerManager player)
    {
        basePlayerManager = player;
        Begin();

        if (player.playerPosition == "left")
        {
            GuiManager.instance.AddLeftPlayerStatusEffect(this);
        }
        else
        {
            GuiManager.instance.AddRightPlayerStatusEffect(this);
        }
    }

    public void SetToEnemy(BaseEnemy enemy)
    {
        baseEnemy = enemy;
        Begin();

        if (GameManager.instance.enemyForInfoPanel == enemy)
        {
            GuiManager.instance.AddEnemyStatusEffect(this);
        }
    }
}
