// Stands in for Heyzap's incentivized video ad: no video unless a test sets videoAvailable.
using UnityEngine;

public static class HZIncentivizedAd
{
	public static bool videoAvailable;

	public static bool isAvailable(string tag)
	{
		return videoAvailable;
	}

	public static void show(string tag)
	{
		Debug.Log("Ad: Heyzap video " + (videoAvailable ? "finished" : "not available"));
	}

	public static void fetch(string tag)
	{
	}
}
