// Stand-in for the GameAnalytics plugin: design and business events are printed.
using UnityEngine;

/// <summary>
/// SetCustomUserID has an empty body, so its id is dropped here rather than used as the plugin's
/// custom user id for later events.
/// </summary>
public static class GA
{
    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName)
            {
                Debug.Log("[game analytics] design " + eventName);
            }

            public static void NewEvent(string eventName, float value)
            {
                Debug.Log("[game analytics] design " + eventName + " " + value);
            }

            public static void NewEvent(string eventName, Vector3 position)
            {
                Debug.Log(string.Format("[game analytics] design {0} at ({1}, {2}, {3})", eventName, position.x, position.y, position.z));
            }
        }

        public static class Business
        {
            public static void NewEvent(string eventName, string currency, int amount)
            {
                Debug.Log("[game analytics] business " + eventName + " " + amount + " " + currency);
            }
        }
    }

    public static class SettingsGA
    {
        public static readonly string Build = "1.0";
        public static bool CustomUserID;

        public static void SetCustomUserID(string id)
        {
        }
    }
}
