/*
 * Drives the game's NGUI menus. It switches panel focus by toggling BoxColliders, keeps sound and
 * music volume in PlayerPrefs, and sells store items from saved TotalCoins plus the current run's
 * coins. It changes scenes through the Load scene and sends Facebook requests and feed posts.
 * Store and in-app actions are forwarded by message name to objects held by Manager. Start needs
 * uiRoot to have a Store child that holds InsufficientCoins, and scene names carry the RemoveAds
 * flag as a suffix.
 */
using UnityEngine;
using Facebook;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class UtilX : MonoBehaviour {
	
	/// <summary>
	/// Warning shown when a purchase can't be paid. Start finds it once, and SetBuyData moves it
	/// under the clicked item row.
	/// </summary>
	private GameObject insufficientObject;
	
	/// <summary>
	/// Set by BringForward. Update uses it to send Escape to that panel's Back button.
	/// </summary>
	public GameObject currentPanel;
	
	public UISlider soundSlider;
	public UISlider musicSlider;
	
	private Transform store;
	
	public GameObject alertPrefab;
	
	public GameManager gameManagerInstance;
	
	public Transform uiRoot;
	
	/// <summary>
	/// Chat is shown or hidden by enabling or disabling the GroupChat component itself.
	/// </summary>
	public void chatOpen(GroupChat script)
	{
		script.enabled = true;
	}
	
	public void chatClose (GroupChat script)
	{
		script.enabled = false;
	}
	
	void Start ()
	{
		// Only soundSlider is checked, so musicSlider must be set whenever it is. Unsaved keys
		// read as full volume.
		if(soundSlider!=null)
		{
			soundSlider.value =  PlayerPrefs.GetFloat("Sound", 1f);
			musicSlider.value = PlayerPrefs.GetFloat("Music", 1f);
		}
		
		store = uiRoot.Find("Store");
		
		insufficientObject = store.Find("InsufficientCoins").gameObject;
		
		// Disables every BoxCollider under the root first, so only the panel brought forward below
		// stays clickable.
		PushBack(this.uiRoot.gameObject);
	
		// The RemoveAds int is appended to the scene name, e.g. Menu0 or Menu1. Any other scene
		// shows the in-game UI instead.
		if(Application.loadedLevelName == "Menu" + PlayerPrefs.GetInt("RemoveAds"))
		{
			BringForward(this.uiRoot.Find("MainMenu").gameObject);
		}
		else
		{
			BringForward(this.uiRoot.Find("PlayingTimeUI").gameObject);
		}
		
	}
	
	public void ShowAlert(string alertText)
	{
		// Each call adds a new alert instance under the root, and the first UILabel found in it
		// gets the text.
		GameObject alert = NGUITools.AddChild(this.uiRoot.gameObject, alertPrefab);
		alert.GetComponentInChildren<UILabel>().text = alertText;
	}
	/// <summary>
	/// Enables the panel's colliders, raises it with NGUITools, and records it as currentPanel. It
	/// leaves other panels' colliders as they are, so callers pair it with PushBack.
	/// </summary>
	public void BringForward(GameObject forwardPanel)
	{
		SetColliders(forwardPanel, true);
		NGUITools.BringForward(forwardPanel);
		currentPanel = forwardPanel;
	}
		
	public void PushBack(GameObject backObject)
	{
		SetColliders(backObject, false);
	}
	
	private void SetColliders(GameObject thisObject, bool flag)
	{
		foreach (BoxCollider boxComponent in thisObject.GetComponentsInChildren<BoxCollider>())
		{
			boxComponent.enabled = flag;
		}
	}
	
	void Update ()
	{
		// Escape acts as Back only on an active panel that isn't one of the two in-game HUD
		// panels. The panel needs a child named Back that handles OnClick.
		if (Input.GetKeyDown (KeyCode.Escape) && (currentPanel != null) && 
			currentPanel.name != "PlayingTimeUI" && currentPanel.name != "OutTimeUI" && NGUITools.GetActive(currentPanel))
		{
			Manager.Instance.FindTransform(currentPanel.transform, "Back").SendMessage("OnClick");
		}
	}
	
	public void backPresseds(Transform panel)
	{
		// Same Back routing as Escape, but for any given panel and without the HUD or active
		// checks.
		Manager.Instance.FindTransform(panel, "Back").SendMessage("OnClick");
	}
	
	public void OnSetSound()
	{
		// Reads the slider that raised the event through UIProgressBar.current, so this only works
		// when it is called from a slider's change callback.
		PlayerPrefs.SetFloat("Sound", UIProgressBar.current.value);
		SoundManager.instance.soundSource.volume = UIProgressBar.current.value;
	}
	
	public void OnSetMusic()
	{
		PlayerPrefs.SetFloat("Music", UIProgressBar.current.value);
		SoundManager.instance.musicSource.volume = UIProgressBar.current.value;
	}
	
	public void ForwardClick()
	{
		SoundManager.instance.PlayForwardSound();
	}
	
	public void BackwardClick()
	{
		SoundManager.instance.PlayBackwardSound();
	}
	
	public void SelectedClick(AudioClip selectedSound)
	{
	}
	
	public void ClickedPlay()
	{
		// The UI root's parent is destroyed only in scenes whose name contains Menu.
		if(Application.loadedLevelName.Contains("Menu"))
		{
			Destroy(uiRoot.parent.gameObject);
		}
		Manager.Instance.DestroyDownloadedPictures();
		
		// No appInfo selects single play, otherwise global.
		if(Manager.Instance.appInfo==null)
		{
			Manager.Instance.playType = "single";
		}
		else
		{
			Manager.Instance.playType = "global";
		}
		
		// sceneToLoad is stored on Manager before the Load scene is opened.
		Manager.Instance.sceneToLoad = "Game" + PlayerPrefs.GetInt("RemoveAds");
		Application.LoadLevel("Load");
	}
	
	public void ClickedMainMenu()
	{
		Manager.Instance.DestroyDownloadedPictures();
		
		// Empties the game manager's lists, and TrimExcess then releases their spare capacity
		// before the menu is loaded.
		gameManagerInstance.bulletList.Clear();
		gameManagerInstance.coinsList.Clear();
		gameManagerInstance.opponentsList.Clear();
		
		gameManagerInstance.bulletList.TrimExcess();
		gameManagerInstance.coinsList.TrimExcess();
		gameManagerInstance.opponentsList.TrimExcess();
		
		Destroy(GameObject.Find("UI Root"));
		Manager.Instance.sceneToLoad = "Menu" + PlayerPrefs.GetInt("RemoveAds");
		Application.LoadLevel("Load");
		
		
	}
	
	public void OnClickEmail ()
	{
		Manager.Instance.OnClickEmail();
	}
	
	public void OnClickRateIt()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("market://details?id=com.jalvorio.endlessrash");
		}
		else 
		{
			Application.OpenURL("https://itunes.apple.com/us/app/endless-rash-drive-moto-bike/id1035094733?ls=1&mt=8");
		}
	}
	
	public void OnClickStore()
	{
		// Refreshes the store from PlayerPrefs counts and resets both buttons' visual state.
		Manager.Instance.FindTransform(store, "MisilesYouHave").GetComponent<UILabel>().text = "YOU HAVE " + PlayerPrefs.GetInt("Misiles");
		Manager.Instance.FindTransform(store, "JetsYouHave").GetComponent<UILabel>().text = "YOU HAVE " + PlayerPrefs.GetInt("Jets");
		Manager.Instance.FindTransform(store, "SkipAds").GetComponent<UIButton>().state = UIButtonColor.State.Normal;
		Manager.Instance.FindTransform(store, "Restore").GetComponent<UIButton>().state = UIButtonColor.State.Normal;
		
		UILabel label = Manager.Instance.FindTransform(store, "TotalCoins").GetComponent<UILabel>();
		Manager.Instance.totalCoinsLabel = label;
		// The shown total is saved TotalCoins plus this run's unsaved currentCoins, e.g. 100 saved
		// and 30 current show 130.
		label.text = "" + (PlayerPrefs.GetInt("TotalCoins") + Manager.Instance.currentCoins);
		
		// Gives the SkipAds button and TotalCoins label to Manager so other purchase code can
		// update them.
		Manager.Instance.removeAdsButton = Manager.Instance.FindTransform(store, "SkipAds").GetComponent<UIButton>();
		
		// Any nonzero RemoveAds disables both the remove-ads and restore buttons.
		if(PlayerPrefs.GetInt("RemoveAds") != 0)
		{
			Manager.Instance.removeAdsButton.isEnabled = false;
			Manager.Instance.FindTransform(store, "Restore").GetComponent<UIButton>().isEnabled = false;
		}
	}
	
	public void OnClickMisileBuy() 
	{
		SetBuyData(50, "Misiles", "MisilesYouHave");
	}
	
	public void OnClickJetBuy()
	{
		SetBuyData(250, "Jets", "JetsYouHave");
	}
	
	/// <summary>
	/// Charges the price against saved TotalCoins first, then against the current run's coins.
	/// Example: 30 saved, 40 current, price 50. The combined 70 is enough, but saved coins are
	/// short, so currentCoins becomes 40+30-50 = 20 and TotalCoins is saved as 0. With 60 saved,
	/// TotalCoins would just drop to 10.
	/// </summary>
	private void SetBuyData(int coinsNeeded, string savedString, string updateString)
	{
		int totalCoins = PlayerPrefs.GetInt("TotalCoins");
		if((totalCoins + Manager.Instance.currentCoins) < coinsNeeded)
		{
			SoundManager.instance.PlayDenyClip();
			// The warning moves to the row named after the PlayerPrefs key and sits at a fixed
			// local offset. Its deactiveTime is stamped with real time, which timeScale doesn't
			// affect.
			insufficientObject.transform.parent = Manager.Instance.FindTransform(store, savedString);
			insufficientObject.transform.localPosition = new Vector3(-17.2f, -15.06f, 0);
			insufficientObject.SetActive(true);
			insufficientObject.GetComponent<DeactiveWithDelay>().deactiveTime = Time.realtimeSinceStartup;
		}
		else
		{
			if(totalCoins < coinsNeeded)
			{
				Manager.Instance.currentCoins += totalCoins;
				Manager.Instance.currentCoins -= coinsNeeded;
				PlayerPrefs.SetInt("TotalCoins", 0);
			}
			else
			{
				PlayerPrefs.SetInt("TotalCoins", totalCoins - coinsNeeded);
			}
			SoundManager.instance.PlayBuyClip();
			// Adds one to the owned count and updates the row label to match.
			int count = PlayerPrefs.GetInt(savedString);
			Manager.Instance.FindTransform(store, updateString).GetComponent<UILabel>().text = "YOU HAVE " + (count + 1);
			PlayerPrefs.SetInt(savedString, count + 1);
			
			Manager.Instance.FindTransform(store, "TotalCoins").GetComponent<UILabel>().text = "" + (PlayerPrefs.GetInt("TotalCoins") + Manager.Instance.currentCoins);
		}
	}
	
	/// <summary>
	/// Marks first as the selected tab. It strips Selected from all three sprite names so repeated
	/// calls don't stack the suffix, then appends it to first only. Each button's parent needs a
	/// child named after the button plus Panel, holding a Container.
	/// </summary>
	public void LeaderBoardShow(UIButton first, UIButton second, UIButton third)
	{
		first.normalSprite = first.normalSprite.Replace("Selected", string.Empty);
		second.normalSprite = second.normalSprite.Replace("Selected", string.Empty);
		third.normalSprite = third.normalSprite.Replace("Selected", string.Empty);
		
		first.isEnabled = true;
		second.isEnabled = true;
		third.isEnabled = true;
		
		first.normalSprite = first.normalSprite + "Selected";
		first.isEnabled = false;
		
		first.transform.parent.Find(first.name + "Panel").Find("Container").gameObject.SetActive(true);
		second.transform.parent.Find(second.name + "Panel").Find("Container").gameObject.SetActive(false);
		third.transform.parent.Find(third.name + "Panel").Find("Container").gameObject.SetActive(false);
	
	}
	
	/// <summary>
	/// Two-button form of the same tab switching.
	/// </summary>
	public void SwitchGlobalFacebook(UIButton first, UIButton second)
	{
		first.normalSprite = first.normalSprite.Replace("Selected", string.Empty);
		second.normalSprite = second.normalSprite.Replace("Selected", string.Empty);
		
		first.isEnabled = true;
		second.isEnabled = true;
		
		first.normalSprite = first.normalSprite + "Selected";
		first.isEnabled = false;
		
		first.transform.parent.Find(first.name + "Panel").Find("Container").gameObject.SetActive(true);
		second.transform.parent.Find(second.name + "Panel").Find("Container").gameObject.SetActive(false);
	}
	
	public void LoginFacebook(UIButton dataLoadButton)
	{
		Manager.Instance.facebookObject.SendMessage("OnClickFbLogin", dataLoadButton);
	}
	
	public void OnClickChallengeOrInvite()
	{
		Util.Log("onChallengeClicked");
		string[] excludes = new string[]{};
		// The request data carries the personal best as JSON, e.g. {"challenge_score":120}.
		FB.AppRequest("Friend Endless Rash Drive is Moto Racing Game! Check it out.", excludes, null, null, null,
			"{\"challenge_score\":" + PlayerPrefs.GetInt("PersonalBestScore") + "}",
			"Play Friend Endless Rash Drive Game with me!", appRequestCallback
			);
	}
	
	private void appRequestCallback(FBResult result)
	{
		Util.Log("appRequestCallback");
		if (result != null)
		{
			// Parses the response JSON. The cancelled key is checked before request, and a
			// response with neither is ignored.
			var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
			if (responseObject == null)
			{
				return;
			}
			object obj = 0;
			if (responseObject.TryGetValue ("cancelled", out obj))
			{
				Util.Log("Request cancelled");
			}
			else if (responseObject.TryGetValue ("request", out obj))
			{
				Util.Log("Request sent");
			}
		}
	}
	
	public void OnClickPostOnWall ()
	{
		// Without a saved fbid or an active Facebook session, asks the Facebook object to log in
		// for sharing instead of posting.
		if(PlayerPrefs.GetString("fbid") == string.Empty || !FB.IsLoggedIn)
		{
			Manager.Instance.facebookObject.SendMessage("ShareFbLogin");
		}
		else
		{
			string messageText = "I just Scored " + PlayerPrefs.GetInt("PersonalBestScore") + ". Friends Checkout Endless Rash Drive Game";
			FacebookDelegate callBack = LogCallback;
			string finalText = "http://apps.facebook.com/" + FB.AppId + 
				"/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest");
				
			FB.Feed(toId: "", link: finalText, linkName: messageText, 
				linkCaption: "", linkDescription: "", picture: "https://media.example/games/stunt2race/fb%20post%20banner.jpg", 
				mediaSource: "", actionName: "", actionLink: "", reference: "", properties: null, callback: callBack);
		}
	}
	
	private void LogCallback(FBResult response)
	{}
	
	public void OnClickRemoveAds()
	{
		// In-app purchase actions are sent by message name to Manager's in-app object.
		Manager.Instance.inAppObject.SendMessage("RemoveAds");
	}
	
	public void OnClickCoinsBuy()
	{
		Manager.Instance.inAppObject.SendMessage("FiveKCoins");
	}
	
	public void RestorePurchases()
	{
		Manager.Instance.inAppObject.SendMessage("RestorePurchases");
	}
	
	public void Quit()
	{
		Application.Quit();
	}

	public void ShowAd ()
	{
		// The coroutine runs on this component, so it stops if this object is destroyed or
		// deactivated.
		StartCoroutine(Manager.Instance.Every3TimesAd());
	}

	public void CloseBuyCoins ()
	{
		// Expects BuyCoins to be a sibling of Store.
		store.parent.Find("BuyCoins").gameObject.SetActive(false);
	}
}
