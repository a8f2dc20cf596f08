// Stand-in for the Unity Analytics service (UnityEngine.Analytics.AnalyticsEvent): prints each event, with
// Unity's standard event and parameter names.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AcquisitionType
    {
        Soft,
        Premium
    }

    public static class AnalyticsEvent
    {
        public class Recorded
        {
            public string name;
            public Dictionary<string, object> data;

            public override string ToString() =>
                name + " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}";
        }

        /// <summary>
        /// Unity's AnalyticsEvent methods return an AnalyticsResult; here they return void, and
        /// Send only writes the event to the log instead of sending it.
        /// </summary>
        public static void Custom(string eventName, IDictionary<string, object> eventData = null)
        {
            Send(eventName, eventData);
        }

        public static void TutorialStep(int stepIndex, string tutorialId, IDictionary<string, object> eventData = null)
        {
            Send("tutorial_step", eventData, ("step_index", stepIndex), ("tutorial_id", tutorialId));
        }

        public static void TutorialComplete(string tutorialId)
        {
            Send("tutorial_complete", null, ("tutorial_id", tutorialId));
        }

        public static void ScreenVisit(string screenName, IDictionary<string, object> eventData = null)
        {
            Send("screen_visit", eventData, ("screen_name", screenName));
        }

        public static void ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, float balance)
        {
            Send("item_acquired", null, ("currency_type", currencyType), ("transaction_context", transactionContext),
                ("amount", amount), ("item_id", itemId), ("balance", balance));
        }

        private static void Send(string name, IDictionary<string, object> eventData, params (string key, object value)[] standard)
        {
            var data = new Dictionary<string, object>();
            foreach (var (key, value) in standard)
                data[key] = value;
            if (eventData != null)
                foreach (var pair in eventData)
                    data[pair.Key] = pair.Value;
            var recorded = new Recorded { name = name, data = data };
            UnityEngine.PlayerLoop.Log("[Analytics] " + recorded);
        }
    }
}
