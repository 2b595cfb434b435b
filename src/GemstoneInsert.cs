/*
 * Sockets one gemstone into one piece of equipment. IsValid accepts exactly two filled slots: one
 * equipment item with a free socket and one item whose id is in the listed gem id set. GetResults
 * writes the gem's id into the first empty socket of that equipment. It changes the Item object in
 * place and returns that same object as the only result, so it relies on IsValid having passed.
 */
using I2.Loc;
using System.Collections.Generic;


public class GemstoneInsert : BaseMagicForgeRecipe
{
    public GemstoneInsert()
    {
        id = 14;
        recipeName = LocalizationManager.GetTranslation("Recipe/GemstoneInsert");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/GemstoneInsertDesc");
        isFillable = false;
        requiredItemTypes = new List<Item.ItemType> { Item.ItemType.ARMOR, Item.ItemType.BELT, Item.ItemType.BOOTS, Item.ItemType.CLOAK, Item.ItemType.GLOVES, Item.ItemType.HAT, Item.ItemType.NECKLACE, Item.ItemType.RING, Item.ItemType.SHIELD, Item.ItemType.WEAPON, Item.ItemType.BRACERS };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        // Finds the slot with the earliest-listed equipment type. Once IsValid has passed, there
        // is exactly one such slot.
        int itemSlotIndex = -1;

        foreach (Item.ItemType requiredItemType in requiredItemTypes)
        {
            itemSlotIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);

            if (itemSlotIndex != -1)
            {
                break;
            }
        }

        // Find the gemstone
        int gemstoneSlotIndex = inputs.FindIndex(i => i.item != null && (
            i.item.id == 60000 ||
            i.item.id == 60001 ||
            i.item.id == 60002 ||
            i.item.id == 60003 ||
            i.item.id == 60004 ||
            i.item.id == 60005 ||
            i.item.id == 60006 ||
            i.item.id == 60007 ||
            i.item.id == 60008 ||
            i.item.id == 60009 ||
            i.item.id == 60010 ||
            i.item.id == 60011 ||
            i.item.id == 60012 ||
            i.item.id == 60013 ||
            i.item.id == 60014 ||
            i.item.id == 60015 ||
            i.item.id == 60016 ||
            i.item.id == 60017 ||
            i.item.id == 60018 ||
            i.item.id == 60019 ||
            i.item.id == 60020 ||
            i.item.id == 60021 ||
            i.item.id == 60022));

        // Sockets are tried from 1 to 5, and 0 marks an empty socket. If socket1 is set and
        // socket2 is 0, the gem id goes into socket2 and the later sockets are left unchanged.
        if (inputs[itemSlotIndex].item.socket1ItemId == 0)
        {
            inputs[itemSlotIndex].item.socket1ItemId = inputs[gemstoneSlotIndex].item.id;
        }
        else if (inputs[itemSlotIndex].item.socket2ItemId == 0)
        {
            inputs[itemSlotIndex].item.socket2ItemId = inputs[gemstoneSlotIndex].item.id;
        }
        else if (inputs[itemSlotIndex].item.socket3ItemId == 0)
        {
            inputs[itemSlotIndex].item.socket3ItemId = inputs[gemstoneSlotIndex].item.id;
        }
        else if (inputs[itemSlotIndex].item.socket4ItemId == 0)
        {
            inputs[itemSlotIndex].item.socket4ItemId = inputs[gemstoneSlotIndex].item.id;
        }
        else if (inputs[itemSlotIndex].item.socket5ItemId == 0)
        {
            inputs[itemSlotIndex].item.socket5ItemId = inputs[gemstoneSlotIndex].item.id;
        }

        List<Item> results = new List<Item>();
        // The result is the input slot's own Item reference, so the slot and the result share the
        // socket change.
        results.Add(inputs[itemSlotIndex].item);

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // With the checks below, two filled slots must be exactly one equipment piece and one gem.
        if (GetFilledInputsCount(inputs) != 2)
        {
            return false;
        }

        // More than one equipment piece fails here, and no equipment at all fails at the index
        // check further down.
        if (GetEquipmentCount(inputs) > 1)
        {
            return false;
        }

        // Another slot must hold one of the listed gem ids. GetResults matches against the same id
        // list.
        if (!inputs.Exists(i => i.item != null && (
            i.item.id == 60000 ||
            i.item.id == 60001 ||
            i.item.id == 60002 ||
            i.item.id == 60003 ||
            i.item.id == 60004 ||
            i.item.id == 60005 ||
            i.item.id == 60006 ||
            i.item.id == 60007 ||
            i.item.id == 60008 ||
            i.item.id == 60009 ||
            i.item.id == 60010 ||
            i.item.id == 60011 ||
            i.item.id == 60012 ||
            i.item.id == 60013 ||
            i.item.id == 60014 ||
            i.item.id == 60015 ||
            i.item.id == 60016 ||
            i.item.id == 60017 ||
            i.item.id == 60018 ||
            i.item.id == 60019 ||
            i.item.id == 60020 ||
            i.item.id == 60021 ||
            i.item.id == 60022)))
        {
            return false;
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

        // Equipment with no free socket is rejected, so GetResults always has a socket to write
        // into.
        int emptySocketAmount = inputs[itemSlotIndex].item.GetEmptySocketAmount();
        if (emptySocketAmount <= 0)
        {
            return false;
        }

        return true;
    }
}
