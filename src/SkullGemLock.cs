/*
 * A clickable skull that takes two specific items, one per eye socket, and opens a linked door
 * once both are in. Drop matches an item's id against the two required ids, sets the matching flag
 * in the serializable state struct and calls ItemPlaced, which shows the gems and either opens the
 * door or reports a partial fit. UpdateStateAfterLoad restores saved flags and puts the door
 * directly into its opened state. Clicks within 7 units show a localized description that depends
 * on how many sockets are filled.
 */
using I2.Loc;
using UnityEngine;

public class SkullGemLock : MonoBehaviour
{
    public GameObject leftEyeGemGo;
    public GameObject rightEyeGemGo;
    public int requiredLeftItemId;
    public int requiredRightItemId;
    public Door targetDoor;

    /// <summary>
    /// The only state that changes at runtime; both flags start false, and loading replaces the
    /// whole struct at once.
    /// </summary>
    public SkullGemLockData skullGemLockData;
    [System.Serializable]
    public struct SkullGemLockData
    {
        public bool isLeftEyeFilled;
        public bool isRightEyeFilled;
    }

    private GameManager gameManager;

    /// <summary>
    /// Stored as English text and turned into a localization key by prefixing "Dynamic/" at click
    /// time, so an edited message needs a matching key.
    /// </summary>
    public string messageWhenBothEmpty = "Skull with empty sockets in the eyeholes";
    public string messageWhenOneFilled = "Skull with an empty socket in one of the eyehole";
    public string messageWhenBothFilled = "Skull with gems in the eyeholes";

    private void Awake()
    {
        // Needs an object named GameManager in the scene by Awake.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void Start()
    {
        // Both gems are hidden first because UpdateState only ever activates them, never hides
        // them.
        leftEyeGemGo.SetActive(false);
        rightEyeGemGo.SetActive(false);
        UpdateState();
    }

    public void UpdateState()
    {
        if(skullGemLockData.isLeftEyeFilled)
        {
            leftEyeGemGo.SetActive(true);
        }
        if (skullGemLockData.isRightEyeFilled)
        {
            rightEyeGemGo.SetActive(true);
        }
    }

    public void UpdateStateAfterLoad(SkullGemLockData _skullGemLockData)
    {
        skullGemLockData = _skullGemLockData;
        UpdateState();
        if(skullGemLockData.isLeftEyeFilled && skullGemLockData.isRightEyeFilled)
        {
            // The restored door uses SetToOpenedState instead of Open, which ItemPlaced calls when
            // the second gem goes in during play.
            targetDoor.SetToOpenedState();
        }
    }

    private void ItemPlaced()
    {
        UpdateState();

        // Both flags are checked after every placement, so the door opens on whichever gem
        // completes the pair.
        if (skullGemLockData.isLeftEyeFilled && skullGemLockData.isRightEyeFilled)
        {
            targetDoor.Open();
            
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The item fits, you hear the sound of an opening door."),3);
        }
        else
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The item fits!"), 2);
        }

        
        
    }

    public bool Drop(Item item)
    {

        // The left id is tested first, so an item whose id matches both fields only ever sets the
        // left flag.
        if (item.id == requiredLeftItemId)
        {
            skullGemLockData.isLeftEyeFilled = true;
            ItemPlaced();
            return true;
        }
        if (item.id == requiredRightItemId)
        {
            skullGemLockData.isRightEyeFilled = true;
            ItemPlaced();
            return true;
        }
        FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/This item won't fit."), 1.5f);
        // False tells the caller that the item was not taken.
        return false;
    }

    private void OnMouseUpAsButton()
    {
        // Ignores clicks that land on UI drawn over the skull.
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }
        float distance = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);
        // Beyond 7 units from the player the click does nothing at all, not even the sound.
        if (distance > 7f) return;

        AudioManager.instance.DecorativeElementClick();

        if (skullGemLockData.isLeftEyeFilled && skullGemLockData.isRightEyeFilled)
        {

            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothFilled));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothFilled), 3);
        }
        else 
            if (skullGemLockData.isLeftEyeFilled || skullGemLockData.isRightEyeFilled)
        {

            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/" + messageWhenOneFilled));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/" + messageWhenOneFilled),3);
        }
        else if((!skullGemLockData.isLeftEyeFilled && !skullGemLockData.isRightEyeFilled))
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothEmpty));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothEmpty), 3);
        }

        
    }
}
