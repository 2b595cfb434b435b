/*
 * A forge recipe scroll lying in a level. Clicking it (off the UI, within 5 units) puts the
 * recipe's scroll item in the backpack and remembers the recipe as picked up, so the scroll is not
 * placed again when the level loads. If the backpack is full the scroll stays.
 */
using UnityEngine;

public class MagicForgeRecipeOnFloor : MonoBehaviour
{
    public int recipeId;
    private GameManager gameManager;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        float distanceToPlayer = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);
        if (distanceToPlayer > 5f)
        {
            return;
        }

        if (gameManager.inventoryManager.AddItem(gameManager.itemManager.GetRecipeItem(recipeId), true, 1))
        {
            MagicForgeManager.instance.RecipePickedUp(recipeId);
            gameManager.audioManager.DropPickup();
            Destroy(gameObject);
        }
    }
}
