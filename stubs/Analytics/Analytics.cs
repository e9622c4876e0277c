// Stands in for Unity Analytics (UnityEngine.Analytics): each event is recorded in Events and printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string Name, IDictionary<string, object> Data)> Events = new List<(string, IDictionary<string, object>)>();
        public static string UserId { get; private set; }

        static Analytics() { Engine.Resetting += () => { Events.Clear(); UserId = null; }; }

        public static void SetUserId(string userId) { UserId = userId; }

        /// <summary>
        /// Unity Analytics sends the event to its service and returns an AnalyticsResult; this stub
        /// returns nothing and only records and prints the event.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, eventData));
            Debug.Log("Analytics: " + EventText.Of(customEventName, eventData));
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            CustomEvent("transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount },
                { "currency", currency }, { "receipt", receiptPurchaseData }, { "signature", signature } });
        }
    }

    static class EventText
    {
        internal static string Of(string name, IDictionary<string, object> data)
        {
            return name + " {" + string.Join(", ", (data ?? new Dictionary<string, object>()).Select(kv => kv.Key + "=" + kv.Value)) + "}";
        }
    }
}
