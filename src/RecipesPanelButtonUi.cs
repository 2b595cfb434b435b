/*
 * A recipe list button: Init stores the recipe and shows its name, and Select passes that recipe
 * to the forge manager, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RecipesPanelButtonUi : MonoBehaviour
{
    public BaseMagicForgeRecipe recipe;
    public TextMeshProUGUI nameText;

    public void Init(BaseMagicForgeRecipe _recipe)
    {
        recipe = _recipe;
        nameText.text = recipe.recipeName;
    }

    public void Select()
    {
        MagicForgeManager.instance.RecipesPanelSelectRecipe(recipe);
    }
}
