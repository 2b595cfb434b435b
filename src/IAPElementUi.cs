/*
 * Binds one shop offer to its row widgets and runs its purchase. Init keeps the offer and wires
 * the button, and UpdateState refreshes the price, the count and whether the button can be
 * pressed. Buy passes gem packs to IAPManager by id. Every other offer is checked, granted, paid
 * for, counted and saved, in that order.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/*
 * One row of the gem shop. Gem packs are bought with money through IAPManager; every other offer
 * is paid with gems here: more inventory or storage space, or the offer's items into the inventory.
 */
public class IAPElementUi : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI buyCountText;
    public Button buyButton;

    IAPElement element;

    public void Init(IAPElement _element)
    {
        element = _element;
        nameText.text = element.name;
        // Clearing the listeners first keeps one Buy per click even if Init runs again on the same
        // row.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(Buy);
        UpdateState();
    }

    public void UpdateState()
    {
        if (element.type == IAPElement.TYPE.GEM)
            priceText.text = element.localizedPriceString;
        else
            priceText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), element.price);

        // A buyableCount of 0 means no limit: no count text, and the button always stays on. With
        // a limit of 3 and 3 bought, it shows "3/3" and is disabled.
        buyCountText.text = element.buyableCount > 0 ? element.buyCount + "/" + element.buyableCount : string.Empty;
        buyButton.interactable = element.buyableCount == 0 || element.buyCount < element.buyableCount;
    }

    public void Buy()
    {
        GameManager gameManager = GameManager.instance;
        if (element.type == IAPElement.TYPE.GEM)
        {
            // Ids other than 1 to 5 do nothing.
            switch (element.id)
            {
                case 1: IAPManager.instance.Buy1(); break;
                case 2: IAPManager.instance.Buy2(); break;
                case 3: IAPManager.instance.Buy3(); break;
                case 4: IAPManager.instance.Buy4(); break;
                case 5: IAPManager.instance.Buy5(); break;
            }
            // Gem packs return here, so this method neither raises their buyCount nor saves for
            // them.
            return;
        }

        if (gameManager.GetCurrentGemAmount() < element.price)
        {
            gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough gem."));
            return;
        }

        if (element.type == IAPElement.TYPE.INVENTORY_SPACE)
        {
            gameManager.inventoryManager.inventory.numberOfSlots += element.givesInventorySpaceAmount;
            gameManager.inventoryManager.BuildInventorySlots();
        }
        else if (element.type == IAPElement.TYPE.STORAGE_SPACE)
        {
            StorageChestManager.instance.storage.numberOfSlots += element.givesInventorySpaceAmount;
            StorageChestManager.instance.BuildSlots();
        }
        else
        {
            // The space check runs before any gems are removed, so a refusal costs nothing. It
            // counts one slot for each listed item.
            if (gameManager.inventoryManager.GetEmptySpaceCount() < element.items.Count)
            {
                gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
                return;
            }
            foreach (Item item in element.items)
            {
                // Each item is rebuilt from its id, so the offer's own Item objects never go into
                // the inventory.
                gameManager.inventoryManager.AddItem(gameManager.itemManager.GetItemById(item.id));
            }
        }

        // Gems are taken only after the grant has succeeded, and the new count is saved right
        // away.
        gameManager.RemoveGems(element.price);
        element.buyCount++;
        UpdateState();
        SaveManager.Save(gameManager);
    }
}
