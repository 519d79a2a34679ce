// Stands in for Microsoft.Maui.Storage.Preferences (the served package throws off a device): only the
// members the game calls. Values persist in a JSON file in the user's data folder
// ($XDG_DATA_HOME or ~/.local/share on Linux)/Yaht3D/preferences.json, so they survive a restart.
using System.Text.Json;

namespace Microsoft.Maui.Storage
{
    public static class Preferences
    {
        private static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Yaht3D", "preferences.json");

        private static readonly object Gate = new object();
        private static Dictionary<string, JsonElement> _values;

        public static bool Get(string key, bool defaultValue) =>
            TryGet(key, out var value) && value.ValueKind is JsonValueKind.True or JsonValueKind.False ? value.GetBoolean() : defaultValue;

        public static int Get(string key, int defaultValue) =>
            TryGet(key, out var value) && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out var number) ? number : defaultValue;

        public static void Set(string key, bool value) => Store(key, JsonSerializer.SerializeToElement(value));

        public static void Set(string key, int value) => Store(key, JsonSerializer.SerializeToElement(value));

        private static bool TryGet(string key, out JsonElement value)
        {
            lock (Gate) return Load().TryGetValue(key, out value);
        }

        private static void Store(string key, JsonElement value)
        {
            lock (Gate)
            {
                Load()[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                var temporary = FilePath + ".tmp";
                File.WriteAllText(temporary, JsonSerializer.Serialize(_values));
                File.Move(temporary, FilePath, true);
            }
        }

        /// <summary>
        /// The file is read only once and then kept in memory, so later edits to it by another
        /// process are not seen. A missing, unreadable or invalid file gives an empty set, which
        /// the next Set overwrites. MAUI instead keeps values in the platform's own store, such as
        /// SharedPreferences on Android.
        /// </summary>
        private static Dictionary<string, JsonElement> Load()
        {
            if (_values != null) return _values;
            try
            {
                _values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
            }
            catch (Exception e) when (e is IOException or JsonException)
            {
            }
            return _values ??= new Dictionary<string, JsonElement>();
        }
    }
}
