/*
 * Turns five specific items, one of them the rune forge item, into one item fetched by a fixed id.
 * GetResults ignores the inputs, so IsValid must pass first.
 */
using I2.Loc;
using System.Collections.Generic;


public class LargeDoubleXP : BaseMagicForgeRecipe
{
    public LargeDoubleXP()
    {
        id = 6;
        recipeName = LocalizationManager.GetTranslation("Recipe/LargeDoubleXP");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/LargeDoubleXPDesc");
        requiredItemIds = new List<int> { 30003, 30006, 30007, 30010, RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(7006));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Five filled slots against five distinct required ids leave no room for any other item.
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

        return true;
    }
}
