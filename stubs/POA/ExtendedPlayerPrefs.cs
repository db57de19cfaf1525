// Stand-in for the maker's SDK ExtendedPlayerPrefs: ints, floats and bools kept in the engine's PlayerPrefs.
using UnityEngine;

namespace POA.POAExtendedPlayerPrefs
{
    public static class ExtendedPlayerPrefs
    {
        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
        public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
        public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
        public static void Flush() { PlayerPrefs.Save(); }
        public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
    }
}
