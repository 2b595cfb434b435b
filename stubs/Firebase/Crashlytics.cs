// Stand-in for Firebase Crashlytics (a service with no network here: logs and keys are kept in memory).
using System.Collections.Generic;

namespace Firebase.Crashlytics
{
    public static class Crashlytics
    {
        public static readonly List<string> Logs = new List<string>();
        public static readonly Dictionary<string, string> CustomKeys = new Dictionary<string, string>();

        public static void Log(string message)
        {
            Logs.Add(message);
        }

        public static void SetCustomKey(string key, string value)
        {
            CustomKeys[key] = value;
        }
    }
}
