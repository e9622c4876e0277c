// Stands in for MiniJSON: Json.Deserialize hands the text on to System.Text.Json and gives dictionaries, lists,
// strings, numbers (long or double), bools and null; malformed text gives null.
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using var doc = JsonDocument.Parse(json);
                return Value(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
