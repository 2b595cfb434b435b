/*
 * Shows one daily dungeon's row in the daily-dungeon panel and lets the player start it at easy,
 * medium or hard. Init binds the dungeon, fills placeholder text and starts a loop that refreshes
 * the row once per second, but only while the panel is open. UpdateElements picks one state in a
 * fixed priority order: locked by story, this dungeon running, player level too low, open, or
 * waiting to open. The three start methods recheck IsOpen, start the run, then refresh the row at
 * once.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class DailyDungeonTabElementUi : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI completedText;
    public TextMeshProUGUI startedText;
    
    public TextMeshProUGUI easyLootLevelText;
    public TextMeshProUGUI mediumLootLevelText;
    public TextMeshProUGUI hardLootLevelText;
    public Button easyButton;
    public Button mediumButton;
    public Button hardButton;
    
    public Image backgroundImage;
    public DailyDungeon dailyDungeon;

    public void Init(DailyDungeon _dailyDungeon)
    {
        dailyDungeon = _dailyDungeon;
        nameText.text = dailyDungeon.name;
        timerText.text = "??";
        completedText.text = "Completed 0/0/0 times";
        startedText.text = "Started 0/0/0 times";
        
        backgroundImage.color = dailyDungeon.backgroundImageColor;
        
        // The loop runs on GameManager rather than on this component, so it is tied to
        // GameManager's lifetime; it never ends, so each Init call adds another loop.
        GameManager.instance.StartCoroutine(UpdateCoroutine());
    }

    public IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (DailyDungeonManagerUi.instance.IsPanelOpen())
            {
                UpdateElements();
            }

            // Realtime wait ignores Time.timeScale, so the timer text keeps updating while the
            // game is paused.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    public void UpdateElements()
    {
        // The story lock beats every other state: all text and buttons are cleared, and the method
        // returns before any other check.
        if (!dailyDungeon.isUnlockedByStory)
        {
            nameText.text = dailyDungeon.name;
            timerText.text = LocalizationManager.GetTranslation("Dynamic/Daily Dungeon Coming Soon");
            completedText.text = string.Empty;
            startedText.text = string.Empty;
            
            easyLootLevelText.text = string.Empty;
            mediumLootLevelText.text = string.Empty;
            hardLootLevelText.text = string.Empty;
            
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
            return;
        }
        
        // This check comes before the level and IsOpen checks, so the running dungeon always shows
        // "In progress".
        if (GameManager.instance.dailyDungeonManager.startedDungeon == dailyDungeon)
        {
            timerText.text = LocalizationManager.GetTranslation("Dynamic/In progress");
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
            
            startedText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Started x,x,x times"), dailyDungeon.timesStartedEasy, dailyDungeon.timesStartedMedium, dailyDungeon.timesStartedHard);
            completedText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Completed x,x,x times"), dailyDungeon.timesCompletedEasy, dailyDungeon.timesCompletedMedium, dailyDungeon.timesCompletedHard);
        }
        else if (dailyDungeon.requiredLevel > GameManager.instance.leftPlayerManager.stat.level || dailyDungeon.requiredLevel > GameManager.instance.rightPlayerManager.stat.level)
        {
            timerText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Requires level x"), dailyDungeon.requiredLevel);
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
        }
        else if (dailyDungeon.IsOpen())
        {
            timerText.text = LocalizationManager.GetTranslation("Dynamic/Open");
            // An open dungeon enables its buttons only while no dungeon at all is running, so a
            // run elsewhere disables them here too.
            if (GameManager.instance.dailyDungeonManager.startedDungeon == null)
            {
                easyButton.interactable = true;
                mediumButton.interactable = true;
                hardButton.interactable = true;
            }
            else
            {
                easyButton.interactable = false;
                mediumButton.interactable = false;
                hardButton.interactable = false;
            }

            startedText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Started x,x,x times"), dailyDungeon.timesStartedEasy, dailyDungeon.timesStartedMedium, dailyDungeon.timesStartedHard);
            completedText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Completed x,x,x times"), dailyDungeon.timesCompletedEasy, dailyDungeon.timesCompletedMedium, dailyDungeon.timesCompletedHard);
        }
        else
        {
            // GetOpensIn's result fills the placeholder in the localized "Opens in" string.
            timerText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Opens in x"), dailyDungeon.GetOpensIn());
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
            
            startedText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Started x,x,x times"), dailyDungeon.timesStartedEasy, dailyDungeon.timesStartedMedium, dailyDungeon.timesStartedHard);
            completedText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/Completed x,x,x times"), dailyDungeon.timesCompletedEasy, dailyDungeon.timesCompletedMedium, dailyDungeon.timesCompletedHard);
        }
    }

    public void StartEasy()
    {
        // Only IsOpen is rechecked here; the level and running-dungeon conditions are enforced
        // only through button interactability in UpdateElements.
        if (dailyDungeon.IsOpen())
        {
            dailyDungeon.StartEasy();
            // Refreshes immediately instead of waiting up to a second for the next loop tick.
            UpdateElements();
        }
    }

    public void StartMedium()
    {
        if (dailyDungeon.IsOpen())
        {
            dailyDungeon.StartMedium();
            UpdateElements();
        }
    }

    public void StartHard()
    {
        if (dailyDungeon.IsOpen())
        {
            dailyDungeon.StartHard();
            UpdateElements();
        }
    }
}
