/*
 * Describes one store purchase: only id and buyCount are serialized, while all other fields are
 * filled in at runtime.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class IAPElement
{
    public enum TYPE
    {
        GEM,
        INVENTORY_SPACE,
        STORAGE_SPACE,
        ITEM,
    }

    public int id;
    
    [NonSerialized]
    public string name;
    
    [NonSerialized]
    public string description;
    
    [NonSerialized]
    public TYPE type;
    
    [NonSerialized]
    public int price;
    
    [NonSerialized]
    public string localizedPriceString = "n/a";
    
    [NonSerialized]
    public int givesGemAmount;
    
    [NonSerialized]
    public int givesInventorySpaceAmount = 10;
    
    [NonSerialized]
    public int buyableCount;
    
    /// <summary>
    /// Serialized count of purchases, kept alongside id.
    /// </summary>
    public int buyCount;
    
    [NonSerialized]
    public List<Item> items = new List<Item>();
    
    [NonSerialized]
    public Item item;
}
