/*
 * A singleton that creates buff icons under a container and keeps the list of live
 * ConsumableBuffElements, which callers query to learn whether a double-XP or haste buff is
 * running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ConsumableBuffManager : MonoBehaviour
{
    public static ConsumableBuffManager instance;
    public Transform buffContainerTransform;
    public GameObject consumableBuffElementPrefab;

    public List<ConsumableBuffElement> activeElements = new List<ConsumableBuffElement>();

    private void Awake()
    {
        // A second manager destroys its own object and returns before touching instance or the
        // container.
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        // Clears any children already in the container; Destroy takes effect at the end of the
        // frame.
        foreach (Transform child in buffContainerTransform)
        {
            Destroy(child.gameObject);
        }
    }

    public void AddElement(Item item)
    {
        var go = Instantiate(consumableBuffElementPrefab, buffContainerTransform);
        go.GetComponent<ConsumableBuffElement>().Init(item);

        activeElements.Add(go.GetComponent<ConsumableBuffElement>());
    }

    public void RemoveElement(ConsumableBuffElement element)
    {
        activeElements.Remove(element);
    }

    public bool IsDoubleXpActive()
    {
        // Returns true while at least one listed element's item has this ability; elements leave
        // the list when their own Update finds them expired.
        if(activeElements.FindIndex(e=>e.item.specialAbility == Item.SpecialAbility.ADD_DOUBLE_XP) != -1)
        {
            return true;
        }

        return false;
    }

    public bool IsHastePotionActive()
    {
        if (activeElements.FindIndex(e => e.item.specialAbility == Item.SpecialAbility.ADD_HASTE) != -1)
        {
            return true;
        }
        return false;
    }
}
