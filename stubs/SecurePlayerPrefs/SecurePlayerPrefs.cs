// Stand-in for the SecurePlayerPrefs plug-in: plain PlayerPrefs ints; the password is accepted and not used (no encryption).
using UnityEngine;

public static class SecurePlayerPrefs
{
    public static int GetInt(string key, int defaultValue, string password) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value, string password) { PlayerPrefs.SetInt(key, value); }
}
