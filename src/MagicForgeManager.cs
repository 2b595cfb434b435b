/*
 * Runs the magic forge screen. Items placed or auto-filled from the inventory go into a row of
 * input slots, and StartForge picks the first recipe in the list that accepts them. The result is
 * shown either in a single-item result panel or in a salvage panel listing several items, and the
 * inputs are consumed only once that panel finishes fading in. It also tracks which recipes were
 * found and picked up, and drives a recipes panel that lists found recipes. While the forge is
 * open, the shared inventory view is moved into the forge panel, and it is moved back on close.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MagicForgeManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; any later copy destroys its own object instead.
    /// </summary>
    public static MagicForgeManager instance;

    public GameObject forgePanel;
    public GameObject forgeResultPanelGo;

    public Transform inventoryContainerTransform;

    public GameObject useButtonGo;
    public GameObject salvageResultPanelGo;
    public TextMeshProUGUI salvageResultText;
    public TextMeshProUGUI salvageResultPanelButtonText;
    public GameObject fillButtonGo;

    public GameObject recipesPanelGo;
    public GameObject recipesPanelRecipeButtonPrefabGo;
    public Transform recipesPanelButtonParentTransform;
    public TextMeshProUGUI recipesPanelNameText;
    public TextMeshProUGUI recipesPanelDescriptionText;

    /// <summary>
    /// Set by OpenForgePanel and cleared by CloseForgePanel. The recipes panel shows the fill
    /// button only while it is true.
    /// </summary>
    [HideInInspector]
    public bool isMagicForgeOpen = false;

    public ForgeResult forgeResult;

    /// <summary>
    /// Holds the latest salvage results between StartForge and TakeSalvageResultButton.
    /// </summary>
    private List<Item> salvageResultItems = new List<Item>();

    public List<ForgeInput> forgeInputs = new List<ForgeInput>();

    /// <summary>
    /// Order matters: GetValidRecipe returns the first recipe whose IsValid accepts the inputs, so
    /// an earlier recipe wins when several match.
    /// </summary>
    private List<BaseMagicForgeRecipe> recipes = new List<BaseMagicForgeRecipe>();
    /// <summary>
    /// Both lists hold recipe ids with no duplicates, kept that way by RecipeFound and
    /// RecipePickedUp.
    /// </summary>
    public List<int> foundRecipes = new List<int>();
    public List<int> pickedUpRecipes = new List<int>();
    /// <summary>
    /// Set by RecipesPanelSelectRecipe and read by Fill. It is null until a recipe is chosen, and
    /// the fill button stays hidden until then.
    /// </summary>
    private BaseMagicForgeRecipe selectedRecipe = null;

    void Awake()
    {
        // If there is an instance, and it's not me, delete myself.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;


        //add recipes
        recipes.Add(new FourToOne());// 0
        recipes.Add(new HealthPotion());// 1
        recipes.Add(new TierUpgrade());// 2
        recipes.Add(new SmallHealthPotion());// 3
        recipes.Add(new StatUpgrade());// 4

        recipes.Add(new LargeDoubleXP());// 5
        recipes.Add(new LargeHastePotion());// 6
        recipes.Add(new RelicCreator());// 7
        recipes.Add(new ChitinStone());// 8
        recipes.Add(new KurewanRune());// 9

        recipes.Add(new AirElementOrb());// 10
        recipes.Add(new WaveOfRenewal());// 11
        recipes.Add(new Salvage());// 12
        recipes.Add(new GemstoneInsert());// 13
        recipes.Add(new GemstoneUpgrade());// 14

        recipes.Add(new SocketCreator());// 15
        recipes.Add(new GemstoneRemove());// 16


        // Panels start hidden; the matching open methods show them.
        forgePanel.SetActive(false);
        recipesPanelGo.SetActive(false);
        salvageResultPanelGo.SetActive(false);
    }
    public void RecipeFound(int _recipeId)
    {
        if (!foundRecipes.Contains(_recipeId))
        {
            foundRecipes.Add(_recipeId);
        }
    }
    public void RecipePickedUp(int _recipeId)
    {
        if (!pickedUpRecipes.Contains(_recipeId))
        {
            pickedUpRecipes.Add(_recipeId);
        }
    }
    /// <summary>
    /// Matches on each recipe's own id field, not its list position, and returns null for an
    /// unknown id.
    /// </summary>
    public BaseMagicForgeRecipe GetRecipeById(int _id)
    {
        return recipes.Find(r => r.id == _id);
    }
    public void OpenRecipesPanel()
    {
        GuiManager.instance.HideItemInfo();
        selectedRecipe = null;
        fillButtonGo.SetActive(false);
        GameManager.instance.audioManager.UiCommonClick();
        recipesPanelNameText.text = LocalizationManager.GetTranslation("Dynamic/Select a recipe.");
        recipesPanelDescriptionText.text = string.Empty;
        recipesPanelGo.SetActive(true);
        recipesPanelGo.GetComponent<CanvasGroup>().alpha = 1;
        recipesPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // Old buttons are destroyed before new ones are made. Destroy takes effect at the end of
        // the frame, so both sets are children until then.
        foreach (Transform childTransform in recipesPanelButtonParentTransform)
        {
            Destroy(childTransform.gameObject);
        }
        // One button per found recipe, in the order the recipes were found.
        foreach (int id in foundRecipes)
        {
            GameObject recipesPanelRecipeButtonGo = Instantiate(recipesPanelRecipeButtonPrefabGo, recipesPanelButtonParentTransform);
            RecipesPanelButtonUi recipesPanelButtonUi = recipesPanelRecipeButtonGo.GetComponent<RecipesPanelButtonUi>();
            recipesPanelButtonUi.Init(GetRecipeById(id));
        }
    }
    public void RecipesPanelSelectRecipe(BaseMagicForgeRecipe _selectedRecipe)
    {
        recipesPanelNameText.text = _selectedRecipe.recipeName;
        recipesPanelDescriptionText.text = _selectedRecipe.recipeDescription;
        selectedRecipe = _selectedRecipe;
        // The fill button shows only when the forge is open and the recipe is fillable; it is
        // hidden in every other case.
        if (isMagicForgeOpen)
        {
            if (selectedRecipe.isFillable)
            {
                fillButtonGo.SetActive(true);
            }
            else
            {
                fillButtonGo.SetActive(false);
            }
        }
        else
        {
            fillButtonGo.SetActive(false);
        }
    }
    public void CloseRecipesPanel()
    {
        GameManager.instance.audioManager.UiCommonClick();
        recipesPanelGo.SetActive(false);
    }
    /// <summary>
    /// _inputId must be a valid index into forgeInputs.
    /// </summary>
    public Item GetItemInInput(int _inputId)
    {
        return forgeInputs[_inputId].item;
    }
    /// <summary>
    /// Puts the item into the first empty input and removes one unit from the given inventory slot.
    /// If every input is full, nothing happens and the inventory is unchanged.
    /// </summary>
    public void AddItem(Item _itemToAdd, int _inventorySlotId)
    {
        foreach (ForgeInput input in forgeInputs)
        {
            if (input.item == null)
            {
                input.SetItem(_itemToAdd);
                GameManager.instance.inventoryManager.RemoveItemAtSlot(_inventorySlotId, 1);
                GameManager.instance.inventoryManager.UpdateInventory();
                break;
            }
        }
    }
    public BaseMagicForgeRecipe GetValidRecipe()
    {
        foreach (BaseMagicForgeRecipe recipe in recipes)
        {
            if (recipe.IsValid(forgeInputs))
            {
                return recipe;
            }
        }
        return null;
    }
    public void StartForge()
    {
        // Checked before any recipe lookup, so a full inventory shows this message even for inputs
        // no recipe accepts.
        if (GameManager.instance.inventoryManager.GetEmptySpaceCount() <= 0)
        {
            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            return;
        }
        BaseMagicForgeRecipe forgeRecipe = GetValidRecipe();
        if (forgeRecipe != null)
        {
            Analytics.CustomEvent("ForgeUsed", new Dictionary<string, object>
              {
                { "recipeName", forgeRecipe.recipeName },

            });
            GameManager.instance.audioManager.ForgeStart();
            useButtonGo.SetActive(false);
            // Input images slide to their move-to positions over 0.5 s, matching the 0.5 s delay
            // the result panels wait before fading in.
            foreach (ForgeInput itemInput in forgeInputs)
            {
                itemInput.image.gameObject.GetComponent<RectTransform>().DOAnchorPos(itemInput.moveToPosition.localPosition, 0.5f).SetEase(Ease.InQuad);
            }
            if (forgeRecipe.isSalvageRecipe)
            {
                Analytics.CustomEvent("ForgeSalvage");
                GameManager.instance.audioManager.ForgeStart();
                salvageResultItems = forgeRecipe.GetResults(forgeInputs);
                salvageResultText.text = string.Empty;
                foreach (Item item in salvageResultItems)
                {
                    // Each line shows a count of 1 and the item name, so two results A and B
                    // produce one line for A and one for B.
                    salvageResultText.text += "1 " + item.name + "\n";
                }
                if (salvageResultItems.Count == 0)
                {
                    salvageResultText.text = LocalizationManager.GetTranslation("Dynamic/No items.");
                    salvageResultPanelButtonText.text = LocalizationManager.GetTranslation("Dynamic/Close");
                }
                else
                {
                    salvageResultPanelButtonText.text = LocalizationManager.GetTranslation("Dynamic/Take item");
                }

                OpenSalvageResultPanel();
            }
            else
            {
                // Only the first result is used for non-salvage recipes, so GetResults must return
                // at least one item here.
                forgeResult.SetItem(forgeRecipe.GetResults(forgeInputs)[0]);
                OpenForgeResultPanel();
            }

        }
        else
        {
            Analytics.CustomEvent("ForgeUsedNotValid");
            GameManager.instance.audioManager.UiCommonClick();
            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/The forge is not accepting these items."));
        }
    }
    /// <summary>
    /// The panel fades in over 0.3 s after a 0.5 s delay. The inputs are consumed in the completion
    /// callback, so they are used up only once the fade ends.
    /// </summary>
    private void OpenForgeResultPanel()
    {
        forgeResultPanelGo.GetComponent<CanvasGroup>().alpha = 0;
        forgeResultPanelGo.SetActive(true);
        forgeResultPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        forgeResultPanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.5f).OnComplete(() =>
        {
            ForgeSuccess();
        });
    }
    /// <summary>
    /// Undoes the StartForge animation by restoring input images to full alpha and origin, then
    /// shows the use button again.
    /// </summary>
    public void CloseForgeResultPanel()
    {
        GameManager.instance.audioManager.UiCommonClick();
        useButtonGo.SetActive(true);
        foreach (ForgeInput itemInput in forgeInputs)
        {
            itemInput.image.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
            itemInput.image.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        forgeResultPanelGo.SetActive(false);
    }
    private void ForgeSuccess()
    {
        // Calls Used on every input slot.
        forgeInputs.ForEach(item => item.Used());
    }

    public void OpenForgePanel()
    {
        forgePanel.SetActive(true);
        forgePanel.GetComponent<CanvasGroup>().alpha = 0;
        forgePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        forgePanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
        GameManager.instance.inventoryManager.UpdateInventory();
        // Reparents the shared inventory view into the forge panel; CloseForgePanel moves it back
        // after its fade.
        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.forgePanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        isMagicForgeOpen = true;
    }
    public void ResetInput()
    {
        GameManager.instance.audioManager.UiCommonClick();
        forgeInputs.ForEach(item => item.Reset());
    }
    public void CloseForgePanel()
    {
        GuiManager.instance.HideItemInfo();
        GameManager.instance.audioManager.UiCommonClick();
        isMagicForgeOpen = false;
        // Inputs are reset at once, before the fade-out begins.
        ResetInput();
        forgePanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
        {
            // The panel is moved off-screen to x -1280 and deactivated only after the 0.3 s fade
            // completes.
            forgePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280, 0);
            GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.inventoryPanelInventoryContainer);
            GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            GameManager.instance.inventoryManager.ClearDraggableItem();
            forgePanel.SetActive(false);
        });
    }
    public void Fill()
    {
        GameManager.instance.audioManager.UiCommonClick();
        forgeInputs.ForEach(item => item.Reset());
        // Counts the required entries the inventory holds enough of. A repeated id is checked once
        // per occurrence against its total need. For example, required ids [5, 5, 7] with two of
        // item 5 and none of item 7 give 2, which is less than 3, so the warning appears.
        int itemsInInventory = 0;
        foreach (int itemId in selectedRecipe.requiredItemIds)
        {
            if (GameManager.instance.inventoryManager.inventory.GetItemCount(itemId) >= selectedRecipe.requiredItemIds.FindAll(id => id == itemId).Count)
            {
                itemsInInventory++;
            }
        }
        // Places each required item from the first slot holding it and skips ids not in the
        // inventory, so a partial set can still be placed. Each AddItem removes one unit before
        // the next slot lookup.
        foreach (int itemId in selectedRecipe.requiredItemIds)
        {
            int itemSlotId = GameManager.instance.inventoryManager.inventory.GetItemSlotId(itemId);
            if (itemSlotId == -1)
                continue;

            AddItem(GameManager.instance.itemManager.GetItemById(itemId), itemSlotId);
        }
        AudioManager.instance.UiItemPositionChange();
        CloseRecipesPanel();
        if (itemsInInventory < selectedRecipe.requiredItemIds.Count)
        {
            GameManager.instance.ShowOverlayInfoWithBg("You don't have all the required ingredients.");
        }
    }
    /// <summary>
    /// Adds each stored salvage result to the inventory, then restores the forge view the same way
    /// CloseForgeResultPanel does.
    /// </summary>
    public void TakeSalvageResultButton()
    {
        foreach (Item item in salvageResultItems)
        {
            GameManager.instance.inventoryManager.AddItem(item, true, 1, -1, true);
        }
        useButtonGo.SetActive(true);
        foreach (ForgeInput itemInput in forgeInputs)
        {
            itemInput.image.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
            itemInput.image.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        salvageResultPanelGo.SetActive(false);
        GameManager.instance.inventoryManager.UpdateInventory();
    }
    /// <summary>
    /// Uses the same delayed fade as the forge result panel. The inputs are consumed when the fade
    /// completes, but the results reach the inventory only when the take button is pressed.
    /// </summary>
    private void OpenSalvageResultPanel()
    {
        salvageResultPanelGo.GetComponent<CanvasGroup>().alpha = 0;
        salvageResultPanelGo.SetActive(true);
        salvageResultPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        salvageResultPanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.5f).OnComplete(() =>
        {
            ForgeSuccess();
        });
    }
}
