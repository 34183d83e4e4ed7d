// Stand-in for MiniJSON.Json (MiniJSON): parses through System.Text.Json, returning MiniJSON's shapes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,                // MiniJSON skips a comma before '}' or ']'
            CommentHandling = JsonCommentHandling.Skip,
        };

        // Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double,
        // strings string, true/false bool, null null; text that is not JSON gives null, as MiniJSON does.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            json = json.TrimStart('\uFEFF');
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, options))
                    return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = ToObject(p.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    // A number with no '.' that does not fit a long, such as 1e5, becomes a double
                    // here; MiniJSON itself gives 0 for it.
                    if (raw.IndexOf('.') == -1 && long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l))
                        return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
