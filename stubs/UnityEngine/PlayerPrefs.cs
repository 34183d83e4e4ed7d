// Stand-in for UnityEngine.PlayerPrefs (Unity engine): values kept in a file of the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each SetInt reads and rewrites the whole JSON file at once, where Unity keeps changes in
    /// memory until Save or quitting.
    /// </summary>
    public static class PlayerPrefs
    {
        static string File
        {
            get { return Path.Combine(Application.DataRoot, "PlayerPrefs.json"); }
        }

        static Dictionary<string, JsonElement> Read()
        {
            if (!System.IO.File.Exists(File)) return new Dictionary<string, JsonElement>();
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File));
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, JsonElement> prefs = Read();
            prefs[key] = JsonSerializer.SerializeToElement(value);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }
    }
}
