// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs: the saved preferences, kept in memory for
// the run and not obscured; a missing key reads 0.
using System.Collections.Generic;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();

        public static int GetInt(string key) => store.TryGetValue(key, out object value) && value is int i ? i : 0;
        public static void SetInt(string key, int value) { store[key] = value; }
        public static void SetString(string key, string value) { store[key] = value; }

        internal static void Clear() { store.Clear(); }
    }
}
