/*
 * Clears every gem socket on one piece of equipment, taking three specific items as the cost.
 * IsValid needs exactly four filled slots: one equipment piece with at least one occupied socket,
 * plus the three required ids. GetResults sets all five socket ids on that Item object to 0 in
 * place and returns it alone. The gem ids that were socketed are not returned as items.
 */
using I2.Loc;
using System.Collections.Generic;


public class GemstoneRemove : BaseMagicForgeRecipe
{
    public GemstoneRemove()
    {
        id = 17;
        recipeName = LocalizationManager.GetTranslation("Recipe/GemstoneRemove");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/GemstoneRemoveDesc");
        isFillable = true;
        requiredItemTypes = new List<Item.ItemType> { Item.ItemType.ARMOR, Item.ItemType.BELT, Item.ItemType.BOOTS, Item.ItemType.CLOAK, Item.ItemType.GLOVES, Item.ItemType.HAT, Item.ItemType.NECKLACE, Item.ItemType.RING, Item.ItemType.SHIELD, Item.ItemType.WEAPON, Item.ItemType.BRACERS };
        requiredItemIds = new List<int> { 10008, 10005, 30021 };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        int itemSlotIndex = -1;

        foreach (Item.ItemType requiredItemType in requiredItemTypes)
        {
            itemSlotIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);

            if (itemSlotIndex != -1)
            {
                break;
            }
        }

        // Zero is the empty-socket value that GemstoneInsert checks before writing, so each socket
        // can be filled again afterwards.
        Item equipment = inputs[itemSlotIndex].item;
        equipment.socket1ItemId = 0;
        equipment.socket2ItemId = 0;
        equipment.socket3ItemId = 0;
        equipment.socket4ItemId = 0;
        equipment.socket5ItemId = 0;

        List<Item> results = new List<Item>();
        results.Add(equipment);

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Four slots holding one equipment piece and three distinct required ids leave no room for
        // any other item.
        if (GetFilledInputsCount(inputs) != 4)
        {
            return false;
        }

        if (GetEquipmentCount(inputs) != 1)
        {
            return false;
        }

        foreach (int id in requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == id))
            {
                return false;
            }
        }

        int itemSlotIndex = -1;
        foreach (Item.ItemType requiredItemType in requiredItemTypes)
        {
            itemSlotIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (itemSlotIndex != -1)
            {
                break;
            }
        }

        if (itemSlotIndex == -1)
        {
            return false;
        }

        // Equipment with all five sockets at 0 has nothing to remove, so it is rejected.
        if (inputs[itemSlotIndex].item.socket1ItemId == 0 &&
            inputs[itemSlotIndex].item.socket2ItemId == 0 &&
            inputs[itemSlotIndex].item.socket3ItemId == 0 &&
            inputs[itemSlotIndex].item.socket4ItemId == 0 &&
            inputs[itemSlotIndex].item.socket5ItemId == 0)
        {
            return false;
        }

        return true;
    }
}
