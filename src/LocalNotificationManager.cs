/*
 * Schedules Android notifications for when unlocked daily dungeons next open, controlled by a
 * dropdown setting stored in PlayerPrefs. Start registers the channel, clears shown notifications,
 * loads the setting into the dropdown and schedules. Each Schedule run cancels all scheduled and
 * shown notifications and the ids saved by the previous run. It then sends one notification per
 * eligible dungeon and saves the new ids under numbered PlayerPrefs keys.
 */
using Unity.Notifications.Android;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalNotificationManager : MonoBehaviour
{
    public static LocalNotificationManager instance;
    public Dropdown settingsDropdown;
    /// <summary>
    /// 1 means enabled and 0 disabled. The same value is used as the dropdown index, so dropdown
    /// option 0 turns notifications off.
    /// </summary>
    public int isEnabled = 1;

    private List<int> notificationIds = new List<int>();

    /// <summary>
    /// A second instance destroys its own object and leaves the first in place.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Start()
    {
        var channel = new AndroidNotificationChannel()
        {
            Id = "daily_dungeon_notification",
            Name = "Moonshades Arcane Dungeon",
            Importance = Importance.High,
            Description = "Moonshades Arcane Dungeon notification",
        };
        AndroidNotificationCenter.RegisterNotificationChannel(channel);

        AndroidNotificationCenter.CancelAllNotifications();
        isEnabled = PlayerPrefs.GetInt("isLocalNotificationEnabled", 1);
        settingsDropdown.value = isEnabled;
        settingsDropdown.onValueChanged.AddListener((int value) =>
        {
            ChangeSettings(settingsDropdown.value);
        });
        Schedule();
    }
    void ChangeSettings(int value)
    {
        PlayerPrefs.SetInt("isLocalNotificationEnabled", value);
        isEnabled = value;
        if (isEnabled == 0)
        {
            AndroidNotificationCenter.CancelAllNotifications();
        }
        else
        {
            Schedule();
        }
    }

    private void SaveInPlayerPref()
    {
        int i = 0;
        // Ids are written as noti0, noti1 and so on, and the list is then cleared so the next
        // Schedule run starts empty.
        foreach (int notificationId in notificationIds)
        {
            PlayerPrefs.SetInt("noti" + i, notificationId);
            i++;
        }
        notificationIds.Clear();
    }
    private void DeleteFromPlayerPref()
    {
        // Reads keys noti0 through noti4; -99 is the default that marks a missing key.
        for (int i = 0; i < 5; i++)
        {
            int key = PlayerPrefs.GetInt("noti" + i, -99);
            if (key != -99)
            {
                AndroidNotificationCenter.CancelScheduledNotification(key);
            }
        }
    }

    public void Schedule()
    {
        // When disabled it returns before cancelling or sending anything.
        if (isEnabled == 0)
        {
            return;
        }
        AndroidNotificationCenter.CancelAllScheduledNotifications();
        AndroidNotificationCenter.CancelAllNotifications();
        DeleteFromPlayerPref();
        foreach (DailyDungeon dailyDungeon in GameManager.instance.dailyDungeonManager.dailyDungeons)
        {
            // A dungeon qualifies only if the story has unlocked it, its next opening is still
            // ahead, and either hero's level has reached its easyLevel. For example, easyLevel 10
            // with heroes at levels 8 and 12 qualifies, because 10 <= 12.
            if (dailyDungeon.isUnlockedByStory && dailyDungeon.GetNextOpenDateTime() > GameManager.instance.dailyDungeonManager.GetCurrentDateTime())
            {
                if (dailyDungeon.easyLevel <= GameManager.instance.leftPlayerManager.stat.level || dailyDungeon.easyLevel <= GameManager.instance.rightPlayerManager.stat.level)
                {
                    var notification = new AndroidNotification()
                    {
                        Title = "The three moon are in alignment.",
                        Text = "Get some legendary loot in " + dailyDungeon.name,
                        SmallIcon = "icon_1",
                        LargeIcon = "icon_0",
                        FireTime = dailyDungeon.GetNextOpenDateTime(),
                        ShouldAutoCancel = true,
                    };
                    // The channel id passed here must match the one registered in Start.
                    int notificationId = AndroidNotificationCenter.SendNotification(notification, "daily_dungeon_notification");
                    notificationIds.Add(notificationId);
                }
            }
        }
        SaveInPlayerPref();
    }
}
