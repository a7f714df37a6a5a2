using UnityEngine;

/// <summary>
/// Typed reads of the preferences written by Save. A missing key reads as "" (string), 0 (int),
/// false (bool) and null (arrays).
/// </summary>
public static class Load
{
	public static string LoadString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static int LoadInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public static bool LoadBool(string key)
	{
		return PlayerPrefs.GetInt(key, 0) == 1;
	}

	public static string[] LoadStringArray(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}

		string joined = PlayerPrefs.GetString(key, string.Empty);
		if (joined.Length == 0)
		{
			return new string[0];
		}
		return joined.Split('#');
	}

	public static bool[] LoadBoolArray(string key)
	{
		string[] items = LoadStringArray(key);
		if (items == null)
		{
			return null;
		}

		bool[] result = new bool[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			result[i] = items[i] == "1";
		}
		return result;
	}
}
