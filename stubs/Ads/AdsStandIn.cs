// Stands in for the banner and interstitial ad plugin on Manager.adsObject: shows nothing, logs and counts what it is asked.
using System;
using UnityEngine;

public class AdsStandIn : MonoBehaviour
{
	public int bannersShown;
	public int interstitialsShown;
	public Action onInterstitialClosed;

	public void ShowBanner()
	{
		Debug.Log("Ad: banner");
		bannersShown++;
	}

	public void ShowInterstitial()
	{
		Debug.Log("Ad: interstitial");
		interstitialsShown++;
		Engine.NextFrame(() => { if (onInterstitialClosed != null) onInterstitialClosed(); });
	}
}
