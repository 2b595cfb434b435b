/*
 * Serializable game item that holds base stats, stat bonuses, flags, rarity, tier and up to five
 * gem sockets. Items come in two kinds. A generated item answers name, sellability, value, type
 * and stackability from its own fields. A database item (isGenerated false) looks these up on the
 * template that itemManager returns for its id. The description methods build rich-text strings
 * from localized I2 keys, and GetGearScore folds stats, socket count, socketed gems and rarity
 * into one integer through per-rarity multipliers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

[System.Serializable]
public class Item
{
    /// <summary>
    /// Only the enum identifier is used by this class's own methods: translation keys are built as
    /// "Dynamic/" plus the identifier, for example "Dynamic/EPIC".
    /// </summary>
    [System.Serializable]
    public enum Rarity { [Description("Poor")] POOR, [Description("Common")] COMMON, [Description("Uncommon")] UNCOMMON, [Description("Rare")] RARE, [Description("Epic")] EPIC, [Description("Legendary")] LEGENDARY, [Description("Relic")] RELIC }
    /// <summary>
    /// Six-digit hex RGB per rarity without a leading '#'. Callers prefix "#" and append "ff" as
    /// alpha. Every Rarity value has an entry, so lookups by a defined rarity find a key.
    /// </summary>
    public Dictionary<Rarity, string> rarityColors = new Dictionary<Rarity, string>
    {
        { Rarity.POOR, "9d9d9d"},
        { Rarity.COMMON, "ffffff"},
        { Rarity.UNCOMMON, "1eff00"},
        { Rarity.RARE, "0070dd"},
        { Rarity.EPIC, "a335ee"},
        { Rarity.LEGENDARY, "ff8000"},
        { Rarity.RELIC, "FF0000"}
    };
    public enum ItemType
    {
        WEAPON, HAT, ARMOR, BOOTS, RING, NECKLACE, CONSUMABLE, SHIELD, KEY, PROPS, MAP, CLOAK, BELT, GLOVES, RUNE_FOR_FORGE, RUNE_FOR_UPGRADE, RUNE_FOR_CHANCE, FORGE_INGREDIENT, BRACERS,
        EQUIPMENT_SOCKET_GEM, FORGE_RECIPE, NOTE
    }

    public enum SpecialAbility { NONE, ADD_HP, ADD_MANA, ADD_STRENGTH, ADD_INTELLIGENCE, RESURRECT, ADD_DOUBLE_XP, ADD_HASTE, ADD_1_ABILITY_POINT, RESET_ABILITY_POINTS, RESET_DAILY_DUNGEON_TIMER, LUCKY_CHEST, CRITICAL_HIT_CHANCE, CRITICAL_HIT_DAMAGE, ADDITIONAL_EXPERIENCE, MAP, FORGE_RECIPE, NOTE }

    public enum SlotGemType { None, CriticalHitChance, CriticalHitDamage, LifeLeech }

    public int id; // This determines which item is in the database
    public int level;
    /// <summary>
    /// When false, name, sellability, sell value, type and stackability are taken from the database
    /// template with this id, not from this instance's fields.
    /// </summary>
    public bool isGenerated;
    public ItemType itemType;
    public string name;
    public string description;
    public int damageMin;
    public int damageMax;
    public int defense;
    public int sellValue;
    public string image;
    public float speed;

    public Rarity rarity;

    /// <summary>
    /// Stat bonuses. GetStatsDescription and GetTooltipDescription list only those above zero, and
    /// GetGearScore weights six of them.
    /// </summary>
    public int addPower;          
    public int addDexterity;
    public int addDefense;
    public int addSpirit;
    public int addVitality;
    public int addLuck;
    public int addHp;
    public int addMana;
    public SpecialAbility specialAbility;
    /// <summary>
    /// Number formatted into the localized gem text by GetGemstoneDescription.
    /// </summary>
    public float specialAbilityValue;    
    public string specialAbilityStringValue = string.Empty;

    public bool isBuyable = true;
    public bool isSellable = true;
    /// <summary>
    /// The trash dropzone reads this flag directly only for generated items; for database items it
    /// reads the template's flag.
    /// </summary>
    public bool isTrashable = true;
    public bool isStackable = false;

    /// <summary>
    /// Values above 1 add a suffix to the display name: tier 3 shows "+2".
    /// </summary>
    public int tier = 1;
    /// <summary>
    /// Socket capacity. Sockets 1 to this count are the usable ones for GetEmptySocketAmount, and
    /// each level of capacity adds a fixed gear-score bonus.
    /// </summary>
    public int numberOfSockets;
    
    /// <summary>
    /// 0 means the socket is empty; any other value is the database id of the socketed gem.
    /// </summary>
    public int socket1ItemId;
    public int socket2ItemId;
    public int socket3ItemId;
    public int socket4ItemId;
    public int socket5ItemId;


    /// <summary>
    /// Default item: level 1, tier 1, sell value 100, default atlas image, speed 2.2, and buyable,
    /// sellable and trashable.
    /// </summary>
    public Item()
    {
        level = 1;
        name = string.Empty;
        description = string.Empty;
        sellValue = 100;
        image = "item_atlas_new_0";
        speed = 2.2f;        
        specialAbilityStringValue = string.Empty;
        isBuyable = true;
        isSellable = true;
        isTrashable = true;
        tier = 1;
    }

    /// <summary>
    /// Applies the same defaults as the parameterless constructor, then overwrites id, type, image
    /// and name with the arguments.
    /// </summary>
    public Item(int id, ItemType itemType, string image, string name)
    {
        level = 1;
        this.name = string.Empty;
        description = string.Empty;
        sellValue = 100;
        this.image = "item_atlas_new_0";
        speed = 2.2f;
        specialAbilityStringValue = string.Empty;
        isBuyable = true;
        isSellable = true;
        isTrashable = true;
        tier = 1;
        this.id = id;
        this.itemType = itemType;
        this.image = image;
        this.name = name;
    }

    /// <summary>
    /// Same defaults again; the sellValue argument replaces the default of 100, and the damage
    /// range is set.
    /// </summary>
    public Item(int id, ItemType itemType, string image, string name, int damageMin, int damageMax, int sellValue)
    {
        level = 1;
        this.name = string.Empty;
        description = string.Empty;
        this.sellValue = 100;
        this.image = "item_atlas_new_0";
        speed = 2.2f;
        specialAbilityStringValue = string.Empty;
        isBuyable = true;
        isSellable = true;
        isTrashable = true;
        tier = 1;
        this.id = id;
        this.itemType = itemType;
        this.image = image;
        this.name = name;
        this.damageMin = damageMin;
        this.damageMax = damageMax;
        this.sellValue = sellValue;
    }

    /// <summary>
    /// Returns plain text with no rich-text tags. For database items the name is translated from
    /// "Item/" plus the template's name. Any tier above 1 adds a suffix: tier 2 gives "Name +1".
    /// </summary>
    public string GetColoredName()
    {
        string coloredName = name;

        if (!isGenerated)
        {
            coloredName = I2.Loc.LocalizationManager.GetTranslation("Item/" + GameManager.instance.itemManager.GetItemById(id).name);
        }

        if (tier > 1)
        {
            coloredName = coloredName + " +" + (tier - 1);
        }

        return coloredName;
    }

    /// <summary>
    /// RARE, for example, yields "&lt;color=#0070ddff&gt;" + translation of "Dynamic/RARE" +
    /// "&lt;/color&gt;".
    /// </summary>
    public string GetColoredRarity()
    {
        string color = rarityColors[rarity];
        string rarityString = System.Enum.GetName(typeof(Item.Rarity), rarity);
        return "<color=#" + color + "ff>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/" + rarityString) + "</color>";
    }

    public Color GetColor()
    {
        string color = rarityColors[rarity];
        Color parsedColor;
        parsedColor = new Color();
        // Builds "#RRGGBBff" from the table so that the parsed colour is fully opaque.
        ColorUtility.TryParseHtmlString("#" + color + "ff", out parsedColor);
        return parsedColor;
    }

    
    /// <summary>
    /// Section order is damage for weapons, gem effect for gems, base defense for armour-like
    /// types, bold coloured rarity, value line, gear score for equipment, then level. showAt picks
    /// the variant: "inventory" asks IsSellable, so a database item follows its template. Any other
    /// value checks this instance's own flags, and "npcInventory" also drops the gear score.
    /// </summary>
    public string GetMainDescription(string showAt = "inventory")
    {
        string itemDescription = string.Empty;

        if (itemType == Item.ItemType.WEAPON)
        {
            itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Damage") + ": " + damageMin + " - " + damageMax + "\n";
        }      
        
        if(itemType == ItemType.EQUIPMENT_SOCKET_GEM)
        {
            itemDescription = itemDescription + GetGemstoneDescription(this) + "\n";
        }

        if (itemType == Item.ItemType.HAT || itemType == Item.ItemType.ARMOR || itemType == Item.ItemType.BOOTS || itemType == Item.ItemType.SHIELD
            || itemType == Item.ItemType.GLOVES || itemType == Item.ItemType.BELT || itemType == Item.ItemType.CLOAK || itemType == Item.ItemType.BRACERS)
        {
            itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Base defense") + ": " + defense + "\n";
        }

        // A blank line separates the stat lines above from the rarity line.
        itemDescription = itemDescription + "\n" + "<b>" + GetColoredRarity() + "</b>";

        if (showAt == "inventory")
        {
            if (IsSellable())
            {
                itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value") + ": " + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x gold"), GetSellValue());
            }
            else
            {
                itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value: not sellable");
            }
        }
        else
        {
            // An item that is either sellable or buyable shows its value here; only items that are
            // neither show "not sellable".
            if ((isSellable || isBuyable))
            {
                itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value") + ": " + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x gold"), GetSellValue());
            }
            else
            {
                itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value: not sellable");
            }
        }

        if ( showAt != "npcInventory")
        {
            // Gems, consumables, runes and other non-equipment types get no gear score line.
            if (itemType == Item.ItemType.WEAPON || itemType == Item.ItemType.ARMOR || itemType == Item.ItemType.BELT || itemType == Item.ItemType.BOOTS || itemType == Item.ItemType.BRACERS ||
                itemType == Item.ItemType.CLOAK || itemType == Item.ItemType.GLOVES || itemType == Item.ItemType.HAT || itemType == Item.ItemType.NECKLACE ||
                itemType == Item.ItemType.RING || itemType == Item.ItemType.SHIELD)
            {
                itemDescription = itemDescription + "\n\n<color=#67E6FF>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Gear Score:") + " " + GetGearScore() + "</color>";
            }
        }

        itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Level") + ":" + level + "\n";       

        return itemDescription;
    }

    /// <summary>
    /// Worked example: a COMMON weapon with damage 5 to 8, addPower 2 and no sockets gives 10 +
    /// 3.06 + 16.65 + 33.68 = 63.39, times 1.40 = 88.746, returned as 88.
    /// </summary>
    public int GetGearScore()
    {
        float gearScore = 10f; // base equipment gear score

        gearScore = gearScore + (addDefense * 1.39f);
        gearScore = gearScore + (addDexterity * 1.23f);
        gearScore = gearScore + (addLuck * 1.21f);
        gearScore = gearScore + (addPower * 1.53f);
        gearScore = gearScore + (addSpirit * 1.2f);
        gearScore = gearScore + (addVitality * 1.4f);

        gearScore = gearScore + (damageMin * 3.33f);
        gearScore = gearScore + (damageMax * 4.21f);
        gearScore = gearScore + (defense * 2.35f);

        // The capacity bonuses add up, whether or not the sockets are filled: 3 sockets add 81 +
        // 284 + 554 = 919.
        if(numberOfSockets >= 1)
        {
            gearScore = gearScore + 81;
        }
        if (numberOfSockets >= 2)
        {
            gearScore = gearScore + 284;
        }
        if (numberOfSockets >= 3)
        {
            gearScore = gearScore + 554;
        }
        if (numberOfSockets >= 4)
        {
            gearScore = gearScore + 1278;
        }
        if (numberOfSockets >= 5)
        {
            gearScore = gearScore + 4436;
        }

        // Each filled socket adds 120 times the gem's own rarity multiplier, for example 120 ×
        // 2.54 = 304.8 for a RARE gem. These checks look only at the id, not at numberOfSockets.
        float gearScoreIncreaseBySocket = 120;

        if (socket1ItemId != 0)
        {
            gearScore = gearScore + (gearScoreIncreaseBySocket * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket1ItemId).rarity));
        }
        if (socket2ItemId != 0)
        {
            gearScore = gearScore + (gearScoreIncreaseBySocket * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket2ItemId).rarity));
        }
        if (socket3ItemId != 0)
        {
            gearScore = gearScore + (gearScoreIncreaseBySocket * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket3ItemId).rarity));
        }
        if (socket4ItemId != 0)
        {
            gearScore = gearScore + (gearScoreIncreaseBySocket * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket4ItemId).rarity));
        }
        if (socket5ItemId != 0)
        {
            gearScore = gearScore + (gearScoreIncreaseBySocket * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket5ItemId).rarity));
        }

        // The item's rarity multiplier is applied after everything is summed, so socket and gem
        // bonuses are scaled by it as well.
        gearScore = gearScore * GetGearScoreMultiplierForRarity(rarity);

        // The cast truncates toward zero, dropping the fraction.
        return (int)gearScore;
    }

    /// <summary>
    /// Maps each rarity to a fixed factor, rising from 1.15 for POOR to 5.91 for RELIC. Any value
    /// outside the seven listed keeps the factor 1.
    /// </summary>
    private float GetGearScoreMultiplierForRarity(Rarity rarity)
    {
        float multiplier = 1;

        if (rarity == Rarity.RELIC)
        {
            multiplier = 5.91f;
        }
        else if (rarity == Rarity.LEGENDARY)
        {
            multiplier = 4.63f;
        }
        else if(rarity == Rarity.EPIC)
        {
            multiplier = 3.25f;
        }
        else if(rarity == Rarity.RARE)
        {
            multiplier = 2.54f;
        }
        else if(rarity == Rarity.UNCOMMON)
        {
            multiplier = 1.94f;
        }
        else if(rarity == Rarity.COMMON)
        {
            multiplier = 1.40f;
        }
        else if(rarity == Rarity.POOR)
        {
            multiplier = 1.15f;
        }

        return multiplier;
    }

    /// <summary>
    /// Chooses a coloured line by the given item's special ability, with the ability value
    /// formatted into the translated template. Every other ability gives "n/a". GetMainDescription
    /// passes the item itself when the item is a gem.
    /// </summary>
    public string GetGemstoneDescription(Item _socketItem)
    {
        if (_socketItem.specialAbility == Item.SpecialAbility.CRITICAL_HIT_CHANCE)
        {
            return "<color=#D463EEff>+" + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x critical hit chance"), _socketItem.specialAbilityValue) + "</color>";
        }
        else  if (_socketItem.specialAbility == Item.SpecialAbility.CRITICAL_HIT_DAMAGE)
        {
            return "<color=#48FF40FF>+" + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x critical hit damage"), _socketItem.specialAbilityValue) + "</color>";
        }
        else if (_socketItem.specialAbility == Item.SpecialAbility.ADDITIONAL_EXPERIENCE)
        {
            return "<color=#FAFF00FF>+" + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x additional experience"), _socketItem.specialAbilityValue) + "</color>";
        }

        return "n/a";

    }

    /// <summary>
    /// Socket numbers outside 1 to 5, and empty sockets, give the grey empty-socket text. The
    /// number is not checked against numberOfSockets.
    /// </summary>
    public string GetSocketDescription(int _socket)
    {        
        int socketItemId = GetSocketItemId(_socket);
        if(socketItemId == 0)
        {
            return "<color=#CBCBCBff>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Empty gemstone socket") + "</color>";
        }
        Item socketItem = GameManager.instance.itemManager.GetItemById(socketItemId);

        return GetGemstoneDescription(socketItem);        
    }

    /// <summary>
    /// Counts sockets within capacity that hold no gem: with 3 sockets and only socket 2 filled,
    /// the result is 2.
    /// </summary>
    public int GetEmptySocketAmount()
    {
        int amount = 0;

        if(numberOfSockets >= 1 && socket1ItemId == 0)
        {
            amount++;
        }
        if (numberOfSockets >= 2 && socket2ItemId == 0)
        {
            amount++;
        }
        if (numberOfSockets >= 3 && socket3ItemId == 0)
        {
            amount++;
        }
        if (numberOfSockets >= 4 && socket4ItemId == 0)
        {
            amount++;
        }
        if (numberOfSockets >= 5 && socket5ItemId == 0)
        {
            amount++;
        }

        return amount;

    }

    /// <summary>
    /// Any number other than 1 to 5 returns 0, which callers treat as an empty socket.
    /// </summary>
    private int GetSocketItemId(int _socket)
    {        
        if(_socket == 1)
        {
            return socket1ItemId;
        } else if(_socket == 2)
        {
            return socket2ItemId;
        } else if(_socket == 3)
        {
            return socket3ItemId;
        }
        else if (_socket == 4)
        {
            return socket4ItemId;
        }
        else if (_socket == 5)
        {
            return socket5ItemId;
        }

        return 0;
    }

    /// <summary>
    /// Consumables return an empty string. For other items each positive bonus gives one line
    /// ending in a newline, in the order Power, Dexterity, Spirit, Vitality, Defense, Luck; addHp
    /// and addMana are not listed.
    /// </summary>
    public string GetStatsDescription()
    {
        string itemDescription = string.Empty;

        if (itemType != ItemType.CONSUMABLE)
        {
            if (addPower > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Power") + ": +" + addPower + "\n";
            }
            if (addDexterity > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Dexterity") + ": +" + addDexterity + "\n";
            }
            if (addSpirit > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Spirit") + ": +" + addSpirit + "\n";
            }
            if (addVitality > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Vitality") + ": +" + addVitality + "\n";
            }
            if (addDefense > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Defense") + ": +" + addDefense + "\n";
            }
            if (addLuck > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Luck") + ": +" + addLuck + "\n";
            }
        }

        return itemDescription;
    }

    public string GetAdditionalDescription()
    {
        return "additional";
    }

    /// <summary>
    /// Unlike GetMainDescription, base defense appears only for hats, armour and boots. It also
    /// lists stat bonuses and the free-text description, and shows the rarity as its raw enum name
    /// with no colour or translation.
    /// </summary>
    public string GetTooltipDescription()
    {
        string itemDescription = string.Empty;

        if (itemType == Item.ItemType.WEAPON)
        {
            itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Damage") + ": " + damageMin + " - " + damageMax + "\n";
        }
        if (itemType == Item.ItemType.HAT || itemType == Item.ItemType.ARMOR || itemType == Item.ItemType.BOOTS)
        {
            itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Base defense") + ": " + defense + "\n";

        }

        if (itemType != ItemType.CONSUMABLE)
        {
            // For every non-consumable, a blank line comes before the stat lines, even when no
            // bonus is above zero.
            itemDescription = itemDescription + "\n";

            if (addPower > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Power") + ": +" + addPower + "\n";
            }
            if (addDexterity > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Dexterity") + ": +" + addDexterity + "\n";
            }
            if (addSpirit > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Spirit") + ": +" + addSpirit + "\n";
            }
            if (addVitality > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Vitality") + ": +" + addVitality + "\n";
            }
            if (addDefense > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Defense") + ": +" + addDefense + "\n";
            }
            if (addLuck > 0)
            {
                itemDescription = itemDescription + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Luck") + ": +" + addLuck + "\n";
            }
        }

        string rarityString = System.Enum.GetName(typeof(Item.Rarity), rarity);

        itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Rarity") + ": " + rarityString;

        if (IsSellable())
        {
            itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value") + ": " + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x gold"), GetSellValue());
        }
        else
        {
            itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value: not sellable");
        }

        itemDescription = itemDescription + "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Level") + ":" + level + "\n";

        // The free-text description is added only when it is not empty, after the level line.
        if (description != string.Empty)
        {
            itemDescription = itemDescription + "\n" + description;
        }

        return itemDescription;
    }

    /// <summary>
    /// Generated items answer from their own flag. Database items answer from the template with
    /// this id, so the instance flag is ignored for them.
    /// </summary>
    public bool IsSellable()
    {
        if(isGenerated)
        {
            return isSellable;
        } else
        {
            return GameManager.instance.itemManager.GetItemById(id).isSellable;
        }

    }

    /// <summary>
    /// Same split as IsSellable: a database item's price comes from its template, not from this
    /// instance's sellValue.
    /// </summary>
    public int GetSellValue()
    {
        if (isGenerated)
        {
            return sellValue;
        }
        else
        {
            return GameManager.instance.itemManager.GetItemById(id).sellValue;
        }
    }

    /// <summary>
    /// Generated items report their own type; database items report their template's type.
    /// </summary>
    public ItemType GetItemType()
    {
        if (isGenerated)
        {
            return itemType;
        }
        else
        {
            return GameManager.instance.itemManager.GetItemById(id).itemType;
        }
    }

    /// <summary>
    /// Generated items use their own flag; database items use their template's flag.
    /// </summary>
    public bool IsStackable()
    {
        if (isGenerated)
        {
            return isStackable;
        }
        else
        {
            return GameManager.instance.itemManager.GetItemById(id).isStackable;
        }
    }
}
