/*
 * Handles items dropped onto a trash area during inventory drag-and-drop. OnDrop reads the shared
 * InventoryDragElement to learn what is dragged and where it came from. It refuses untrashable
 * items, or asks for a second drop on them, then removes the item through the inventory or
 * character-sheet manager, plays a sound and marks the drop valid. Pointer enter and exit tint the
 * drag element so the player can see the trash target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class InventoryTrashDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    GameObject inventoryDragElementObject;
    InventoryDragElement inventoryDragElement;
    InventoryManager inventoryManager;
    CharacterSheetManager characterSheetManager;
    AudioSource audioSource;

    Item lastItemDropped;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
        audioSource = transform.GetComponent<AudioSource>();
    }

    /// <summary>
    /// The managers are read from GameManager in Start, after every Awake has run, not in Awake
    /// where the GameManager reference is first found.
    /// </summary>
    void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        characterSheetManager = gameManager.characterSheetManager;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Nothing is dragged, or the dragged slot holds an empty item, so there is nothing to
        // delete.
        if(inventoryDragElement.item == null || inventoryDragElement.item.name == string.Empty) { return; }
        if (!inventoryDragElement.item.isGenerated)
        {
            if (!GameManager.instance.itemManager.GetItemById(inventoryDragElement.item.id).isTrashable)
            {
                // Database items marked untrashable need two drops in a row. The first drop shows
                // a warning and remembers the item; a second drop with the same id falls through
                // and deletes it. Generated items flagged untrashable are refused every time, with
                // no second chance.
                if (lastItemDropped == null || lastItemDropped.id != inventoryDragElement.item.id)
                {
                    GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/This item could be important"));
                    lastItemDropped = inventoryDragElement.item;
                    return;
                }                
            }
        }
        else
        {
            if (!inventoryDragElement.item.isTrashable)
            {
                GameManager.instance.ShowOverlayInfoWithBg( "This item cannot be destroyed.");
                return;
            }
        }

        if (inventoryDragElement.draggedFrom == "inventory" || inventoryDragElement.draggedFrom == "npcPanelInventory")
        {
            inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId);
            // Clearing the remembered item makes the next untrashable drop warn again, instead of
            // deleting on its first drop.
            lastItemDropped = null;
        }
        else if (inventoryDragElement.draggedFrom == "characterSheet")
        {
            characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);
            lastItemDropped = null;

        }
        else if (inventoryDragElement.draggedFrom == "npcPanelNpc") // It's a trap, you can't delete npc inventory items
        {
            // Items shown from the NPC's own inventory are never deleted here. The drop is
            // reported invalid and the NPC view is refreshed, and no sound plays.
            inventoryDragElement.droppedToValidPlace = false;
            gameManager.npcInventoryManager.UpdateInventory();
            return;
        }
                
        audioSource.Play();
        inventoryDragElement.droppedToValidPlace = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        inventoryDragElementObject.GetComponent<Image>().color = new Color32(255, 0, 0, 255); 
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        inventoryDragElementObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }
}
