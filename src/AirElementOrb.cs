/*
 * Turns five specific items, one of them the rune forge item, into a single item fetched by a
 * fixed id. IsValid decides whether the forge may run, and GetResults only builds the output list
 * without rechecking the inputs.
 */
using I2.Loc;
using System.Collections.Generic;


public class AirElementOrb : BaseMagicForgeRecipe
{
    public AirElementOrb()
    {
        id = 11;
        recipeName = LocalizationManager.GetTranslation("Recipe/AirElementOrb");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/AirElementOrbDesc");
        requiredItemIds = new List<int> { 30021, 30022, 30023, 30024, BaseMagicForgeRecipe.RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(30025));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Five filled slots and five distinct required ids mean each slot must hold exactly one of
        // those ids, with no extra item.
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
