/*
 * Merges four gems that share one special ability, plus the rune forge item, into a single gem
 * with that ability one rarity higher. IsValid checks the slot count, the rune item, the gem count
 * and the shared ability. GetResults reads the ability from the first gem slot. It then asks the
 * item manager for a gem with that ability at the raised rarity.
 */
using I2.Loc;
using System.Collections.Generic;
using System.Linq;

public class GemstoneUpgrade : BaseMagicForgeRecipe
{
    public GemstoneUpgrade()
    {
        id = 15;
        recipeName = LocalizationManager.GetTranslation("Recipe/GemstoneUpgrade");
        recipeDescription = LocalizationManager.GetTranslation("Recipe/GemstoneUpgradeDesc");
        isFillable = true;
        requiredItemTypes = new List<Item.ItemType> { Item.ItemType.EQUIPMENT_SOCKET_GEM };
        requiredItemIds = new List<int> { RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        // Find the gemstone
        int itemSlotIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM);

        // The minimum covers every filled slot, the rune item included. For example, gems at
        // COMMON, RARE, RARE and EPIC give a lowest rarity of COMMON and an UNCOMMON result.
        Item.Rarity lowestRarity = inputs.FindAll(input => input.item != null).Min(input => input.item.rarity);

        Item.Rarity upgradedRarity = Item.Rarity.POOR;
        // Unlike FourToOne, this ladder goes past LEGENDARY to RELIC, and RELIC stays RELIC.
        switch (lowestRarity)
        {
            case Item.Rarity.POOR:
                upgradedRarity = Item.Rarity.COMMON;
                break;
            case Item.Rarity.COMMON:
                upgradedRarity = Item.Rarity.UNCOMMON;
                break;
            case Item.Rarity.UNCOMMON:
                upgradedRarity = Item.Rarity.RARE;
                break;
            case Item.Rarity.RARE:
                upgradedRarity = Item.Rarity.EPIC;
                break;
            case Item.Rarity.EPIC:
                upgradedRarity = Item.Rarity.LEGENDARY;
                break;
            case Item.Rarity.LEGENDARY:
                upgradedRarity = Item.Rarity.RELIC;
                break;
            case Item.Rarity.RELIC:
                upgradedRarity = Item.Rarity.RELIC;
                break;
        }

        List<Item> results = new List<Item>();
        results.Add(GameManager.instance.itemManager.GetSpecialAbilityItemWithRarity(inputs[itemSlotIndex].item.specialAbility, upgradedRarity));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 5)
        {
            return false;
        }

        foreach (int id in requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == id))
            {
                return false;
            }
        }

        // Counts gem-typed slots. With five filled slots and the rune present, the remaining four
        // slots must all be gems.
        int gemstoneCount = 0;
        foreach (ForgeInput input in inputs)
        {
            if (requiredItemTypes.FindIndex(it => input.item != null && it == input.item.itemType) != -1)
            {
                gemstoneCount++;
            }
        }

        if (gemstoneCount < 4)
        {
            return false;
        }

        // The first gem's ability is the reference. Any gem with a different ability fails the
        // recipe, so gems with mixed abilities cannot be merged.
        int gemstoneSlotIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM);
        Item.SpecialAbility specialAbility = inputs[gemstoneSlotIndex].item.specialAbility;

        foreach (ForgeInput input in inputs)
        {
            if (input.item != null && input.item.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM && input.item.specialAbility != specialAbility)
            {
                return false;
            }
        }

        return true;
    }
}
