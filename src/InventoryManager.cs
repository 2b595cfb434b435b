using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using I2.Loc;
using UnityEngine.UI;

public class InventoryDragElement : MonoBehaviour
{
    public Item item;
    public int slotId = 0;
    public CharacterSheetManager.SlotId characterSheetSlotId;
    public CharacterSheetManager.PlayerPosition playerPosition;
    public bool isDraggedToWorld;
    public bool droppedToValidPlace;
    public string draggedFrom = "inventory";

    private void Start()
    {
        item = null;
    }
}


public class InventoryDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private InventoryDragElement inventoryDragElement;
    private InventoryManager inventoryManager;
    private NpcInventoryManager npcInventoryManager;
    private CharacterSheetManager characterSheetManager;

    public int slotId = 0;
    
    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        npcInventoryManager = gameManager.npcInventoryManager;
        characterSheetManager = gameManager.characterSheetManager;
        inventoryDragElement = inventoryManager.inventoryDragElement;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == String.Empty)
        {
            return;
        }
        
        if (gameManager.isNpcPanelOpen)
        {
            if (inventoryDragElement.draggedFrom == "npcPanelInventory")
            {
                GameManager.instance.inventoryManager.SwitchItemsAtSlots(inventoryDragElement.slotId, slotId);
                AudioManager.instance.UiItemPositionChange();
            }
            else
            {
                GameManager.instance.inventoryManager.BuyFromNpc(inventoryDragElement.item, inventoryDragElement.slotId, slotId);
            }
        }
        else if(inventoryDragElement.draggedFrom == "inventory")
        {
            GameManager.instance.inventoryManager.SwitchItemsAtSlots(inventoryDragElement.slotId, slotId);
            AudioManager.instance.UiItemPositionChange();
        }
        else if (inventoryDragElement.draggedFrom == "storageChest")
        {
            bool addSuccess = GameManager.instance.inventoryManager.AddItem(inventoryDragElement.item, false, StorageChestManager.instance.storage.GetItemCount(inventoryDragElement.item.id), slotId);
            if (addSuccess)
            {
                StorageChestManager.instance.RemoveItemAtSlot(inventoryDragElement.slotId);
                AudioManager.instance.UiItemPositionChange();
            }
        }
        else if(inventoryDragElement.draggedFrom == "characterSheet")
        {
            bool addedItemSuccessfully = GameManager.instance.inventoryManager.AddItem(inventoryDragElement.item, false, 1, slotId);
            if (addedItemSuccessfully)
            {
                CharacterSheetManager.PlayerPosition tempPlayerPosition = inventoryDragElement.playerPosition;
                
                characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, tempPlayerPosition);
                
                inventoryDragElement.droppedToValidPlace = true;
                characterSheetManager.UpdateStatsText();
                AudioManager.instance.UiItemPositionChange();
            }
        }
    }

    

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}

public class InventoryDropzoneNpc : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private GameObject inventoryDragElementObject;
    private InventoryDragElement inventoryDragElement;
    private InventoryManager inventoryManager;
    private NpcInventoryManager npcInventoryManager;

    public int slotId = 0;
    
    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    private void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        npcInventoryManager = gameManager.npcInventoryManager;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == String.Empty)
        {
            return;
        }

        if (inventoryDragElement.draggedFrom == "npcPanelInventory")
        {
            GameManager.instance.npcInventoryManager.SellItemToNpc(inventoryDragElement.item, inventoryDragElement.slotId);
            npcInventoryManager.UpdateInventory();
            inventoryManager.UpdateInventory();
        } 
        else
        {
            npcInventoryManager.UpdateInventory();
            gameManager.audioManager.UiItemPositionChange();
        }
    }

    

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
