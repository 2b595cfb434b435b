using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Base of every hero skill. AttackButton drives it: cooldown and cast bar stay there; for a skill with a cast
 * time it calls StartCasting, Prepare and UseMana, and Run when the cast bar is full; an instant skill only
 * gets Run, which then pays the mana. The skill's own work is in DoRun.
 */
[Serializable]
public class Skill
{
    public enum DamageType { PHYSICAL, FIRE, AIR }

    public enum SkillType { Active, Buff, Passive }

    [NonSerialized]
    protected GameManager gameManager;

    public int id;
    public string name;
    public string description;
    public string image;
    public string type;
    public float cooldownInSeconds;
    public float manaCost;
    public float castTime;
    public int requiredLevel = 1;
    public int maxLevel = 5;
    public int currentLevel;
    public float buffLengthInSeconds;
    public DamageType damageType;
    public SkillType skillType;
    public Dictionary<string, float> statModifiers = new Dictionary<string, float>();

    public string playerPosition;
    public Stat playerStat;
    [NonSerialized]
    public Transform casterPlayerTransform;
    public bool isInterrupted;

    [NonSerialized]
    public GameObject effectObjectLeft;
    [NonSerialized]
    public GameObject effectObjectRight;
    [NonSerialized]
    public ParticleSystem effectObjectParticleSystemLeft;
    [NonSerialized]
    public ParticleSystem effectObjectParticleSystemRight;
    [NonSerialized]
    public SpellProjectile effectObjectSpellProjectileLeft;
    [NonSerialized]
    public SpellProjectile effectObjectSpellProjectileRight;

    public Skill(GameManager gameManager)
    {
        this.gameManager = gameManager;
    }

    protected virtual void DoRun()
    {
    }

    public virtual float GetDamage()
    {
        return 0;
    }

    /// <summary>
    /// The damage this skill adds to a hit of baseDamage while it is an active buff.
    /// </summary>
    public virtual float GetDamageModifier(float baseDamage)
    {
        return 0;
    }

    public virtual string GetModifierDescriptionForLevel(int level)
    {
        return string.Empty;
    }

    public string GetDescriptionForLevel(int level)
    {
        return string.Format(description, GetModifierDescriptionForLevel(level));
    }

    public virtual float GetBuffLengthInSeconds()
    {
        return buffLengthInSeconds;
    }

    /// <summary>
    /// The stats this skill adds while it is an active buff (none by default).
    /// </summary>
    public virtual Stat GetStatModifier(Stat baseStat)
    {
        return new Stat();
    }

    /// <summary>
    /// The cast starts: the casting sound and the spell's effect in the hero's hand; the spell's projectile
    /// reports back to this skill.
    /// </summary>
    public virtual void StartCasting(string playerPosition)
    {
        gameManager.audioManager.PlayerCastingSkill(playerPosition);

        if (playerPosition == "left")
        {
            effectObjectSpellProjectileLeft.skill = this;
            effectObjectParticleSystemLeft.Play();
        }
        else
        {
            effectObjectSpellProjectileRight.skill = this;
            effectObjectParticleSystemRight.Play();
        }
    }

    public virtual void SpellReachedTarget(GameObject impactObject, string _playerPosition)
    {
    }

    public virtual void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {
    }

    public void Prepare(string playerPosition)
    {
        this.playerPosition = playerPosition;

        if (playerPosition == "left")
        {
            casterPlayerTransform = gameManager.leftPlayer.transform;
        }
        else
        {
            casterPlayerTransform = gameManager.rightPlayer.transform;
        }
    }

    public void Run(string playerPosition)
    {
        Prepare(playerPosition);

        // A cast-time skill has paid when its cast started
        if (castTime <= 0f)
        {
            UseMana();
        }

        DoRun();

        GetPlayerManager(playerPosition).isCasting = false;
    }

    public void UseMana()
    {
        GetPlayerManager(playerPosition).UseMana(manaCost);
    }

    public bool CheckManaRequirement(string playerPosition)
    {
        return GetPlayerManager(playerPosition).GetManaPoints() >= manaCost;
    }

    public bool IsSilenced()
    {
        return GetPlayerManager(playerPosition).IsSilenced();
    }

    public int GetAbilityLevel()
    {
        if (playerStat.learnedAbilities.ContainsKey(id))
        {
            return playerStat.learnedAbilities[id];
        }
        return 0;
    }

    public Item GetEquippedWeapon()
    {
        if (playerPosition == "left")
        {
            return gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);
        }
        return gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);
    }

    public bool IsInterrupted()
    {
        return isInterrupted;
    }

    /// <summary>
    /// The hero used another skill while this one was being cast: the effect in the hand goes out.
    /// </summary>
    public void Interrupted(string playerPosition)
    {
        StopEffect(playerPosition);
    }

    /// <summary>
    /// The party moved while this skill was being cast: the cast is dropped.
    /// </summary>
    public void InterruptedByMovement(string playerPosition)
    {
        isInterrupted = true;

        BasePlayerManager playerManager = GetPlayerManager(playerPosition);
        playerManager.isCasting = false;
        playerManager.HideCastBar();

        gameManager.audioManager.PlayerCastingSkillEnd(playerPosition);
        StopEffect(playerPosition);
    }

    private void StopEffect(string playerPosition)
    {
        if (playerPosition == "left")
        {
            if (effectObjectParticleSystemLeft != null)
            {
                effectObjectParticleSystemLeft.Stop();
            }
        }
        else if (effectObjectParticleSystemRight != null)
        {
            effectObjectParticleSystemRight.Stop();
        }
    }

    private BasePlayerManager GetPlayerManager(string playerPosition)
    {
        if (playerPosition == "left")
        {
            return gameManager.leftPlayerManager;
        }
        return gameManager.rightPlayerManager;
    }
}
