/*
 * Yields the item with id 7000 when the inputs contain all three listed ingredient ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallHealthPotion : BaseMagicForgeRecipe {
    public SmallHealthPotion() {
        id = 3;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/SmallHealthPotion");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/SmallHealthPotionDesc");

        requiredItemIds = new List<int>() {
            10002, // Boiled Egg
            10003, // Cold Meat
            RUNE_FORGE_ID // Rune Forge
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs) {
        List<Item> results = new List<Item>();
        results.Add(GameManager.instance.itemManager.GetItemById(7000));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs) {
        // Require at least three slots filled
        if (GetFilledInputsCount(inputs) < 3) {
            return false;
        }

        // Require all specific ingredients
        foreach (int id in requiredItemIds) {
            // Exists only checks presence, so one of each id is enough and duplicates add nothing.
            if (!inputs.Exists(i => i.item != null && i.item.id == id)) {
                return false;
            }
        }

        return true;
    }
}
