/*
 * The item database and the item generator. GetItemById builds a fresh copy of a database row on
 * every call (null for an id it does not know, such as the id 0 of generated items), so callers may
 * change the item they get. Forge recipe, map and note items are rows too; notes are built from
 * their number. GenerateItemForLevel makes random equipment of a level, rarity and type. The class
 * is saved with the game, so the database lives in static fields that are not serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ItemType = Item.ItemType;
using Rarity = Item.Rarity;
using Ability = Item.SpecialAbility;
using Random = UnityEngine.Random;

/// <summary>
/// The class has no instance fields: every table is static and readonly, and the database is built
/// once when the class is first used, so all instances share it.
/// </summary>
[Serializable]
public class ItemManager
{
    /// <summary>
    /// Recipe items take ids from the base plus the recipe id: recipe 1 is 40001 and the 17th is
    /// 40017.
    /// </summary>
    private const int RECIPE_ITEM_BASE_ID = 40000;
    /// <summary>
    /// Map items run from 21001 to 21012, one for each map row.
    /// </summary>
    private const int MAP_ITEM_BASE_ID = 21000;
    /// <summary>
    /// The base itself is excluded: note ids run from 70001 to 70999, and an item's note number is
    /// its id minus 70000.
    /// </summary>
    private const int NOTE_ITEM_BASE_ID = 70000;
    private const int NOTE_ITEM_MAX_ID = 70999;
    /// <summary>
    /// Image suffixes run from 1 to this value, both for generated items and in GetImages.
    /// </summary>
    private const int IMAGES_PER_EQUIPMENT_TYPE = 10;

    /// <summary>
    /// A template row: ToItem builds a new Item from it on each call, so changes to a returned item
    /// never reach the database.
    /// </summary>
    private class ItemRow
    {
        public int id;
        public ItemType itemType;
        public string name;
        public int sellValue;
        public Rarity rarity;
        public bool isStackable;
        /// <summary>
        /// These flags default to true, and only KeptRow clears them.
        /// </summary>
        public bool isSellable = true;
        public bool isTrashable = true;
        public Ability specialAbility = Ability.NONE;
        public float specialAbilityValue;
        public string specialAbilityStringValue = string.Empty;
        /// <summary>
        /// The level stays 1 unless GearRow sets it.
        /// </summary>
        public int level = 1;
        public int damageMin;
        public int damageMax;
        public int defense;
        public int addPower;
        public int addDexterity;
        public int addSpirit;
        public int addVitality;
        public int addLuck;

        public Item ToItem()
        {
            Item item = new Item();
            item.id = id;
            item.itemType = itemType;
            item.name = name;
            // The image name comes from the id, so 7004 gives "item_7004".
            item.image = "item_" + id;
            item.sellValue = sellValue;
            item.rarity = rarity;
            item.isStackable = isStackable;
            item.isSellable = isSellable;
            // isBuyable copies isSellable, so a kept item is neither sold nor bought.
            item.isBuyable = isSellable;
            item.isTrashable = isTrashable;
            item.specialAbility = specialAbility;
            item.specialAbilityValue = specialAbilityValue;
            item.specialAbilityStringValue = specialAbilityStringValue;
            item.level = level;
            item.damageMin = damageMin;
            item.damageMax = damageMax;
            item.defense = defense;
            item.addPower = addPower;
            item.addDexterity = addDexterity;
            item.addSpirit = addSpirit;
            item.addVitality = addVitality;
            item.addLuck = addLuck;
            return item;
        }
    }

    // Generated equipment: the names and image prefix of each type and how much base defense it gets.
    private class EquipmentKind
    {
        public ItemType itemType;
        public string imagePrefix;
        /// <summary>
        /// A factor of 0 gives no base defense, as for weapons, rings and necklaces.
        /// </summary>
        public float defenseFactor;
        public string[] names;

        public EquipmentKind(ItemType itemType, string imagePrefix, float defenseFactor, params string[] names)
        {
            this.itemType = itemType;
            this.imagePrefix = imagePrefix;
            this.defenseFactor = defenseFactor;
            this.names = names;
        }
    }

    /// <summary>
    /// When no type is given, one of these 11 kinds is chosen with equal chance, so a weapon comes
    /// 1 time in 11.
    /// </summary>
    private static readonly EquipmentKind[] equipmentKinds =
    {
        new EquipmentKind(ItemType.WEAPON, "weapon", 0f, "Sword", "Axe", "Mace", "Dagger", "Staff"),
        new EquipmentKind(ItemType.SHIELD, "shield", 1.2f, "Shield", "Buckler"),
        new EquipmentKind(ItemType.HAT, "hat", 0.8f, "Helmet", "Hood", "Cap"),
        new EquipmentKind(ItemType.ARMOR, "chest", 1.5f, "Chestplate", "Robe", "Tunic"),
        new EquipmentKind(ItemType.BOOTS, "boots", 0.7f, "Boots", "Greaves"),
        new EquipmentKind(ItemType.RING, "ring", 0f, "Ring", "Band"),
        new EquipmentKind(ItemType.NECKLACE, "necklace", 0f, "Amulet", "Pendant"),
        new EquipmentKind(ItemType.CLOAK, "cloak", 0.6f, "Cloak", "Cape"),
        new EquipmentKind(ItemType.BELT, "belt", 0.5f, "Belt", "Sash"),
        new EquipmentKind(ItemType.GLOVES, "gloves", 0.5f, "Gloves", "Gauntlets"),
        new EquipmentKind(ItemType.BRACERS, "bracers", 0.5f, "Bracers", "Vambraces"),
    };

    // Indexed by (int)Rarity: POOR, COMMON, UNCOMMON, RARE, EPIC, LEGENDARY, RELIC.
    private static readonly float[] statMultipliers = { 0.8f, 1f, 1.2f, 1.45f, 1.75f, 2.1f, 2.6f };
    /// <summary>
    /// Indexed like statMultipliers. This one scales the sell value of generated items.
    /// </summary>
    private static readonly float[] valueMultipliers = { 0.5f, 1f, 2f, 4f, 7f, 12f, 20f };
    /// <summary>
    /// The highest number of sockets a generated item of each rarity may get. POOR and COMMON items
    /// get none.
    /// </summary>
    private static readonly int[] maxSockets = { 0, 0, 1, 1, 2, 2, 3 };

    /// <summary>
    /// This static initializer runs once, before the first use. ToDictionary throws on a repeated
    /// key, so each id in the lists must be unique.
    /// </summary>
    private static readonly Dictionary<int, ItemRow> database = BuildDatabase();

    /// <summary>
    /// Only the listed fields are set. All others keep the ItemRow defaults: sellable, trashable,
    /// level 1 and no stats.
    /// </summary>
    private static ItemRow Row(int id, ItemType itemType, string name, int sellValue, Rarity rarity, bool isStackable, Ability specialAbility = Ability.NONE, float specialAbilityValue = 0f)
    {
        ItemRow row = new ItemRow();
        row.id = id;
        row.itemType = itemType;
        row.name = name;
        row.sellValue = sellValue;
        row.rarity = rarity;
        row.isStackable = isStackable;
        row.specialAbility = specialAbility;
        row.specialAbilityValue = specialAbilityValue;
        return row;
    }

    // An item the game needs kept: it cannot be sold and the trash asks before destroying it.
    private static ItemRow KeptRow(int id, ItemType itemType, string name, Rarity rarity, Ability specialAbility = Ability.NONE, float specialAbilityValue = 0f)
    {
        // Kept items have sell value 0 and do not stack.
        ItemRow row = Row(id, itemType, name, 0, rarity, false, specialAbility, specialAbilityValue);
        row.isSellable = false;
        row.isTrashable = false;
        return row;
    }

    private static ItemRow GearRow(int id, ItemType itemType, string name, int level, Rarity rarity, int sellValue, int damageMin, int damageMax, int defense, int addPower = 0, int addDexterity = 0, int addSpirit = 0, int addVitality = 0, int addLuck = 0)
    {
        // Gear never stacks.
        ItemRow row = Row(id, itemType, name, sellValue, rarity, false);
        row.level = level;
        row.damageMin = damageMin;
        row.damageMax = damageMax;
        row.defense = defense;
        row.addPower = addPower;
        row.addDexterity = addDexterity;
        row.addSpirit = addSpirit;
        row.addVitality = addVitality;
        row.addLuck = addLuck;
        return row;
    }

    private static Dictionary<int, ItemRow> BuildDatabase()
    {
        List<ItemRow> rows = new List<ItemRow>
        {
            // Consumables; the value of ADD_HP and ADD_MANA is a share of the maximum, of the buffs a time in seconds.
            Row(7000, ItemType.CONSUMABLE, "Small Health Potion", 15, Rarity.COMMON, true, Ability.ADD_HP, 0.25f),
            Row(7001, ItemType.CONSUMABLE, "Small Mana Potion", 15, Rarity.COMMON, true, Ability.ADD_MANA, 0.25f),
            Row(7002, ItemType.CONSUMABLE, "Resurrection Potion", 100, Rarity.RARE, true, Ability.RESURRECT),
            Row(7004, ItemType.CONSUMABLE, "Health Potion", 40, Rarity.UNCOMMON, true, Ability.ADD_HP, 0.5f),
            Row(7005, ItemType.CONSUMABLE, "Mana Potion", 40, Rarity.UNCOMMON, true, Ability.ADD_MANA, 0.5f),
            Row(7006, ItemType.CONSUMABLE, "Large Double Experience Potion", 250, Rarity.RARE, true, Ability.ADD_DOUBLE_XP, 600f),
            Row(7008, ItemType.CONSUMABLE, "Large Haste Potion", 250, Rarity.RARE, true, Ability.ADD_HASTE, 600f),
            Row(50000, ItemType.CONSUMABLE, "Elixir of Knowledge", 500, Rarity.LEGENDARY, true, Ability.ADD_1_ABILITY_POINT),
            Row(50001, ItemType.CONSUMABLE, "Rebirth Elixir", 300, Rarity.EPIC, true, Ability.RESET_ABILITY_POINTS),
            Row(50002, ItemType.CONSUMABLE, "Wave of Renewal", 200, Rarity.EPIC, true, Ability.RESET_DAILY_DUNGEON_TIMER),

            // Lucky chests; the sell value is the price and caps the value of the item inside.
            Row(50004, ItemType.PROPS, "Lucky Chest", 250, Rarity.UNCOMMON, true, Ability.LUCKY_CHEST),
            Row(50005, ItemType.PROPS, "Adventurer Chest", 800, Rarity.RARE, true, Ability.LUCKY_CHEST),
            Row(50006, ItemType.PROPS, "Weather Chest", 400, Rarity.UNCOMMON, true, Ability.LUCKY_CHEST),
            Row(50007, ItemType.PROPS, "Great Weather Chest", 1000, Rarity.RARE, true, Ability.LUCKY_CHEST),
            Row(50008, ItemType.PROPS, "Glowing Chest", 300, Rarity.RARE, true, Ability.LUCKY_CHEST),

            // Starter gear: 8000, 8003 and 8004 for the left hero, 8001, 8005 and 8006 for the right, 8002 for both.
            GearRow(8000, ItemType.WEAPON, "Rusty Sword", 1, Rarity.COMMON, 10, 2, 5, 0),
            GearRow(8001, ItemType.WEAPON, "Wooden Staff", 1, Rarity.COMMON, 10, 2, 4, 0),
            GearRow(8002, ItemType.BOOTS, "Leather Boots", 1, Rarity.COMMON, 8, 0, 0, 1),
            GearRow(8003, ItemType.ARMOR, "Padded Armor", 1, Rarity.COMMON, 10, 0, 0, 3),
            GearRow(8004, ItemType.HAT, "Leather Cap", 1, Rarity.COMMON, 8, 0, 0, 1),
            GearRow(8005, ItemType.ARMOR, "Apprentice Robe", 1, Rarity.COMMON, 10, 0, 0, 2, addSpirit: 1),
            GearRow(8006, ItemType.HAT, "Apprentice Hood", 1, Rarity.COMMON, 8, 0, 0, 1),

            // Side quest rewards.
            GearRow(20000, ItemType.NECKLACE, "Torturer's Pendant", 2, Rarity.UNCOMMON, 40, 0, 0, 0, addPower: 2, addLuck: 1),
            GearRow(20001, ItemType.WEAPON, "Highrock Blade", 2, Rarity.UNCOMMON, 40, 4, 8, 0, addPower: 2),
            GearRow(20002, ItemType.RING, "Alchemist Ring", 2, Rarity.UNCOMMON, 40, 0, 0, 0, addSpirit: 2, addVitality: 1),
            GearRow(20003, ItemType.SHIELD, "Ogre Hide Shield", 4, Rarity.RARE, 90, 0, 0, 8, addVitality: 3),

            // Keys and quest items.
            KeptRow(9002, ItemType.KEY, "Nether Chamber Key", Rarity.RARE),
            KeptRow(10000, ItemType.PROPS, "Torture Manual", Rarity.UNCOMMON),
            KeptRow(10001, ItemType.PROPS, "Old Book", Rarity.UNCOMMON),
            KeptRow(50003, ItemType.PROPS, "Storage Chest Expansion", Rarity.EPIC),

            // Monster materials.
            Row(10002, ItemType.FORGE_INGREDIENT, "Spider Eye", 5, Rarity.COMMON, true),
            Row(10003, ItemType.FORGE_INGREDIENT, "Skeleton Skull", 5, Rarity.COMMON, true),
            Row(10004, ItemType.FORGE_INGREDIENT, "Mok Ore", 10, Rarity.UNCOMMON, true),
            Row(10005, ItemType.FORGE_INGREDIENT, "Golem Shard", 10, Rarity.UNCOMMON, true),
            Row(10006, ItemType.FORGE_INGREDIENT, "Garnet", 15, Rarity.UNCOMMON, true),
            Row(10007, ItemType.FORGE_INGREDIENT, "Diamond", 25, Rarity.RARE, true),
            Row(10008, ItemType.FORGE_INGREDIENT, "Rotten Flesh", 5, Rarity.COMMON, true),

            // Runes and forge ingredients. The forge rune's rarity takes part in the forge's lowest rarity, so it is LEGENDARY.
            Row(30001, ItemType.RUNE_FOR_FORGE, "Forge Rune", 30, Rarity.LEGENDARY, true),
            Row(30002, ItemType.RUNE_FOR_UPGRADE, "Tier Upgrade Rune", 50, Rarity.EPIC, true),
            Row(30003, ItemType.FORGE_INGREDIENT, "Red Moss", 8, Rarity.COMMON, true),
            Row(30004, ItemType.FORGE_INGREDIENT, "Ogre Tooth", 8, Rarity.COMMON, true),
            Row(30005, ItemType.FORGE_INGREDIENT, "Swift Feather", 10, Rarity.UNCOMMON, true),
            Row(30006, ItemType.FORGE_INGREDIENT, "Clear Water Flask", 8, Rarity.COMMON, true),
            Row(30007, ItemType.FORGE_INGREDIENT, "Sage Leaf", 10, Rarity.UNCOMMON, true),
            Row(30008, ItemType.RUNE_FOR_UPGRADE, "Rune of Power", 40, Rarity.RARE, true),
            Row(30009, ItemType.RUNE_FOR_UPGRADE, "Rune of Vitality", 40, Rarity.RARE, true),
            Row(30010, ItemType.FORGE_INGREDIENT, "Phoenix Ash", 60, Rarity.EPIC, true),
            Row(30011, ItemType.RUNE_FOR_UPGRADE, "Rune of Spirit", 40, Rarity.RARE, true),
            Row(30012, ItemType.FORGE_INGREDIENT, "Ghost Orchid", 15, Rarity.UNCOMMON, true),
            Row(30013, ItemType.FORGE_INGREDIENT, "Bloodroot", 15, Rarity.UNCOMMON, true),
            Row(30014, ItemType.FORGE_INGREDIENT, "Moonpetal", 15, Rarity.UNCOMMON, true),
            Row(30015, ItemType.FORGE_INGREDIENT, "Omni-Gem", 50, Rarity.RARE, true),
            Row(30016, ItemType.FORGE_INGREDIENT, "Incandescent Omni-Gem", 80, Rarity.EPIC, true),
            Row(30017, ItemType.FORGE_INGREDIENT, "Chitin Fragment", 12, Rarity.UNCOMMON, true),
            Row(30018, ItemType.FORGE_INGREDIENT, "Spider Silk", 8, Rarity.COMMON, true),
            Row(30019, ItemType.FORGE_INGREDIENT, "Beetle Shell", 12, Rarity.UNCOMMON, true),
            Row(30020, ItemType.FORGE_INGREDIENT, "Sinuous Omni-Gem", 80, Rarity.EPIC, true),
            Row(30021, ItemType.FORGE_INGREDIENT, "Wind Crystal", 12, Rarity.UNCOMMON, true),
            Row(30022, ItemType.FORGE_INGREDIENT, "Storm Dust", 8, Rarity.COMMON, true),
            Row(30023, ItemType.FORGE_INGREDIENT, "Sky Feather", 20, Rarity.RARE, true),
            Row(30024, ItemType.FORGE_INGREDIENT, "Breeze Essence", 12, Rarity.UNCOMMON, true),
            Row(30025, ItemType.FORGE_INGREDIENT, "Fidgety Omni-Gem", 80, Rarity.EPIC, true),
            Row(30026, ItemType.FORGE_INGREDIENT, "Kurewan Stone", 12, Rarity.UNCOMMON, true),
            Row(30027, ItemType.FORGE_INGREDIENT, "Glowing Moss", 8, Rarity.COMMON, true),
            Row(30028, ItemType.FORGE_INGREDIENT, "Star Shard", 20, Rarity.RARE, true),
            Row(30029, ItemType.FORGE_INGREDIENT, "Bright Omni-Gem", 80, Rarity.EPIC, true),
            Row(30030, ItemType.FORGE_INGREDIENT, "Dream Essence", 15, Rarity.UNCOMMON, true),
            Row(30031, ItemType.RUNE_FOR_CHANCE, "Salvage Powder", 20, Rarity.UNCOMMON, true),
            Row(30032, ItemType.RUNE_FOR_CHANCE, "Strong Salvage Powder", 40, Rarity.RARE, true),
            Row(30033, ItemType.FORGE_INGREDIENT, "Anointing Thread", 15, Rarity.UNCOMMON, true),
            Row(30034, ItemType.FORGE_INGREDIENT, "Cave Mushroom", 8, Rarity.COMMON, true),
        };

        // Socket gems: five rarities (UNCOMMON to RELIC) for each ability, 60000-60004, 60005-60009 and 60010-60014.
        Ability[] gemAbilities = { Ability.CRITICAL_HIT_CHANCE, Ability.CRITICAL_HIT_DAMAGE, Ability.ADDITIONAL_EXPERIENCE };
        // The names, values, qualities and sell values are parallel tables: index a picks the
        // ability and index r picks the quality step.
        string[] gemNames = { "Amethyst", "Emerald", "Topaz" };
        float[,] gemValues = { { 1f, 2f, 3f, 4f, 5f }, { 5f, 10f, 15f, 20f, 25f }, { 2f, 4f, 6f, 8f, 10f } };
        string[] gemQualities = { "Flawed", "Clear", "Flawless", "Radiant", "Perfect" };
        int[] gemSellValues = { 40, 80, 160, 320, 640 };
        for (int a = 0; a < gemAbilities.Length; a++)
        {
            for (int r = 0; r < gemQualities.Length; r++)
            {
                // Example: a=1 and r=1 give id 60006, "Clear Emerald", rarity UNCOMMON+1 = RARE,
                // value 10 and sell value 80. Adding r to UNCOMMON depends on the enum order shown
                // above, so r=4 gives RELIC.
                rows.Add(Row(60000 + a * 5 + r, ItemType.EQUIPMENT_SOCKET_GEM, gemQualities[r] + " " + gemNames[a], gemSellValues[r], Rarity.UNCOMMON + r, true, gemAbilities[a], gemValues[a, r]));
            }
        }
        // These ids lie outside the loop's range 60000 to 60014. Both gems are RELIC and share an
        // ability with a Perfect gem of the loop (60004 and 60014), so two rows match that ability
        // and rarity.
        rows.Add(Row(60035, ItemType.EQUIPMENT_SOCKET_GEM, "Prismatic Amethyst", 1000, Rarity.RELIC, true, Ability.CRITICAL_HIT_CHANCE, 8f));
        rows.Add(Row(60036, ItemType.EQUIPMENT_SOCKET_GEM, "Prismatic Topaz", 1000, Rarity.RELIC, true, Ability.ADDITIONAL_EXPERIENCE, 15f));

        // Forge recipe scrolls: the value is the id of the recipe (BaseMagicForgeRecipe.id) they teach.
        string[] recipeNames =
        {
            "Four to One", "Health Potion", "Small Health Potion", "Stat Upgrade", "Tier Upgrade", "Large Double Experience Potion",
            "Large Haste Potion", "Relic Creator", "Chitin Stone", "Kurewan Rune", "Air Element Orb", "Wave of Renewal",
            "Salvage", "Gemstone Insert", "Gemstone Upgrade", "Socket Creator", "Gemstone Remove"
        };
        // Index i teaches recipe i+1: "Four to One" is item 40001 with value 1, and "Gemstone
        // Remove" is 40017 with value 17.
        for (int i = 0; i < recipeNames.Length; i++)
        {
            rows.Add(KeptRow(RECIPE_ITEM_BASE_ID + i + 1, ItemType.FORGE_RECIPE, recipeNames[i] + " Recipe", Rarity.RARE, Ability.FORGE_RECIPE, i + 1));
        }

        // Map scrolls: the string value is the level (scene) whose map they show.
        string[,] maps =
        {
            { "level1", "The Blacksmith" }, { "level2", "Tombs of the Cruel Wolf" }, { "level3", "Tombs of the Cruel Wolf Level 2" },
            { "level4", "The Nether Chambers" }, { "level5", "The Voiceless Dungeon" }, { "level6", "The Enchanted Labyrinth" },
            { "level7", "The Buried Quarters" }, { "level8", "The Cold Pits" }, { "level9", "Forsaken Tunnels" },
            { "level10", "Haunt of the Furious Golem" }, { "level11", "The Cursed Labyrinth" }, { "level12Boss", "The Savage Point" }
        };
        for (int i = 0; i < maps.GetLength(0); i++)
        {
            // Row 0 gives item 21001, "Map of The Blacksmith". The scene name is set afterward
            // because Row takes no string value.
            ItemRow row = KeptRow(MAP_ITEM_BASE_ID + i + 1, ItemType.MAP, "Map of " + maps[i, 1], Rarity.UNCOMMON, Ability.MAP);
            row.specialAbilityStringValue = maps[i, 0];
            rows.Add(row);
        }

        return rows.ToDictionary(row => row.id);
    }

    public Item GetItemById(int id)
    {
        // Notes are built on demand and never stored. Example: 70005 gives "Note 5" with value 5.
        if (id > NOTE_ITEM_BASE_ID && id <= NOTE_ITEM_MAX_ID)
        {
            return KeptRow(id, ItemType.NOTE, "Note " + (id - NOTE_ITEM_BASE_ID), Rarity.COMMON, Ability.NOTE, id - NOTE_ITEM_BASE_ID).ToItem();
        }

        ItemRow row;
        // Any id not in the table, including 0, returns null.
        if (database.TryGetValue(id, out row))
        {
            return row.ToItem();
        }

        return null;
    }

    public List<Item> GetItemsByIds(List<int> ids)
    {
        // Unknown ids leave nulls in place, so the result always has the same length and order as
        // ids.
        return ids.Select(id => GetItemById(id)).ToList();
    }

    public Item GetNoteItem(int noteId)
    {
        // Note numbers outside 1 to 999 fall outside the note range and then miss the table, so
        // they return null.
        return GetItemById(NOTE_ITEM_BASE_ID + noteId);
    }

    public Item GetRecipeItem(int recipeId)
    {
        // Valid for recipe ids 1 to 17. Others return null.
        return GetItemById(RECIPE_ITEM_BASE_ID + recipeId);
    }

    public Item GetMapItem(string mapId)
    {
        // This scans every row on each call. "level3" gives item 21003, and an unknown scene gives
        // null.
        ItemRow row = database.Values.FirstOrDefault(r => r.itemType == ItemType.MAP && r.specialAbilityStringValue == mapId);
        return row == null ? null : row.ToItem();
    }

    public Item GetSpecialAbilityItemWithRarity(Item.SpecialAbility specialAbility, Item.Rarity rarity)
    {
        // Only socket gems are searched, and they start at UNCOMMON, so POOR or COMMON always
        // returns null.
        ItemRow row = database.Values.FirstOrDefault(r => r.itemType == ItemType.EQUIPMENT_SOCKET_GEM && r.specialAbility == specialAbility && r.rarity == rarity);
        return row == null ? null : row.ToItem();
    }

    /// <summary>
    /// Random equipment of the level. The rarity and the type are random where they are not given.
    /// Only when canHaveSockets is true may the item get sockets (up to 3, more for rarer items).
    /// </summary>
    public Item GenerateItemForLevel(int level, Item.Rarity? rarity = null, Item.ItemType? itemType = null, bool canHaveSockets = false)
    {
        Rarity itemRarity = rarity ?? GetRandomRarity();
        // First throws if the given type has no kind in the table, for example CONSUMABLE.
        EquipmentKind kind = itemType.HasValue
            ? equipmentKinds.First(k => k.itemType == itemType.Value)
            : equipmentKinds[Random.Range(0, equipmentKinds.Length)];
        // Levels of 0 or below are raised to 1 for the stats, while item.level keeps the value
        // passed in.
        int statLevel = Mathf.Max(1, level);
        float multiplier = statMultipliers[(int)itemRarity];

        Item item = new Item();
        // Id 0 is not in the database, so GetItemById cannot rebuild a generated item.
        item.id = 0;
        item.isGenerated = true;
        item.level = level;
        item.rarity = itemRarity;
        item.itemType = kind.itemType;
        item.name = kind.names[Random.Range(0, kind.names.Length)];
        // The image is picked on its own, apart from the name. The upper bound of the int Range is
        // excluded, hence the +1, which gives suffixes 1 to 10.
        item.image = kind.imagePrefix + "_" + Random.Range(1, IMAGES_PER_EQUIPMENT_TYPE + 1);

        if (kind.itemType == ItemType.WEAPON)
        {
            // Level 3 RARE (1.45): min = (int)(8 × 1.45 = 11.6) = 11, max = 11 + (int)(5 × 1.45 =
            // 7.25) = 18.
            item.damageMin = (int)((2 + statLevel * 2) * multiplier);
            item.damageMax = item.damageMin + (int)((2 + statLevel) * multiplier);
        }
        // Level 3 RARE armor: (int)(4 × 1.5 × 1.45 = 8.7) = 8. Kinds with factor 0 get 0.
        item.defense = (int)((1 + statLevel) * kind.defenseFactor * multiplier);

        // One bonus stat per rarity step above POOR; rings and necklaces get one more.
        int statCount = (int)itemRarity;
        if (kind.itemType == ItemType.RING || kind.itemType == ItemType.NECKLACE)
        {
            statCount++;
        }
        for (int i = 0; i < statCount; i++)
        {
            // The roll runs from 1 to statLevel+1. The result is truncated after scaling and then
            // raised to at least 1, so POOR (0.8) with a roll of 1 gives 0.8 → 0 → 1.
            int value = Mathf.Max(1, (int)(Random.Range(1, statLevel + 2) * multiplier));
            // Each of the six stats has a 1 in 6 chance. The same stat can come up more than once,
            // and its values add up.
            switch (Random.Range(0, 6))
            {
                case 0: item.addPower += value; break;
                case 1: item.addDexterity += value; break;
                case 2: item.addSpirit += value; break;
                case 3: item.addVitality += value; break;
                // This bonus goes into addDefense and is kept apart from the base defense above.
                case 4: item.addDefense += value; break;
                default: item.addLuck += value; break;
            }
        }

        if (canHaveSockets)
        {
            // RARE gives 0 or 1 socket, and RELIC gives 0 to 3.
            item.numberOfSockets = Random.Range(0, maxSockets[(int)itemRarity] + 1);
        }

        // Level 3 RARE: (10 + 24) × 4 = 136.
        item.sellValue = (int)((10 + statLevel * 8) * valueMultipliers[(int)itemRarity]);
        return item;
    }

    /// <summary>
    /// The items of one random drop: one piece of equipment of the level, of the given rarity or a random one.
    /// </summary>
    public List<Item> GenerateRandomDropsForLevel(int level, Item.Rarity? rarity = null)
    {
        // The list always holds one item and never has sockets, since canHaveSockets keeps its
        // default of false.
        return new List<Item> { GenerateItemForLevel(level, rarity) };
    }

    // The chance of each rarity is the one chests use: POOR 20%, COMMON 70%, UNCOMMON 5%, RARE 3%, EPIC 1.5%, LEGENDARY 0.5%.
    private Rarity GetRandomRarity()
    {
        // The roll has 201 values, from 0 to 200. 200 gives LEGENDARY (1 value), 197–199 EPIC (3),
        // 191–196 RARE (6), 181–190 UNCOMMON (10), 41–180 COMMON (140) and 0–40 POOR (41). RELIC
        // never comes.
        int chance = Random.Range(0, 201);
        if (chance > 199)
        {
            return Rarity.LEGENDARY;
        }
        if (chance > 196)
        {
            return Rarity.EPIC;
        }
        if (chance > 190)
        {
            return Rarity.RARE;
        }
        if (chance > 180)
        {
            return Rarity.UNCOMMON;
        }
        if (chance > 40)
        {
            return Rarity.COMMON;
        }
        return Rarity.POOR;
    }

    // The gold of a chest.
    public int GenerateRandomGoldForLevel(int level)
    {
        int goldLevel = Mathf.Max(1, level);
        // Level 4 gives 20 to 48 gold. The +1 makes the upper bound inclusive.
        return Random.Range(goldLevel * 5, goldLevel * 12 + 1);
    }

    // The few coins found in a breakable.
    public int GetGoldForLevel(int level)
    {
        int goldLevel = Mathf.Max(1, level);
        // Level 4 gives 4 to 12 coins.
        return Random.Range(goldLevel, goldLevel * 3 + 1);
    }

    public List<string> GetWeaponImages()
    {
        return GetImages("weapon");
    }

    public List<string> GetHatImages()
    {
        return GetImages("hat");
    }

    public List<string> GetChestImages()
    {
        // Armor uses the "chest" prefix, as in equipmentKinds.
        return GetImages("chest");
    }

    public List<string> GetBootsImages()
    {
        return GetImages("boots");
    }

    public List<string> GetRingImages()
    {
        return GetImages("ring");
    }

    public List<string> GetNecklaceImages()
    {
        return GetImages("necklace");
    }

    public List<string> GetShieldImages()
    {
        return GetImages("shield");
    }

    /// <summary>
    /// Each call builds a new list of the ten names that generation can produce, for example
    /// "weapon_1" to "weapon_10".
    /// </summary>
    private List<string> GetImages(string imagePrefix)
    {
        List<string> images = new List<string>();
        for (int i = 1; i <= IMAGES_PER_EQUIPMENT_TYPE; i++)
        {
            images.Add(imagePrefix + "_" + i);
        }
        return images;
    }
}
