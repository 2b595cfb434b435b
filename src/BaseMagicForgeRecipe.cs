/*
 * Holds the state and helpers shared by forge recipes. Each subclass sets its id, localized texts
 * and requirement lists in its constructor. It then implements IsValid to check the list of forge
 * slots and GetResults to produce the output items. Both helpers walk the same ForgeInput list and
 * treat a slot whose item is null as empty.
 */
using System.Collections.Generic;

public abstract class BaseMagicForgeRecipe
{
    public int id;
    public bool isSalvageRecipe;
    public string recipeName = "n/a";
    public string recipeDescription = "n/a";
    public bool isFillable = true;
    /// <summary>
    /// Both requirement lists are left null here, and only some subclasses assign them.
    /// </summary>
    public List<Item.ItemType> requiredItemTypes;
    public List<int> requiredItemIds;

    public const int RUNE_FORGE_ID = 30001;
    public const int RUNE_UPGRADE_ID = 30002;

    protected BaseMagicForgeRecipe()
    {

    }

    protected int GetFilledInputsCount(List<ForgeInput> inputs)
    {
        int count = 0;
        foreach (ForgeInput input in inputs)
        {
            if (input.item != null)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts filled slots whose type is one of the eleven equipment types listed below. Items of
    /// any other type are not counted.
    /// </summary>
    protected int GetEquipmentCount(List<ForgeInput> inputs)
    {
        return inputs.FindAll(i => i.item != null &&
        (i.item.itemType == Item.ItemType.ARMOR ||
        i.item.itemType == Item.ItemType.BELT ||
        i.item.itemType == Item.ItemType.BOOTS ||
        i.item.itemType == Item.ItemType.CLOAK ||
        i.item.itemType == Item.ItemType.GLOVES ||
        i.item.itemType == Item.ItemType.HAT ||
        i.item.itemType == Item.ItemType.NECKLACE ||
        i.item.itemType == Item.ItemType.RING ||
        i.item.itemType == Item.ItemType.SHIELD ||
        i.item.itemType == Item.ItemType.WEAPON ||
        i.item.itemType == Item.ItemType.BRACERS)
        ).Count;
    }

    public abstract List<Item> GetResults(List<ForgeInput> inputs);
    public abstract bool IsValid(List<ForgeInput> inputs);
}
