/*
 * Saves an int array to PlayerPrefs as a length entry, one entry per element and a save marker,
 * all under one key prefix, and reads it back. An empty array writes nothing, so decoding yields
 * null and HasArray stays false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrayPersistentTool {


    public static void EncodeIntArray(int[] array, string key)
    {
        if (array.Length == 0) {
            return;
        }
        PlayerPrefs.SetInt(key + "length", array.Length);
        for (int i = 0; i < array.Length; i++)
        {
            // With key "a", element 2 goes under "aelement2".
            PlayerPrefs.SetInt(key + "element" + i.ToString(), array[i]);
        }
        PlayerPrefs.SetInt(key + "save", 1);
        PlayerPrefs.Save();
    }

    public static int[] DecodeIntArray(string key) {
        int length = PlayerPrefs.GetInt(key + "length", 0);
        if (length == 0) {
            return null;
        }
        int[] result = new int[length];
        for (int i = 0; i < length; i++) {
            result[i] = PlayerPrefs.GetInt(key + "element" + i);
        }
        return result;
    }
    public static bool HasArray(string key) {
		if (PlayerPrefs.GetInt (key + "save", 0) == 0) {
			return false;
		}
        if (PlayerPrefs.GetInt(key + "save") == 1) {
            return true;
        }
        return false;
    }
}
