/*
 * What the character sheet knows of one equipment slot: its id, the name of its object in each
 * hero's sheet and the item type it takes.
 */
public class SlotData
{
    public CharacterSheetManager.SlotId slotId;
    public string gameObjectName;
    public Item.ItemType itemType;

    public SlotData(CharacterSheetManager.SlotId slotId, string gameObjectName, Item.ItemType itemType)
    {
        this.slotId = slotId;
        this.gameObjectName = gameObjectName;
        this.itemType = itemType;
    }
}
