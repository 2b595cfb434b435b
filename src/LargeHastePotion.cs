/*
 * Turns five specific items, one of them the rune forge item, into one item fetched by a fixed id.
 * IsValid checks only that every required id is present among enough filled slots.
 */
using I2.Loc;
using System;
using System.Collections.Generic;


public class LargeHastePotion : BaseMagicForgeRecipe
{
    public LargeHastePotion()
    {
        id = 7;
        recipeName = LocalizationManager.GetTranslation("Recipe/LargeHastePotion");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/LargeHastePotionDesc");
        requiredItemIds = new List<int> { 30004, 30005, 30006, 30007, RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(7008));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // This sets only a minimum of five filled slots, not an exact count. For example, six
        // filled slots holding all five ids plus any extra item still pass.
        if (GetFilledInputsCount(inputs) < requiredItemIds.Count)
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

        return true;
    }
}
