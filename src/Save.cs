using UnityEngine;

/// <summary>
/// Typed writes of saved preferences (PlayerPrefs). Each write is flushed at once.
/// Booleans are stored as the ints 1 / 0; arrays as one string with the elements joined by '#'
/// (booleans as "1" / "0"), the form msystem uses for its saved slot lists. Load reads them back.
/// </summary>
public static class Save
{
	public static void SaveString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public static void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static void SaveBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SaveStringArray(string key, string[] value)
	{
		PlayerPrefs.SetString(key, string.Join("#", value));
		PlayerPrefs.Save();
	}

	public static void SaveBoolArray(string key, bool[] value)
	{
		string[] items = new string[value.Length];
		for (int i = 0; i < value.Length; i++)
		{
			items[i] = value[i] ? "1" : "0";
		}
		PlayerPrefs.SetString(key, string.Join("#", items));
		PlayerPrefs.Save();
	}

	public static void Delete(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
