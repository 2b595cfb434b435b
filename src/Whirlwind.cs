/*
 * Whirlwind melee skill: DoRun needs an equipped weapon, restarts the half-circle arc effect on
 * the hero's side of the party ("left" picks the left arc, any other position the right), plays
 * the skill's sound and hands GetDamage with a limit of 3 to the game manager's area damage. It
 * costs no mana, waits 30 seconds between uses, opens at hero level 3 and has 8 ability levels.
 * Damage is rolled within the weapon's range, scaled by the ability level, and then gets a share
 * of the hero's power and the active buffs' bonus added.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

/*
 * Melee skill: the hero spins with the weapon and hits every enemy in attack range (up to 3).
 */
[System.Serializable]
public class Whirlwind : Skill
{
    /// <summary>
    /// Damage multiplier for each ability level from 0 to 8; any other level has no key, so the two
    /// lookups below throw KeyNotFoundException for it.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();


    public Whirlwind(GameManager gameManager) : base(gameManager)
    {
        id = 12;
        name = LocalizationManager.GetTranslation("Skill/Whirlwind");
        image = "SpellBook01_68";
        cooldownInSeconds = 30f;
        type = "aoe_attack";
        description = LocalizationManager.GetTranslation("Skill/WhirlwindDesc");
        manaCost = 0;
        damageType = DamageType.PHYSICAL;
        requiredLevel = 3;

        maxLevel = 8;
        modifiersForLevel.Add(0, 1);
        modifiersForLevel.Add(1, 1);
        modifiersForLevel.Add(2, 1.1f);
        modifiersForLevel.Add(3, 1.2f);
        modifiersForLevel.Add(4, 1.3f);
        modifiersForLevel.Add(5, 1.4f);
        modifiersForLevel.Add(6, 1.5f);
        modifiersForLevel.Add(7, 1.6f);
        modifiersForLevel.Add(8, 1.7f);
    }


    protected override void DoRun()
    {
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
        gameManager.DealDamageToAllEnemiesInRange(GetDamage(), this, 3);
    }


    public override string GetModifierDescriptionForLevel(int level)
    {
        // The multiplier shown as a percent, e.g. level 3 gives 1.2 × 100, shown as 120%.
        return (modifiersForLevel[level] * 100) + "%";
    }


    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }


    public override float GetDamage()
    {
        Item equippedWeapon = GetEquippedWeapon();
        // GetDamage expects an equipped weapon; DoRun checks for one before calling it. Example: a
        // weapon of 10 to 20 rolling 15, ability level 4 (1.3) and 50 power points give 15 × 1.3 +
        // 50 × 0.08 = 19.5 + 4 = 23.5.
        float damage = UnityEngine.Random.Range(equippedWeapon.damageMin, equippedWeapon.damageMax);
        damage *= this.GetDamageModifierForAbilityLevel(GetAbilityLevel());
        // Uses the hero's given power points, not calculatedPower, so level growth and item
        // bonuses don't count here.
        damage += playerStat.power * 0.08f;

        // The buff bonus is worked out from the damage after the multiplier and power, then added
        // on top of it.
        float itemDamage = gameManager.GetActiveBuffsAdditionalDamage(damage);

        return damage + itemDamage;
    }
}
