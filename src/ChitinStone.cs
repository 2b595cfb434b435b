/*
 * Turns four specific items, one of them the rune forge item, into one item fetched by a fixed id.
 * IsValid must pass first, because GetResults does not look at the inputs.
 */
using I2.Loc;
using System.Collections.Generic;


public class ChitinStone : BaseMagicForgeRecipe
{
    public ChitinStone()
    {
        id = 9;
        recipeName = LocalizationManager.GetTranslation("Recipe/ChitinStone");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/ChitinStoneDesc");
        requiredItemIds = new List<int> { 30017, 30018, 30019, RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(30020));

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
