/*
 * Combines four pieces of equipment and the rune forge item into one newly generated piece.
 * IsValid requires five filled slots, the rune item and at least four equipment-typed items.
 * GetResults averages the levels of those items and keeps their type only when all of them match.
 * It also raises the rarity one step above the lowest input.
 */
using I2.Loc;
using System.Collections.Generic;
using System.Linq;

public class FourToOne : BaseMagicForgeRecipe
{
    public FourToOne()
    {
        id = 1;
        recipeName = LocalizationManager.GetTranslation("Recipe/FourToOne");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/FourToOneDesc");
        isFillable = true;
        requiredItemTypes = new List<Item.ItemType> { Item.ItemType.ARMOR, Item.ItemType.BELT, Item.ItemType.BOOTS, Item.ItemType.CLOAK, Item.ItemType.GLOVES, Item.ItemType.HAT, Item.ItemType.NECKLACE, Item.ItemType.RING, Item.ItemType.SHIELD, Item.ItemType.WEAPON, Item.ItemType.BRACERS };
        requiredItemIds = new List<int> { RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        // Walks the type list in order and stops at the first type found in any slot. The
        // reference item is therefore the one with the earliest-listed type, which is not
        // necessarily the first slot.
        int itemSlotIndex = -1;

        foreach (Item.ItemType requiredItemType in requiredItemTypes)
        {
            itemSlotIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);

            if (itemSlotIndex != -1)
            {
                break;
            }
        }

        Item.ItemType itemType = inputs[itemSlotIndex].item.itemType;

        bool itemTypesAreSame = true;
        // The sum is later divided by 4 in integer arithmetic, which truncates: levels 10, 11, 12
        // and 12 sum to 45 and give 11.
        int averageLevel = 0;

        // Adds up levels of equipment-typed items only. itemTypesAreSame is cleared as soon as one
        // of them differs from the reference type.
        foreach (ForgeInput input in inputs)
        {
            if (requiredItemTypes.FindIndex(it => input.item != null && it == input.item.itemType) != -1)
            {
                averageLevel += input.item.level;
                if (input.item.itemType != itemType)
                {
                    itemTypesAreSame = false;
                }
            }
        }

        // Average it
        averageLevel /= 4;

        // Stays null when the equipment types are mixed, and null is then passed to the generator
        // as the requested type.
        Item.ItemType? requestedItemType = null;
        if (itemTypesAreSame)
        {
            requestedItemType = inputs[itemSlotIndex].item.itemType;
        }

        // Min runs over every filled slot, the rune item included, and compares by the enum order
        // of Rarity.
        Item.Rarity lowestRarity = inputs.FindAll(input => input.item != null).Min(input => input.item.rarity);

        Item.Rarity upgradedRarity = Item.Rarity.POOR;
        // Each rarity maps to the next one up, and LEGENDARY stays LEGENDARY. For example, a
        // lowest rarity of COMMON produces an UNCOMMON result.
        switch (lowestRarity)
        {
            case Item.Rarity.POOR:
                upgradedRarity = Item.Rarity.COMMON;
                break;
            case Item.Rarity.COMMON:
                upgradedRarity = Item.Rarity.UNCOMMON;
                break;
            case Item.Rarity.UNCOMMON:
                upgradedRarity = Item.Rarity.RARE;
                break;
            case Item.Rarity.RARE:
                upgradedRarity = Item.Rarity.EPIC;
                break;
            case Item.Rarity.EPIC:
                upgradedRarity = Item.Rarity.LEGENDARY;
                break;
            case Item.Rarity.LEGENDARY:
                upgradedRarity = Item.Rarity.LEGENDARY;
                break;
        }

        List<Item> results = new List<Item>();
        results.Add(GameManager.instance.itemManager.GenerateItemForLevel(averageLevel, upgradedRarity, requestedItemType, true));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 5)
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

        // Counts slots holding any listed equipment type. Together with the five-slot and rune
        // checks, at least four of the slots must be equipment.
        int equipmentCount = 0;
        foreach (ForgeInput input in inputs)
        {
            if (requiredItemTypes.FindIndex(it => input.item != null && it == input.item.itemType) != -1)
            {
                equipmentCount++;
            }
        }

        if (equipmentCount < 4)
        {
            return false;
        }

        return true;
    }
}
