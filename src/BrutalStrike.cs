/*
 * A heavy weapon strike. DoRun requires an equipped weapon, restarts the side's melee arc and
 * plays the skill sound. It then sends GetDamage's result to the game manager's closest-enemy
 * damage call with the critical flag off. Unlike the basic melee attack, it has no hit roll, no
 * critical roll and no weakened penalty. Damage is a weapon roll scaled by a per-level multiplier
 * from 2 to 3, plus 8% of power and any buff bonus.
 */
using UnityEngine;
using I2.Loc;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BrutalStrike : Skill
{
    /// <summary>
    /// Maps ability levels 0 to 8 to a damage multiplier. Any other level throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();


    public BrutalStrike(GameManager gameManager) : base(gameManager)
    {
        id = 3;
        name = LocalizationManager.GetTranslation("Skill/BrutalStrike");
        image = "SpellBook01_67";
        cooldownInSeconds = 41f;
        type = "attack";
        description = LocalizationManager.GetTranslation("Skill/BrutalStrikeDesc");
        manaCost = 0;

        maxLevel = 8;
        modifiersForLevel.Add(0, 2);
        modifiersForLevel.Add(1, 2);
        modifiersForLevel.Add(2, 2.2f);
        modifiersForLevel.Add(3, 2.4f);
        modifiersForLevel.Add(4, 2.5f);
        modifiersForLevel.Add(5, 2.62f);
        modifiersForLevel.Add(6, 2.75f);
        modifiersForLevel.Add(7, 2.9f);
        modifiersForLevel.Add(8, 3);
    }


    protected override void DoRun()
    {
        // Required because GetDamage reads the weapon's damage range with no null check.
        if (this.GetEquippedWeapon() == null)
        {
            gameManager.AddChatLine("No weapon equipped!");
            return;
        }

        GameObject meleeArcEffect;
        if (playerPosition == "left")
        {
            meleeArcEffect = GameObject.Find("Arc_180Left").gameObject;
        }
        else
        {
            meleeArcEffect = GameObject.Find("Arc_180Right").gameObject;
        }

        meleeArcEffect.GetComponent<BasicMeleeAttackEffect>().Restart();

        gameManager.audioManager.SkillSound(id, playerPosition);
        // The returned hit flag is ignored, so the same sound plays whether or not an enemy was in
        // range.
        gameManager.DealDamageToClosestEnemyInRange(GetDamage(), this.casterPlayerTransform, this, false);
    }





    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
    }


    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }


    public override float GetDamage()
    {
        Item equippedWeapon = GetEquippedWeapon();
        float damage = UnityEngine.Random.Range(equippedWeapon.damageMin, equippedWeapon.damageMax);
        // Example: a weapon roll of 10 at level 3 (2.4) gives 24. Power 50 adds 4, for 28 before
        // buffs.
        damage *= this.GetDamageModifierForAbilityLevel(GetAbilityLevel());
        damage += playerStat.power * 0.08f;

        float itemDamage = gameManager.GetActiveBuffsAdditionalDamage(damage);

        return damage + itemDamage;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }

    public override void StartCasting(string playerPosition)
    {
        throw new NotImplementedException();
    }
}
