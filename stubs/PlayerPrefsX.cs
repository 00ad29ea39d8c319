// Stand-in for the PlayerPrefsX helper script (not in this repository): it keeps an int array in
// PlayerPrefs under its key.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray));
    }

    public static int[] GetIntArray(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        return stored == "" ? new int[0] : stored.Split(',').Select(int.Parse).ToArray();
    }
}
