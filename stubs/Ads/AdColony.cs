// Stands in for the AdColony video-ad plugin: no video unless a test sets videoAvailable.
using UnityEngine;

public static class AdColony
{
	public static bool videoAvailable;

	public static bool IsV4VCAvailable(string zoneId)
	{
		return videoAvailable;
	}

	public static void ShowV4VC(bool popup, string zoneId)
	{
		Debug.Log("Ad: AdColony video " + (videoAvailable ? "finished" : "not available"));
	}
}
