/*
 * Singleton menu panel for the daily dungeons. It builds one row per configured dungeon, shows a
 * GUI icon when some dungeon is open to a player, and runs the level completed panel.
 * ExitFromDungeon records the completion through the manager before teleporting back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyDungeonManagerUi : MonoBehaviour
{
    public static DailyDungeonManagerUi instance;

    public Transform containerTransform;
    public GameObject dailyDungeonElementPrefab;
    public GameObject iconOnGuiGo;
    public GameObject levelCompletedPanelGo;

    void Awake()        
    {
        // Later copies destroy themselves, so instance keeps pointing at the first one.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        levelCompletedPanelGo.SetActive(false);
    }

    private void Start()
    {
        iconOnGuiGo.SetActive(false);

        AddElements();

        // The icon appears only when GetFirstOpenDungeon finds a dungeon that is open and
        // reachable by either player.
        DailyDungeon firstOpenDungeon = GameManager.instance.dailyDungeonManager.GetFirstOpenDungeon();
        if (firstOpenDungeon != null)
        {
            iconOnGuiGo.SetActive(true);
        }
    }

    public void OpenLevelCompletedPanel()
    {
        // Alpha is set to 0 before the panel is activated, so it never shows at full opacity; it
        // is then recentred and faded to 1 over half a second.
        levelCompletedPanelGo.GetComponent<CanvasGroup>().alpha = 0;
        levelCompletedPanelGo.SetActive(true);
        levelCompletedPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        levelCompletedPanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
    }

    public void ExitFromDungeon()
    {
        levelCompletedPanelGo.SetActive(false);
        // Runs before the teleport, so the completion is counted while startedDungeon is still
        // set.
        GameManager.instance.dailyDungeonManager.LevelCompleted();

        // Expects an object named LoadingText with a Text component in the active scene.
        GameObject loadingText = GameObject.Find("LoadingText");
        loadingText.GetComponent<Text>().enabled = true;

        GameManager.instance.TeleportToLevel("level1", true);
    }
    public void BackToDungeonClick()
    {
        levelCompletedPanelGo.SetActive(false);
    }

    public void OpenPanel()
    {
        GameManager.instance.OpenQuestPanel("dailyDungeons");
        HideIcon();
    }

    public void HideIcon()
    {
        iconOnGuiGo.SetActive(false);
    }

    public bool IsPanelOpen()
    {
        return GameManager.instance.dailyDungeonsTab.activeInHierarchy;
    }

    /// <summary>
    /// Old rows are destroyed first, and Unity applies Destroy at the end of the frame; then one
    /// row is made per dungeon, in list order.
    /// </summary>
    public void AddElements()
    {
        foreach (Transform child in containerTransform)
        {
            Destroy(child.gameObject);
        }

        foreach (DailyDungeon dn in GameManager.instance.dailyDungeonManager.dailyDungeons)
        {
            GameObject elementGo = Instantiate(dailyDungeonElementPrefab, containerTransform);
            DailyDungeonTabElementUi uiElement = elementGo.GetComponent<DailyDungeonTabElementUi>();
            uiElement.Init(dn);
        }
    }

    public void UpdateElements()
    {
        foreach (Transform child in containerTransform)
        {
            // Every child of the container must carry a DailyDungeonTabElementUi component.
            child.GetComponent<DailyDungeonTabElementUi>().UpdateElements();
        }
    }
}
