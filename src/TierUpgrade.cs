/*
 * Raises an equipment item's tier by one using a single upgrade rune. It also grows each nonzero
 * stat by an amount scaled to that stat's value and the item's level. IsValid requires exactly two
 * filled slots, the rune, an input of a listed equipment type, and a tier below 8. GetResults then
 * edits that same item in place and returns it, with each increase computed from the stat's value
 * before this upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

public class TierUpgrade : BaseMagicForgeRecipe {
    public TierUpgrade() {
        id = 5;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/TierUpgrade");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/TierUpgradeDesc");
        isFillable = true;

        requiredItemTypes = new List<Item.ItemType>()
        {
            Item.ItemType.ARMOR,
            Item.ItemType.BELT,
            Item.ItemType.BOOTS,
            Item.ItemType.CLOAK,
            Item.ItemType.GLOVES,
            Item.ItemType.HAT,
            Item.ItemType.NECKLACE,
            Item.ItemType.RING,
            Item.ItemType.SHIELD,
            Item.ItemType.WEAPON,
            Item.ItemType.BRACERS,
        };
        requiredItemIds = new List<int>() {
            RUNE_UPGRADE_ID // Rune Upgrade
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs) {
        // Find an input that has requiredItemType
        int index = -1;
        foreach (var requiredItemType in requiredItemTypes) {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) {
                break;
            }
        }

        // Upgrades can't go past Tier 8
        if (inputs[index].item.tier < 8) {
            // Upgrade tier and increase stats
            if (inputs[index].item.defense != 0) {
                inputs[index].item.defense += GetAdditionalStatValue(inputs[index].item, inputs[index].item.defense);
            }
            if (inputs[index].item.addDefense != 0) {
                inputs[index].item.addDefense += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addDefense);
            }
            if (inputs[index].item.addDexterity != 0) {
                inputs[index].item.addDexterity += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addDexterity);
            }
            if (inputs[index].item.addPower != 0) {
                inputs[index].item.addPower += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addPower);
            }
            if (inputs[index].item.addSpirit != 0) {
                inputs[index].item.addSpirit += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addSpirit);
            }
            if (inputs[index].item.addVitality != 0) {
                inputs[index].item.addVitality += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addVitality);
            }
            if (inputs[index].item.addLuck != 0) {
                inputs[index].item.addLuck += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addLuck);
            }
            if (inputs[index].item.damageMin != 0) {
                // Damage uses divider 7 instead of 4, so it grows more slowly relative to its
                // value.
                inputs[index].item.damageMin += GetAdditionalStatValue(inputs[index].item, inputs[index].item.damageMin, 7f, 12);
            }
            if (inputs[index].item.damageMax != 0) {
                inputs[index].item.damageMax += GetAdditionalStatValue(inputs[index].item, inputs[index].item.damageMax, 7f, 12);
            }
            inputs[index].item.tier++;
        }

        List<Item> results = new List<Item>();
        results.Add(inputs[index].item);

        return results;
    }

    /// <summary>
    /// The cap is the smaller of a truncated quarter of baseValue and the item level, limited to
    /// 20. The increase is baseValue / divider as a float, raised to at least 1, then cut to the
    /// cap and truncated. Example: baseValue 40 at level 12 gives cap min(10, 12) = 10 and 40 / 4 =
    /// 10, so 10. With divider 7 at level 5 the cap is 5 and 40 / 7 = 5.7, so 5. With baseValue 3
    /// the cap is 0, so the floor of 1 is undone and the result is 0.
    /// </summary>
    private int GetAdditionalStatValue(Item _item, int baseValue, float divider = 4f, int maxAdd = 10) {
        int adaptiveAddition = (int)(baseValue * 0.25f);

        if (adaptiveAddition < _item.level) {
            maxAdd = adaptiveAddition;
        } else {
            maxAdd = _item.level;
        }

        if (maxAdd > 20) {
            maxAdd = 20;
        }

        float value = baseValue / divider;
        if (value < 1) {
            value = 1;
        }
        if (value > maxAdd) {
            value = maxAdd;
        }

        return (int)value;
    }

    public override bool IsValid(List<ForgeInput> inputs) {
        // Require the two slots are filled (only)
        if (GetFilledInputsCount(inputs) != 2) {
            return false;
        }

        // Require zero or one equipment
        if (GetEquipmentCount(inputs) > 1) {
            return false;
        }

        // Require all specific runes
        foreach (int id in requiredItemIds) {
            if (!inputs.Exists(i => i.item != null && i.item.id == id)) {
                return false;
            }
        }

        // Find an input that has requiredItemType
        int j = -1;
        foreach (var requiredItemType in requiredItemTypes) {
            j = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (j != -1) {
                break;
            }
        }

        // Require an equipment of a valid type
        if (j == -1) {
            return false;
        }

        // Item has the maximum tier already
        if (inputs[j].item.tier >= 8) {
            return false;
        }

        return true;
    }
}
