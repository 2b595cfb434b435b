/*
 * Adds a fixed +5 to one stat of an equipment item, chosen by the accompanying rune: 30008 raises
 * power, 30009 vitality and 30011 spirit. IsValid demands exactly two filled slots, one of those
 * rune ids, and an input of a listed equipment type. GetResults then changes that equipment item
 * in place and returns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatUpgrade : BaseMagicForgeRecipe {
    public StatUpgrade() {
        id = 4;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/StatUpgrade");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/StatUpgradeDesc");
        isFillable = false;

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

        // Add stats based on rune
        if (inputs.Exists(i => i.item != null && i.item.id == 30008)) {
            inputs[index].item.addPower += 5;
        }

        if (inputs.Exists(i => i.item != null && i.item.id == 30009)) {
            inputs[index].item.addVitality += 5;
        }

        if (inputs.Exists(i => i.item != null && i.item.id == 30011)) {
            inputs[index].item.addSpirit += 5;
        }

        List<Item> results = new List<Item>();
        // The returned item is the same object as the input, already modified.
        results.Add(inputs[index].item);

        return results;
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

        // Require a rune of a valid type
        if (!inputs.Exists(i => i.item != null && (
            i.item.id == 30008 ||
            i.item.id == 30009 ||
            i.item.id == 30011
        ))) {
            return false;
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
        if (j != -1) {
            return true;
        }

        return false;
    }
}
