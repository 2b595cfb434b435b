/*
 * Adds one socket to an equipment item using five fixed materials. IsValid requires six filled
 * slots, exactly one equipment item of a listed type, every material id, and fewer than three
 * sockets on the equipment. GetResults then increments the socket count on that same input item
 * and returns it. Because the check rejects items with three or more sockets, the count tops out
 * at three.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocketCreator : BaseMagicForgeRecipe {
    public SocketCreator() {
        id = 16;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/SocketCreator");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/SocketCreatorDesc");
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
            30033, // Anointing Thread
            30029, // Bright Omni-Gem
            10007, // Diamond
            10006, // Garnet
            10004  // Mok Ore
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

        // Add/Upgrade Socket
        inputs[index].item.numberOfSockets++;

        List<Item> results = new List<Item>();
        results.Add(inputs[index].item);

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

        // Require all specific materials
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

        // Item has the maximum sockets
        if (j != -1 && inputs[j].item.numberOfSockets >= 3) {
            return false;
        }

        return true;
    }
}
