using System;
using System.Collections.Generic;

/*
 * The stats of one hero. Saved with the game (SaveFile).
 * power, dexterity, spirit and defense are the points given to the hero (character creation, stat upgrades);
 * the calculated values are what the game uses: a base value, the growth of the hero's level (the 10 stat
 * points of each level up, 2 to each stat), the points given and the bonuses of the equipped items.
 */
[Serializable]
public class Stat
{
    public enum Sex { Male, Female }

    private const int baseStatValue = 10;
    private const int statGrowthPerLevel = 2;
    private const float healthPointsPerVitality = 10f;
    private const float manaPointsPerSpirit = 10f;

    public string name = "Hero";
    public Sex sex;
    public int avatarIndex;

    private int levelValue = 1;
    // The derived values follow the level as soon as it is set (a level up refills to the new maximum)
    public int level
    {
        get { return levelValue; }
        set
        {
            levelValue = value;
            CalculateValues();
        }
    }
    public int xp;
    public int unusedStatPointsForLevelUp;
    public int unusedAbilityPoints;
    public Dictionary<int, int> learnedAbilities = new Dictionary<int, int>();

    public int power;
    public int dexterity;
    public int spirit;
    public int defense;

    public float calculatedPower;
    public float calculatedDexterity;
    public float calculatedSpirit;
    public float calculatedDefense;
    public float calculatedLuck;
    public float calculatedVitality;

    public float healthPoints;
    public float maxHealthPoints;
    public float manaPoints;
    public float maxManaPoints;
    public float manaRegenTickSeconds = 1f;

    public float highestDamage;
    public float killsCount;

    // Sums of the equipped items' bonuses, kept for recalculating after a level change or a load
    private int itemPower;
    private int itemDexterity;
    private int itemSpirit;
    private int itemDefense;
    private int itemVitality;
    private int itemLuck;
    private int itemHp;
    private int itemMana;

    /// <summary>
    /// A new hero: the default values, alive with full health and mana.
    /// </summary>
    public Stat()
    {
        SetupDefaultValues();
    }

    /// <summary>
    /// Calculated values from the level and the given points, full health and mana.
    /// </summary>
    public void SetupDefaultValues()
    {
        manaRegenTickSeconds = 1f;
        CalculateValues();

        healthPoints = maxHealthPoints;
        manaPoints = maxManaPoints;
    }

    /// <summary>
    /// Puts the bonuses of the equipped items into the calculated values.
    /// </summary>
    public void ApplyItemModifiers(Dictionary<CharacterSheetManager.SlotId, Item> items)
    {
        itemPower = 0;
        itemDexterity = 0;
        itemSpirit = 0;
        itemDefense = 0;
        itemVitality = 0;
        itemLuck = 0;
        itemHp = 0;
        itemMana = 0;

        foreach (KeyValuePair<CharacterSheetManager.SlotId, Item> pair in items)
        {
            Item item = pair.Value;
            itemPower += item.addPower;
            itemDexterity += item.addDexterity;
            itemSpirit += item.addSpirit;
            itemDefense += item.defense + item.addDefense;
            itemVitality += item.addVitality;
            itemLuck += item.addLuck;
            itemHp += item.addHp;
            itemMana += item.addMana;
        }

        CalculateValues();
    }

    /// <summary>
    /// Applies a skill's stat modifiers (multipliers, e.g. "luck" 1.3 is +30%) to the calculated values.
    /// </summary>
    public void ApplyModifiers(Dictionary<string, float> modifiers)
    {
        foreach (KeyValuePair<string, float> modifier in modifiers)
        {
            switch (modifier.Key)
            {
                case "power":
                    calculatedPower *= modifier.Value;
                    break;
                case "dexterity":
                    calculatedDexterity *= modifier.Value;
                    break;
                case "defense":
                    calculatedDefense *= modifier.Value;
                    break;
                case "luck":
                    calculatedLuck *= modifier.Value;
                    break;
            }
        }
    }

    /// <summary>
    /// Takes the saved values of the hero and recalculates with the items already applied.
    /// </summary>
    public void UpdateFromSave(Stat stat)
    {
        name = stat.name;
        sex = stat.sex;
        avatarIndex = stat.avatarIndex;
        level = stat.level;
        xp = stat.xp;
        unusedStatPointsForLevelUp = stat.unusedStatPointsForLevelUp;
        unusedAbilityPoints = stat.unusedAbilityPoints;
        learnedAbilities = stat.learnedAbilities;
        power = stat.power;
        dexterity = stat.dexterity;
        spirit = stat.spirit;
        defense = stat.defense;
        highestDamage = stat.highestDamage;
        killsCount = stat.killsCount;

        CalculateValues();

        healthPoints = stat.healthPoints;
        manaPoints = stat.manaPoints;
    }

    public void DamageDealt(float damage)
    {
        if (damage > highestDamage)
        {
            highestDamage = damage;
        }
    }

    public void EnemyKilled()
    {
        killsCount++;
    }

    private void CalculateValues()
    {
        int levelGrowth = (level - 1) * statGrowthPerLevel;

        calculatedPower = baseStatValue + levelGrowth + power + itemPower;
        calculatedDexterity = baseStatValue + levelGrowth + dexterity + itemDexterity;
        calculatedSpirit = baseStatValue + levelGrowth + spirit + itemSpirit;
        calculatedVitality = baseStatValue + levelGrowth + itemVitality;
        calculatedLuck = baseStatValue + levelGrowth + itemLuck;
        calculatedDefense = defense + itemDefense;

        maxHealthPoints = calculatedVitality * healthPointsPerVitality + itemHp;
        maxManaPoints = calculatedSpirit * manaPointsPerSpirit + itemMana;

        if (healthPoints > maxHealthPoints)
        {
            healthPoints = maxHealthPoints;
        }
        if (manaPoints > maxManaPoints)
        {
            manaPoints = maxManaPoints;
        }
    }
}
