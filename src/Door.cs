/*
 * Controls a door that opens on click, with a matching key, through a direct call such as from a
 * lever, or once a listed set of enemies has died. Open and Close play a sound, set the doorData
 * flags and start a DOTween move or rotation chosen by openDirection. isMoving stays true until
 * the tween's completion callback clears it, and clicks are ignored meanwhile. SetToOpenedState
 * jumps straight to the open pose without sound or tween. Enemy-based opening subscribes to
 * BaseEnemy.enemyDeadEvent in Start, counts deaths of listed enemies, and unsubscribes once that
 * count reaches the list size.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using UnityEngine.Analytics;
using System.Linq;

public class Door : MonoBehaviour
{

    /// <summary>
    /// Selects how OnMouseDown and UseKey react. MULTIPLE_KEY matches no branch in either method,
    /// so clicks on such a door do nothing and keys are rejected.
    /// </summary>
    public OpenType openType;
    public enum OpenType
    {
        CLICK,
        KEY,
        LEVER,
        MULTIPLE_KEY
    }

    /// <summary>
    /// Compared against Item.id in UseKey, and only when openType is KEY.
    /// </summary>
    public int requiredItemId;
    /// <summary>
    /// Selects the pose used by SetToOpenedState, Open and Close. The _RELATIVE variants add an
    /// offset to the current value, so Open and Close must alternate for the door to return to
    /// where it started.
    /// </summary>
    public OpenDirection openDirection;
    public enum OpenDirection
    {
        /// <summary>
        /// VERTICAL, and any value not matched by an earlier branch, slides along local Z to -3.4
        /// on open and back to 0 on close.
        /// </summary>
        VERTICAL,
        HORIZONTAL,
        HORIZONTAL_SLIDE_LEFT,
        HORIZONTAL_RELATIVE,
        HORIZONTAL_SLIDE_LEFT_RELATIVE,
        HORIZONTAL_RELATIVE_OTHER_SIDE
    }
    [Header("Data")]
    public DoorData doorData;
    [System.Serializable]
    public struct DoorData
    {
        public bool isOpened;
        public bool isMoving;
    }
    [Header("Audio")]
    public AudioClip openSound;
    public AudioClip closeSound;
    public AudioClip lockedSound;

    /// <summary>
    /// Length in seconds of each open and close tween.
    /// </summary>
    public float moveTime = 3.3f;

    private AudioSource audioSource;
    private GameManager gameManager;

    /// <summary>
    /// Opening on enemy deaths only works if this list is non-empty when Start runs, since Start is
    /// the only place the handler is subscribed.
    /// </summary>
    public List<BaseEnemy> enemiesToKillForOpen;
    /// <summary>
    /// Counts death events for listed enemies. Every event for a listed enemy adds one, so a
    /// duplicate entry or a repeated event counts again.
    /// </summary>
    private int requiredEnemiesKilled;

    /// <summary>
    /// Only the value ChallengeLevelCompleted makes Open send a custom analytics event, with
    /// analyticsData as its level field.
    /// </summary>
    public string analyticsType = string.Empty;
    public string analyticsData = string.Empty;

    private void Awake()
    {
        // Looks the manager up by object name; if no object named GameManager exists, GetComponent
        // is called on null and throws.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioSource = transform.GetComponent<AudioSource>();
    }

    private void Start()
    {
        // Subscribes only when there is something to wait for. With an empty list, the first
        // unrelated death would pass the 0 >= 0 check in EnemyDead and open the door.
        if (enemiesToKillForOpen.Count > 0)
        {
            BaseEnemy.enemyDeadEvent += EnemyDead;
        }
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added does nothing, so this runs unconditionally.
        BaseEnemy.enemyDeadEvent -= EnemyDead;
    }

    public void AddEnemies(List<BaseEnemy> _enemiesToAdd)
    {
        // Appends without removing duplicates, which raises the threshold EnemyDead compares
        // against.
        enemiesToKillForOpen.AddRange(_enemiesToAdd);
    }

    public void EnemyDead(BaseEnemy _enemy)
    {
        if (enemiesToKillForOpen.Contains(_enemy))
        {
            requiredEnemiesKilled++;
        }

        // Example: with three listed enemies, the third listed death brings the count to 3, which
        // meets the threshold, unsubscribes the handler and opens the door if it is still closed.
        if (requiredEnemiesKilled >= enemiesToKillForOpen.Count)
        {
            // Unsubscribed before opening so that later deaths never re-enter this check.
            BaseEnemy.enemyDeadEvent -= EnemyDead;
            // Skips Open if a key or lever already opened the door, which avoids a second sound
            // and tween.
            if (!doorData.isOpened)
            {
                Open();
            }
        }

    }

    /// <summary>
    /// All three Play*Sound methods share one AudioSource, so starting a new sound cuts off any
    /// clip that is still playing.
    /// </summary>
    public void PlayOpenSound()
    {
        audioSource.clip = openSound;
        audioSource.Play();
    }

    public void PlayCloseSound()
    {
        audioSource.clip = closeSound;
        audioSource.Play();

    }

    public void PlayLockedSound()
    {
        audioSource.clip = lockedSound;
        audioSource.Play();
    }

    /// <summary>
    /// Returns true only for a KEY door whose requiredItemId equals the item's id. Every other case
    /// plays feedback and returns false.
    /// </summary>
    public bool UseKey(Item item)
    {
        if (openType == OpenType.KEY)
        {
            if (item.id == requiredItemId)
            {
                // The translated text is a format string that receives the item name as argument
                // 0.
                gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/x key used"), item.name));

                Open();
                return true;
            }
            else
            {
                PlayLockedSound();
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."));
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."), 1.5f);
                return false;
            }
        }
        else
        {
            // Doors of every other type, LEVER and MULTIPLE_KEY included, refuse keys.
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/This door does not require a key."));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/This door does not require a key."), 1.5f);
            return false;
        }
    }

    /// <summary>
    /// Places the door straight into its open pose without playing a sound, starting a tween or
    /// touching isMoving. Unlike Open, the relative directions here set absolute values (110, -110,
    /// -2.3) instead of adding an offset.
    /// </summary>
    public void SetToOpenedState()
    {

        if (openDirection == OpenDirection.HORIZONTAL)
        {
            // -125 matches the target of the HORIZONTAL open tween.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -125, transform.localEulerAngles.z);
        }
        else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -2.3f);
        }
        else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT_RELATIVE)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -2.3f);
        }
        else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 110, transform.localEulerAngles.z);
        }
        else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE_OTHER_SIDE)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -110, transform.localEulerAngles.z);
        }
        else
        {
            // VERTICAL and any other value fall through to this Z position of -3.4.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -3.4f);
        }
        doorData.isOpened = true;
    }

    /// <summary>
    /// Checks neither isOpened nor isMoving. Callers in OnMouseDown and EnemyDead check isOpened
    /// first, and so does DoorLever through its isOpened branch.
    /// </summary>
    public void Open()
    {

        if (analyticsType == "ChallengeLevelCompleted")
        {
            Dictionary<string, object> datas = new Dictionary<string, object>();
            datas.Add("level", analyticsData);
            Analytics.CustomEvent("ChallengeLevelCompleted", datas);
        }

        PlayOpenSound();
        // isOpened is set at once so clicks and levers see the target state during the tween;
        // isMoving is cleared only in the OnComplete callbacks.
        doorData.isMoving = true;
        doorData.isOpened = true;

        if (openDirection == OpenDirection.HORIZONTAL)
        {
            // The target is absolute: the local rotation goes to (0, -125, 0), which also returns
            // X and Z to 0.
            transform.DOLocalRotate(new Vector3(0, -125, 0), moveTime).OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT)
        {
            transform.DOLocalMoveZ(-2.3f, moveTime).OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE)
        {
            // SetRelative adds 110 degrees of Y to the current rotation. Close subtracts the same
            // amount, which keeps the two balanced.
            transform.DOLocalRotate(new Vector3(0, 110, 0), moveTime).SetRelative().OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE_OTHER_SIDE)
        {
            transform.DOLocalRotate(new Vector3(0, -110, 0), moveTime).SetRelative().OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT_RELATIVE)
        {
            // Moves -2.3 from the current Z; Close's +2.3 relative move undoes it.
            transform.DOLocalMoveZ(-2.3f, moveTime).SetRelative().OnComplete(() => { doorData.isMoving = false; });
        }
        else
        {
            transform.DOLocalMoveZ(-3.4f, moveTime).OnComplete(() => { doorData.isMoving = false; });
        }
    }

    /// <summary>
    /// Mirrors Open: absolute directions tween back to 0, and relative directions apply the
    /// opposite offset.
    /// </summary>
    public void Close()
    {
        PlayCloseSound();
        doorData.isMoving = true;
        doorData.isOpened = false;

        if (openDirection == OpenDirection.HORIZONTAL)
        {
            transform.DOLocalRotate(new Vector3(0, 0, 0), moveTime).OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT)
        {
            transform.DOLocalMoveZ(0, moveTime).OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE)
        {
            transform.DOLocalRotate(new Vector3(0, -110, 0), moveTime).SetRelative().OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE_OTHER_SIDE)
        {
            transform.DOLocalRotate(new Vector3(0, 110, 0), moveTime).SetRelative().OnComplete(() => { doorData.isMoving = false; });
        }
        else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT_RELATIVE)
        {
            transform.DOLocalMoveZ(2.3f, moveTime).SetRelative().OnComplete(() => { doorData.isMoving = false; });
        }
        else
        {
            // -0 equals 0, so the default slide returns the door to local Z 0.
            transform.DOLocalMoveZ(-0, moveTime).OnComplete(() => { doorData.isMoving = false; });
        }

    }

    /// <summary>
    /// Unity calls this when the door's collider is clicked.
    /// </summary>
    private void OnMouseDown()
    {
        // Clicks that land on UI are ignored.
        if (gameManager.IsPointerOverUIObject()) return;

        float distance = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);

        // Clicks made farther than 5.5 units from the player object are ignored.
        if (distance > 5.5f)
        {
            return;
        }

        // Clicks during a tween are dropped, so a second Open cannot start mid-move.
        if (doorData.isMoving)
        {
            return;
        }


        // Clicks on an open door do nothing for every open type; there is no click to close.
        if (openType == OpenType.CLICK)
        {
            if (!doorData.isOpened)
            {
                Open();
            }
        }
        else if (openType == OpenType.KEY)
        {
            if (!doorData.isOpened)
            {
                PlayLockedSound();
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You need a key to open this door."));
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You need a key to open this door."), 1.5f);
            }
        }
        else if (openType == OpenType.LEVER)
        {
            // LEVER doors only give locked feedback here; DoorLever opens and closes them by
            // calling Open and Close directly.
            if (!doorData.isOpened)
            {
                PlayLockedSound();
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/The door is locked."));
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The door is locked."), 1.5f);

            }
        }

    }
}
