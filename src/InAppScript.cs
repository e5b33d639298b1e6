using UnityEngine;

/// <summary>
/// On the object Manager.inAppObject names: buys through the store and applies what was paid.
/// </summary>
public class InAppScript : MonoBehaviour {

	public void RemoveAds()
	{
		Buy("RemoveAds", ApplyRemoveAds);
	}

	public void FiveKCoins()
	{
		Buy("FiveKCoins", AddFiveKCoins);
	}

	// Unpaid: an alert, and nothing else changes.
	private void Buy(string product, System.Action reward)
	{
		InAppStore.Purchase(product, delegate(bool paid) {
			if(paid)
				reward();
			else
				Singleton<Manager>.Instance.DisplayAlert("Purchase failed");
		});
	}

	/// <summary>
	/// Only RemoveAds is restored: coin packs are used up when bought.
	/// </summary>
	public void RestorePurchases()
	{
		InAppStore.Restore(delegate(string[] products) {
			if(System.Array.IndexOf(products, "RemoveAds") >= 0)
				ApplyRemoveAds();
			else
				Singleton<Manager>.Instance.DisplayAlert("Nothing to restore");
		});
	}

	private void ApplyRemoveAds()
	{
		PlayerPrefs.SetInt("RemoveAds", 1);
		if(Singleton<Manager>.Instance.removeAdsButton != null)
			Singleton<Manager>.Instance.removeAdsButton.isEnabled = false;
	}

	private void AddFiveKCoins()
	{
		PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 5000);
		if(Singleton<Manager>.Instance.totalCoinsLabel != null)
			Singleton<Manager>.Instance.totalCoinsLabel.text = "" + (PlayerPrefs.GetInt("TotalCoins") + Singleton<Manager>.Instance.currentCoins);
	}
}
