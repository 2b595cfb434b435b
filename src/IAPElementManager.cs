/*
 * Builds the shop catalogue once, at construction: inventory and storage space upgrades, item
 * bundles whose items are fetched from GameManager's item manager, and gem packs. Names are
 * translated here, so they stay in the language that is active at that moment.
 * IAPManager.AddIapElements creates one UI row per element in list order.
 * IAPManager.UpdateLocalizedTexts later finds the gem packs by id and writes store prices into
 * them. UpdateFromSave copies only each element's saved buyCount onto this catalogue, matching by
 * id.
 */
using System.Collections.Generic;
using I2.Loc;

public class IAPElementManager
{
    /// <summary>
    /// List order is the order in which the shop rows are built.
    /// </summary>
    public List<IAPElement> elements = new List<IAPElement>();

    /// <summary>
    /// GameManager.instance.itemManager must already exist, because the bundles fetch their items
    /// while this constructor runs.
    /// </summary>
    public IAPElementManager()
    {
        IAPElement elem;
        // Space upgrades carry a plain price and buyableCount 7, while item bundles use
        // buyableCount 0. Gem packs set neither field.
        elem = new IAPElement
        {
            id = 10,
            type = IAPElement.TYPE.INVENTORY_SPACE,
            name = LocalizationManager.GetTranslation("Dynamic/Adds +10 inventory space"),
            givesInventorySpaceAmount = 10,
            buyableCount = 7,
            price = 200,
        };
        elements.Add(elem);

        // The storage upgrade also keeps its amount of 10 in givesInventorySpaceAmount.
        elem = new IAPElement
        {
            id = 16,
            type = IAPElement.TYPE.STORAGE_SPACE,
            name = LocalizationManager.GetTranslation("Dynamic/Adds +10 storage chest space"),
            givesInventorySpaceAmount = 10,
            buyableCount = 7,
            price = 150,
        };
        elements.Add(elem);
       
        
        elem = new IAPElement
        {
            id = 11,
            type = IAPElement.TYPE.ITEM,
            name = LocalizationManager.GetTranslation("Dynamic/Tier upgrade rune"),
            buyableCount = 0,
            price = 10,
        };
        // Each Add puts one unit of the item into the bundle, so a repeated id sets the bundle's
        // quantity of that item.
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elements.Add(elem);

        elem = new IAPElement
        {
            id = 12,
            type = IAPElement.TYPE.ITEM,
            name =LocalizationManager.GetTranslation("Dynamic/Forge rune"),
            buyableCount = 0,
            price = 5,
        };
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elements.Add(elem);

        elem = new IAPElement
        {
            id = 13,
            type = IAPElement.TYPE.ITEM,
            name =LocalizationManager.GetTranslation("Dynamic/Magic forge pack 1"),
            buyableCount = 0,
            price = 120,
        };
        // Pack 1 holds 21 entries: 8 of item 30002, 10 of item 30001 and 3 of item 30010.
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30001));

        elem.items.Add(GameManager.instance.itemManager.GetItemById(30010));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30010));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30010));
        elements.Add(elem);

        elem = new IAPElement
        {
            id = 14,
            type = IAPElement.TYPE.ITEM,
            name =LocalizationManager.GetTranslation("Dynamic/Magic forge pack 2"),
            buyableCount = 0,
            price = 90,
        };
        // Pack 2 holds 13 entries: 5 of item 30007, 4 of item 30006 and 4 of item 30003.
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30006));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30006));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30006));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30006));
        
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        elem.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        elements.Add(elem);
        
        elem = new IAPElement
        {
            id = 15,
            type = IAPElement.TYPE.ITEM,
            name =LocalizationManager.GetTranslation("Dynamic/Rebirth elixir. Consume to reallocate your ability points."),
            buyableCount = 0,
            price = 650,
        };
        elem.items.Add(GameManager.instance.itemManager.GetItemById(50001));
        elements.Add(elem);
        
        elem = new IAPElement
        {
            id = 16,
            type = IAPElement.TYPE.ITEM,
            name =LocalizationManager.GetTranslation("Item/Elixir of Knowledge. Consume to receive +1 ability point."),
            buyableCount = 0,
            price = 300,
        };
        elem.items.Add(GameManager.instance.itemManager.GetItemById(50000));
        elements.Add(elem);
        
        elem = new IAPElement
        {
            id = 17,
            type = IAPElement.TYPE.ITEM,
            name =LocalizationManager.GetTranslation("Item/Large Double experience potion. Doubles the earned experience for 10 minutes."),
            buyableCount = 0,
            price = 30,
        };
        elem.items.Add(GameManager.instance.itemManager.GetItemById(7006));
        elements.Add(elem);
        
        
        // UpdateLocalizedTexts looks up gem pack ids 1 to 5 and pairs them with the keys gem1 to
        // gem5. Id 5 here therefore pairs with gem5, which grants 7000 gems in IAPManager, and
        // changing any of these ids would break that pairing.
        elem = new IAPElement
        {
            id = 5,
            type = IAPElement.TYPE.GEM,
            name = LocalizationManager.GetTranslation("Dynamic/Donation: a statue in the Hall Of Heroes + 7000 gems"),
            givesGemAmount = 7000,
        };
        elements.Add(elem);

        // The translated template receives the amount as its format argument, and givesGemAmount
        // repeats the same number.
        elem = new IAPElement
        {
            id = 1,
            type = IAPElement.TYPE.GEM,
            name =  string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 200),
            givesGemAmount = 200,
        };
        elements.Add(elem);

        elem = new IAPElement
        {
            id = 2,
            type = IAPElement.TYPE.GEM,
            name = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 600),
            givesGemAmount = 600,
        };
        elements.Add(elem);

        elem = new IAPElement
        {
            id = 3,
            type = IAPElement.TYPE.GEM,
            name =string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 1300),
            givesGemAmount = 1300,
        };
        elements.Add(elem);

        elem = new IAPElement
        {
            id = 4,
            type = IAPElement.TYPE.GEM,
            name = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 3000),
            givesGemAmount = 3000,
        };
        elements.Add(elem);
    }

    /// <summary>
    /// Only buyCount comes from the save; names, prices and contents always come from the
    /// constructor, so catalogue changes also reach old saves. A null list leaves every buyCount
    /// unchanged. Catalogue elements that are missing from the save keep their current buyCount,
    /// and saved elements whose ids are not in the catalogue are ignored.
    /// </summary>
    public void UpdateFromSave(List<IAPElement> elementsInSave)
    {
        if (elementsInSave == null)
        {
            return;
        }
        
        foreach (IAPElement element in elements)
        {
            // List.Find returns the first saved element with this id, or null if there is none.
            IAPElement elementInSave = elementsInSave.Find(e => e.id == element.id);
            if (elementInSave != null)
            {
                element.buyCount = elementInSave.buyCount;
            }
        }
    }

    public IAPElement GetById(int _id)
    {
        // Returns the first element with the given id, or null when none matches.
        return elements.Find(item => item.id == _id);
    }
}
