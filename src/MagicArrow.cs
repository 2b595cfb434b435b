/*
 * Single-target homing projectile that casts instantly and has a 5-second cooldown. After the
 * silence check, DoRun picks the closest enemy in sight and reactivates the caster side's
 * projectile. It then resets the projectile to its origin and sends it toward that enemy at speed
 * 14. A wall impact only stops and hides the projectile. A target impact also hurts the hit object
 * with damage computed at that moment. That damage equals calculated power times a per-level
 * multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MagicArrow : Skill
{
    /// <summary>
    /// Holds the target chosen by the latest cast and is overwritten on every cast.
    /// </summary>
    private GameObject closestEnemy;
    /// <summary>
    /// Ability level to power multiplier, keys 0 through 8 only; other levels throw on lookup.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();
    public MagicArrow(GameManager gameManager) : base(gameManager)
    {
        id = 9;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/MagicArrow");
        image = "SpellBook01_45";
        cooldownInSeconds = 5f;
        type = "attack";
        manaCost = 10f;
        castTime = 0f;
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/MagicArrowDesc");

        effectObjectLeft = GameObject.Find("Proj01_arrow_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();

        effectObjectRight = GameObject.Find("Proj01_arrow_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();

        // Each projectile gets a back-reference to this skill and its side string, which the
        // impact handlers below receive as _playerPosition.
        effectObjectSpellProjectileLeft.skill = this;
        effectObjectSpellProjectileLeft.playerPosition = "left";
        effectObjectSpellProjectileRight.skill = this;
        effectObjectSpellProjectileRight.playerPosition = "right";

        this.maxLevel = 8;
        // Levels 0 and 1 share 0.2, rising to 0.75 at level 8; the scale is far below Fireball's
        // because the base here is calculated power, not weapon damage.
        modifiersForLevel.Add(0, 0.2f);
        modifiersForLevel.Add(1, 0.2f);
        modifiersForLevel.Add(2, 0.25f);
        modifiersForLevel.Add(3, 0.3f);
        modifiersForLevel.Add(4, 0.35f);
        modifiersForLevel.Add(5, 0.4f);
        modifiersForLevel.Add(6, 0.5f);
        modifiersForLevel.Add(7, 0.6f);
        modifiersForLevel.Add(8, 0.75f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return modifiersForLevel[level] * 100 + "%";
    }

    protected override void DoRun()
    {
        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
        }
        else
        {
            gameManager.audioManager.SkillSound(id, playerPosition);
            closestEnemy = gameManager.GetClosestEnemyGameObjectInSight();
            if (playerPosition == "left")
            {
                // Reactivation is required because both impact handlers deactivate the projectile
                // object.
                effectObjectLeft.SetActive(true);
                effectObjectParticleSystemLeft.Stop(true);
                effectObjectLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
                effectObjectParticleSystemLeft.Play(true);
                // Speed is assigned on every cast, so it overrides whatever value the projectile
                // component carried.
                effectObjectSpellProjectileLeft.speed = 14f;
                effectObjectSpellProjectileLeft.StartMoveToGameObject(closestEnemy);
            }
            else
            {
                effectObjectRight.SetActive(true);
                effectObjectParticleSystemRight.Stop(true);
                effectObjectRight.transform.localPosition = new Vector3(0f, 0f, 0f);
                effectObjectParticleSystemRight.Play(true);
                effectObjectSpellProjectileRight.speed = 14f;
                effectObjectSpellProjectileRight.StartMoveToGameObject(closestEnemy);
            }
        }
    }
    /// <summary>
    /// A wall hit only ends the effect; no damage is dealt.
    /// </summary>
    public override void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {
        if (_playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop(true);
            effectObjectLeft.SetActive(false);
        }
        else
        {
            effectObjectParticleSystemRight.Stop(true);
            effectObjectRight.SetActive(false);
        }
    }

    public override void SpellReachedTarget(GameObject impactObject, string _playerPosition)
    {
        if (_playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop(true);
            effectObjectLeft.SetActive(false);
        }
        else
        {
            effectObjectParticleSystemRight.Stop(true);
            effectObjectRight.SetActive(false);
        }
        // Assumes the hit object carries a BaseEnemy component; GetComponent returns null
        // otherwise and the Hurt call would throw.
        impactObject.GetComponent<BaseEnemy>().Hurt(GetDamage(), this, true, false, true);
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }
    public override float GetDamage()
    {
        // Example: calculated power 120 at level 5 gives 120 × 0.4 = 48.
        return playerStat.calculatedPower * GetDamageModifierForAbilityLevel(GetAbilityLevel());
    }
}
