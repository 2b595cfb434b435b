/*
 * Produces the item with id 50002 from one Rune Forge and four Dream Essences; every one of the
 * five filled slots must match a required id.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveOfRenewal : BaseMagicForgeRecipe {
    public WaveOfRenewal() {
        id = 12;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/WaveOfRenewal");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/WaveOfRenewalDesc");
        isFillable = true;

        requiredItemIds = new List<int>() {
            RUNE_FORGE_ID, // Rune Forge
            30030, // Dream Essence
            30030, // Dream Essence
            30030, // Dream Essence
            30030  // Dream Essence
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs) {
        List<Item> results = new List<Item>();
        results.Add(GameManager.instance.itemManager.GetItemById(50002));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs) {
        // Require all slots filled
        if (GetFilledInputsCount(inputs) != 5) {
            return false;
        }

        // Require all specific ingredients
        int totalMatches = 0;
        // Each Remove on this copy uses up one required occurrence. That lets the repeated ids be
        // counted one by one without altering requiredItemIds.
        List<int> unmatchedItemIds = new List<int>(requiredItemIds);
        foreach (var input in inputs) {
            if (input.item != null) {
                if (unmatchedItemIds.Remove(input.item.id)) {
                    totalMatches++;
                }
            }
        }
        // With five filled slots and five required ids, every input must match. For example, three
        // Dream Essences and two Rune Forges give 4 matches and fail.
        if (totalMatches != requiredItemIds.Count) {
            return false;
        }

        return true;
    }
}
