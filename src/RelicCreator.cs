/*
 * Turns one Legendary equipment piece plus the five listed gems into a freshly generated Relic
 * item. IsValid checks four things: all six inputs are filled, exactly one is equipment of a
 * listed type, every gem id appears, and the equipment is Legendary. GetResults then reads only
 * the equipment's level and asks the item manager for a new Relic of that level. GetResults
 * expects inputs that IsValid has already accepted.
 */
using System.Collections.Generic;

public class RelicCreator : BaseMagicForgeRecipe {
    public RelicCreator() {
        id = 8;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/RelicCreator");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/RelicCreatorDesc");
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
        requiredItemIds = new List<int>()
        {
            30015, // Omni-Gem
            30016, // Incandescent Omni-Gem
            30020, // Sinuous Omni-Gem
            30025, // Fidgety Omni-Gem
            30029, // Bright Omni-Gem
        };
    }

    /// <summary>
    /// Uses the first input that matches the earliest listed type. index stays -1 if nothing
    /// matches, and inputs[index] would then throw, so this depends on IsValid having passed.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs) {
        // Find an input that has requiredItemType
        int index = -1;
        foreach (var requiredItemType in requiredItemTypes) {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) {
                break;
            }
        }

        List<Item> results = new List<Item>();
        // Only the equipment's level carries over; the result is a newly generated item, not the
        // input item changed in place.
        results.Add(GameManager.instance.itemManager.GenerateItemForLevel(inputs[index].item.level, Item.Rarity.RELIC));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs) {
        // Require all slots filled
        if (GetFilledInputsCount(inputs) != 6) {
            return false;
        }

        // Require only one equipment
        if (GetEquipmentCount(inputs) != 1) {
            return false;
        }

        // Require all specific gems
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

        // Require a Legendary
        if (j != -1 && inputs[j].item.rarity != Item.Rarity.LEGENDARY) {
            return false;
        }

        return true;
    }
}
