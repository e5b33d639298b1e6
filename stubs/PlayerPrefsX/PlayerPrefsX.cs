// Stands in for the PlayerPrefsX helper script: an int array kept in one comma-separated PlayerPrefs string.
using UnityEngine;

public static class PlayerPrefsX
{
	public static int[] GetIntArray(string key)
	{
		string s = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(s)) return new int[0];
		string[] parts = s.Split(',');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; ++i) values[i] = int.Parse(parts[i]);
		return values;
	}

	public static void SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join(",", values));
	}
}
