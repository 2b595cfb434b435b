// Stand-in for the ZPlayerPrefs encrypted PlayerPrefs wrapper: values are stored like PlayerPrefs (no encryption here).
using UnityEngine;

public static class ZPlayerPrefs
{
    public static int GetInt(string key, int defaultValue, bool isDecrypt = true)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
