/*
 * One page tab of the backpack (25 slots a page). A page is open only when the backpack has slots
 * on it, the tab of the page shown is marked as selected, and hovering a tab while dragging an item
 * turns to its page, as the storage chest's page buttons do.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryPageButton : MonoBehaviour, IPointerEnterHandler
{
    private const int SLOTS_PER_PAGE = 25;

    public int pageNr = 1;
    public Button button;
    public GameObject selectedGo;

    public void Click()
    {
        AudioManager.instance.UiItemPositionChange();
        GuiManager.instance.SwitchInventoryPage(pageNr);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GuiManager.instance.inventoryDragElement.item != null && button.interactable)
        {
            GuiManager.instance.SwitchInventoryPage(pageNr);
        }
    }

    public void UpdateButtonState()
    {
        button.interactable = GameManager.instance.inventoryManager.GetNumberOfSlots() > (pageNr - 1) * SLOTS_PER_PAGE;
    }

    public void UpdateSelectedState(int page)
    {
        selectedGo.SetActive(page == pageNr);
    }
}
