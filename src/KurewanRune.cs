/*
 * Turns four specific items, one of them the rune forge item, into one item fetched by a fixed id.
 * GetResults ignores the inputs, so IsValid must pass first.
 */
using I2.Loc;
using System.Collections.Generic;


public class KurewanRune : BaseMagicForgeRecipe
{
    public KurewanRune()
    {
        id = 10;
        recipeName = LocalizationManager.GetTranslation("Recipe/KurewanRune");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/KurewanRuneDesc");
        requiredItemIds = new List<int> { 30026, 30027, 30028, RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(30029));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Four filled slots against four distinct required ids leave no room for any other item.
        if (GetFilledInputsCount(inputs) != 4)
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
