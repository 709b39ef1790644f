// Stand-in for XUPorter's MiniJSON (XUPorterJSON.MiniJSON), not the library itself: parses with
// System.Text.Json into Hashtable, ArrayList, string, double, bool and null.
using System.Collections;
using System.Text.Json;

namespace XUPorterJSON
{
    public class MiniJSON
    {
        // Null for empty or invalid input.
        public static object jsonDecode(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (var p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (var item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
