/*
 * A storage chest page tab. Clicking it, or hovering it while an inventory item is being dragged,
 * asks GuiManager to show its page. Whether it can be used depends on the chest's slot count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoragePageButton : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int pageNr = 1;
    public Button button;
    public GameObject lockedGo;
    public GameObject textGo;

    public void Click()
    {
        AudioManager.instance.UiItemPositionChange();
        GuiManager.instance.SwitchStorageChestPage(pageNr);
    }

    public void OnDrop(PointerEventData eventData)
    {
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering only switches pages during a drag and on an unlocked tab, so an item can be
        // carried to another page.
        if (GuiManager.instance.inventoryDragElement.item != null && button.interactable)
        {
            GuiManager.instance.SwitchStorageChestPage(pageNr);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
            
    }

    // Start is called before the first frame update
    void Start()
    {
        // Clears any dragged item at startup and locks every page except 1 before the slot-based
        // check runs.
        GuiManager.instance.inventoryDragElement.item = null;
        lockedGo.SetActive(false);
        textGo.SetActive(false);       
        if (pageNr == 1)
        {
            button.interactable = true;

        }   
        else
        {
            button.interactable = false;
        }

        UpdateButtonState();
    }

    public void UpdateButtonState()
    {
        if (pageNr == 1) button.interactable = true;
        // Pages unlock at 26, 51 and 76 slots, so 28 slots open pages 1 and 2 only; page numbers
        // above 4 stay locked.
        if (pageNr == 2) if (StorageChestManager.instance.GetNumberOfSlots() < 26) button.interactable = false; else button.interactable = true;
        if (pageNr == 3) if (StorageChestManager.instance.GetNumberOfSlots() < 51) button.interactable = false; else button.interactable = true;
        if (pageNr == 4) if (StorageChestManager.instance.GetNumberOfSlots() < 76) button.interactable = false; else button.interactable = true;
    }
}
