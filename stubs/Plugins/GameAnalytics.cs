// Stand-in for the GameAnalytics Unity SDK: each event is only printed through Debug.Log, nothing is sent.
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }
}

namespace GameAnalyticsSDK.Events
{
    public static class GA_Design
    {
        /// <summary>
        /// No event id is checked here, whereas the SDK rejects design event ids that break its
        /// format rules.
        /// </summary>
        public static void NewEvent(string eventName)
        {
            UnityEngine.Debug.Log("GA Design " + eventName);
        }

        public static void NewEvent(string eventName, float eventValue)
        {
            UnityEngine.Debug.Log("GA Design " + eventName + " " + eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public static class GA_Business
    {
        public static void NewEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            UnityEngine.Debug.Log("GA Business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
        }
    }

    public static class GA_Progression
    {
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            UnityEngine.Debug.Log("GA Progression " + progressionStatus + " " + progression01 + " " + score);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            UnityEngine.Debug.Log("GA Progression " + progressionStatus + " " + progression01 + ":" + progression02 + " " + score);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            UnityEngine.Debug.Log("GA Progression " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03 + " " + score);
        }
    }
}
