// Stands in for Fabric Answers (Fabric.Answers): each event is recorded in Events and printed.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Fabric.Answers
{
    public class Answers
    {
        public static readonly List<(string Name, IDictionary<string, object> Data)> Events = new List<(string, IDictionary<string, object>)>();

        static Answers() { Engine.Resetting += Events.Clear; }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Events.Add((eventName, customAttributes));
            Debug.Log("Answers: " + EventText.Of(eventName, customAttributes));
        }

        public static void LogPurchase(decimal? itemPrice = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            // Fabric sends a predefined purchase event; this stub records it as the custom event
            // Purchase, with the arguments merged into its attributes.
            LogCustom("Purchase", new Dictionary<string, object>(customAttributes ?? new Dictionary<string, object>()) {
                ["itemPrice"] = itemPrice, ["currency"] = currency, ["success"] = success,
                ["itemName"] = itemName, ["itemType"] = itemType, ["itemId"] = itemId });
        }
    }
}
