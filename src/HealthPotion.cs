/*
 * Turns three specific items, one of them the rune forge item, into one item fetched by a fixed
 * id. GetResults ignores the inputs, so IsValid must pass first.
 */
using I2.Loc;
using System.Collections.Generic;


public class HealthPotion : BaseMagicForgeRecipe
{
    public HealthPotion()
    {
        id = 2;
        recipeName = LocalizationManager.GetTranslation("Recipe/HealthPotion");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/HealthPotionDesc");
        requiredItemIds = new List<int> { 30003, 30006, RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(7004));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Three filled slots against three distinct required ids mean each slot holds exactly one
        // of them.
        if (GetFilledInputsCount(inputs) != 3)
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
