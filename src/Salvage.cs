/*
 * Breaks one equipment piece down into random crafting materials, with a salvage powder (30031 or
 * 30032) as the second input. IsValid requires exactly two filled slots: one equipment item of a
 * listed type and one of the powders. GetResults rolls bonus drops by rarity, adds guaranteed
 * upgrade runes scaled by tier, and returns the gem set for Relics. The powder id picks which of
 * each pair of thresholds applies. GetResults expects inputs IsValid accepted, because both the
 * equipment index and the powder lookup assume those items are present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Salvage : BaseMagicForgeRecipe {
    public Salvage() {
        id = 13;
        isSalvageRecipe = true;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/Salvage");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/SalvageDesc");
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
        // Find returns null when no powder is present, and .item would then throw; IsValid
        // guarantees that one exists.
        Item salvagePowder = inputs.Find(i => i.item != null && (i.item.id == 30031 || i.item.id == 30032)).item;

        List<Item> results = new List<Item>();

        // Relics skip these chance rolls and get their materials further down instead; rarities
        // other than the four listed add nothing here.
        if (inputs[index].item.rarity != Item.Rarity.RELIC) {
            if (inputs[index].item.rarity == Item.Rarity.UNCOMMON) {
                // The integer Random.Range(0, 101) yields 0 to 100, which is 101 values. With
                // 30031, > 99 passes only on 100 (1 in 101); with 30032, > 98 passes on 99 or 100
                // (2 in 101). Every threshold below works the same way.
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 99 : 98)) results.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 98 : 97)) results.Add(GameManager.instance.itemManager.GetItemById(30031));
            }

            if (inputs[index].item.rarity == Item.Rarity.RARE) {
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 99 : 98)) results.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 98 : 97)) results.Add(GameManager.instance.itemManager.GetItemById(30031));
            }

            if (inputs[index].item.rarity == Item.Rarity.EPIC) {
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 98 : 97)) results.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 97 : 95)) results.Add(GameManager.instance.itemManager.GetItemById(30031));
            }

            if (inputs[index].item.rarity == Item.Rarity.LEGENDARY) {
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 97 : 90)) results.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 96 : 90)) results.Add(GameManager.instance.itemManager.GetItemById(30031));
                // Rune Forge
                if (UnityEngine.Random.Range(0, 101) > (salvagePowder.id == 30031 ? 70 : 50)) results.Add(GameManager.instance.itemManager.GetItemById(RUNE_FORGE_ID));
            }
        }

        //Items with a high tier give more materials
        int totalpowdercount = 0;
        if (inputs[index].item.tier > 1) {
            // The integer Range overload excludes its upper bound, so the count runs from 1 to
            // maxRange minus 1. For example, tier 4 with 30032 gives maxRange 4 and 1 to 3 runes,
            // while tier 2 with either powder always gives exactly 1. With 30031 the cap of 3
            // limits the count to at most 2.
            int maxRange = salvagePowder.id == 30031 ? Math.Min(inputs[index].item.tier, 3) : Math.Min(inputs[index].item.tier, 5);
            totalpowdercount = UnityEngine.Random.Range(1, maxRange);
        }

        for (int i = 1; i <= totalpowdercount; i++) {
            // Rune Upgrade
            results.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
        }

        // Relics returns some materials
        if (inputs[index].item.rarity == Item.Rarity.RELIC) {
            // The first gem is always returned. Each of the others comes back when its roll falls
            // below the threshold: 20 of 101 values with 30031 and 50 of 101 with 30032.
            results.Add(GameManager.instance.itemManager.GetItemById(30015));
            if (UnityEngine.Random.Range(0, 101) < (salvagePowder.id == 30031 ? 20 : 50)) results.Add(GameManager.instance.itemManager.GetItemById(30016));
            if (UnityEngine.Random.Range(0, 101) < (salvagePowder.id == 30031 ? 20 : 50)) results.Add(GameManager.instance.itemManager.GetItemById(30020));
            if (UnityEngine.Random.Range(0, 101) < (salvagePowder.id == 30031 ? 20 : 50)) results.Add(GameManager.instance.itemManager.GetItemById(30025));
            if (UnityEngine.Random.Range(0, 101) < (salvagePowder.id == 30031 ? 20 : 50)) results.Add(GameManager.instance.itemManager.GetItemById(30029));
        }

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs) {
        // Require the two slots are filled (only)
        if (GetFilledInputsCount(inputs) != 2) {
            return false;
        }

        // Require only one equipment
        if (GetEquipmentCount(inputs) != 1) {
            return false;
        }

        // Require a salvage material (30031 or 30032)
        bool hasSalvagePowder = false;
        // Scans every input rather than stopping early; a single powder of either id is enough.
        foreach (var input in inputs) {
            if (input.item != null) {
                if (input.item.id == 30031 || input.item.id == 30032) {
                    hasSalvagePowder = true;
                }
            }
        }
        if (!hasSalvagePowder) {
            return false;
        }

        // Find an input that has requiredItemType
        int index = -1;
        foreach (var requiredItemType in requiredItemTypes) {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) {
                break;
            }
        }

        // Require an equipment of a valid type
        if (index != -1) {
            return true;
        }

        return false;
    }
}
