// Stand-in for the Time Cheat Prevention plugin: the UTC time is the system clock.
using System;
using UnityEngine;

public class TimeCheatPrevention : MonoBehaviour
{
    public static DateTime GetDateTimeUTC()
    {
        return DateTime.UtcNow;
    }
}
