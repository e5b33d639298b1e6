// Stands in for the banner and interstitial ad plugin on Manager.adsObject: shows nothing, logs and counts what it is asked,
// and tells its parent (the Manager) that an interstitial closed by the message InterstitialClosed.
using UnityEngine;

public class AdsStandIn : MonoBehaviour
{
	public int bannersShown;
	public int interstitialsShown;

	public void ShowBanner()
	{
		Debug.Log("Ad: banner");
		bannersShown++;
	}

	public void ShowInterstitial()
	{
		Debug.Log("Ad: interstitial");
		interstitialsShown++;
		Engine.NextFrame(() => transform.parent.SendMessage("InterstitialClosed"));
	}
}
