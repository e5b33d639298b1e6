using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game-wide state and services, one object from the first scene on: pictures, alerts, score rows,
/// the game server, interstitial ads and the bike names.
/// </summary>
public class Manager : Singleton<Manager> {

	public string serverUrl;
	public string picURL;
	public string myAppKey;
	public int appVersion;
	public GameObject facebookObject;
	public GameObject adsObject;
	public GameObject inAppObject;
	public string[] bikeNames;
	// One price per bike, 0 = owned; stored as UnlockedBikes at first launch.
	public int[] bikePrices;

	[HideInInspector]
	public int currentCoins;
	[HideInInspector]
	public int currentGameScore;
	[HideInInspector]
	public int myHighScore;
	[HideInInspector]
	public int currentRank;
	[HideInInspector]
	public string userName;
	[HideInInspector]
	public string playType = "single";
	[HideInInspector]
	public string sceneToLoad;
	[HideInInspector]
	public bool tutorialFlag = true;
	[HideInInspector]
	public bool invitingFriends;
	[HideInInspector]
	public bool isInviteDataDownloaded;
	[HideInInspector]
	public List<object> inviteFrndsList = new List<object>();
	[HideInInspector]
	public UITexture profilePic;
	[HideInInspector]
	public UILabel totalCoinsLabel;
	[HideInInspector]
	public UIButton removeAdsButton;
	[HideInInspector]
	public Dictionary<string, object> appInfo;

	private List<Texture> downloadedTextures = new List<Texture>();
	private List<Texture> inviteTextures = new List<Texture>();
	private int adCount;

	protected override void Awake()
	{
		base.Awake();
		if(Instance != this)
			return;

		if(!PlayerPrefs.HasKey("UnlockedBikes"))
			PlayerPrefsX.SetIntArray("UnlockedBikes", bikePrices);

		userName = PlayerPrefs.GetString("UserName");

		// The menu reads appInfo in its Start, so it is asked here; it stays null when the server
		// can't be reached.
		WWWForm form = new WWWForm();
		form.AddField("function", "getAppInfo");
		form.AddField("key", myAppKey);
		WWW www = new WWW(serverUrl, form);
		if(string.IsNullOrEmpty(www.error))
			appInfo = Util.DeserializeScores(www.text)[0] as Dictionary<string, object>;
	}

	public Transform FindTransform(Transform parent, string name)
	{
		if(parent == null)
			return null;

		if(parent.name == name)
			return parent;

		foreach(Transform child in parent.GetComponentsInChildren<Transform>(true))
		{
			if(child.name == name)
				return child;
		}

		return null;
	}

	public string BikeName()
	{
		return bikeNames[PlayerPrefs.GetInt("Bike")];
	}

	public void DisplayAlert(string text)
	{
		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		if(controller != null)
			controller.GetComponent<UtilX>().ShowAlert(text);
	}

	public void OnClickEmail()
	{
		Application.OpenURL("mailto:support@example.com?subject=Feedback");
	}

	/// <summary>
	/// Loads the user's picture into texture; the texture keeps its default on failure or an
	/// empty id.
	/// </summary>
	public void LoadPictureAPI(string fbid, UITexture texture)
	{
		if(string.IsNullOrEmpty(fbid))
			return;

		StartCoroutine(LoadPicture(picURL + "/" + fbid + "/picture", texture, invitingFriends));
	}

	IEnumerator LoadPicture(string url, UITexture texture, bool forInvite)
	{
		WWW www = new WWW(url);
		yield return www;

		if(!string.IsNullOrEmpty(www.error))
			yield break;

		(forInvite ? inviteTextures : downloadedTextures).Add(www.texture);
		texture.mainTexture = www.texture;
	}

	public void DestroyDownloadedPictures()
	{
		foreach(Texture picture in downloadedTextures)
			Destroy(picture);
		downloadedTextures.Clear();
	}

	public void DestroyInviteTextures()
	{
		foreach(Texture picture in inviteTextures)
			Destroy(picture);
		inviteTextures.Clear();
	}

	/// <summary>
	/// Adds a score row to grid, named by rank so the grid keeps the order.
	/// </summary>
	public Transform CreateScoreBlock(GameObject prefab, Transform grid, int rank, string name, string score, string os, bool showPlatform)
	{
		Transform block = NGUITools.AddChild(grid.gameObject, prefab).transform;
		block.name = rank.ToString("D5");

		FindTransform(block, "rank").GetComponent<UILabel>().text = "" + rank;
		FindTransform(block, "name").GetComponent<UILabel>().text = name;
		FindTransform(block, "score").GetComponent<UILabel>().text = score;

		Transform android = FindTransform(block, "Android");
		if(android != null)
			android.gameObject.SetActive(showPlatform && os == "Android");
		Transform ios = FindTransform(block, "iOS");
		if(ios != null)
			ios.gameObject.SetActive(showPlatform && os == "iOS");

		return block;
	}

	public void UpdateIxlelinServer()
	{
		WWWForm form = new WWWForm();
		form.AddField("function", "updateUser");
		form.AddField("key", myAppKey);
		form.AddField("fbid", PlayerPrefs.GetString("fbid"));
		form.AddField("name", PlayerPrefs.GetString("UserName"));
		form.AddField("score", "" + Mathf.Max(myHighScore, PlayerPrefs.GetInt("PersonalBestScore")));
		form.AddField("coins", "" + PlayerPrefs.GetInt("TotalCoins"));
		form.AddField("miles", "" + PlayerPrefs.GetInt("Miles"));
		form.AddField("jets", "" + PlayerPrefs.GetInt("Jets"));
		form.AddField("bullets", "" + PlayerPrefs.GetInt("Misiles"));
		form.AddField("gender", PlayerPrefs.GetString("gender"));
		form.AddField("os", Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android");
		WWW www = new WWW(serverUrl, form);
		if(!string.IsNullOrEmpty(www.error))
			Debug.Log("updateUser failed: " + www.error);
	}

	/// <summary>
	/// Stores the user's rank and gender from the game server in PlayerPrefs, for the menu and
	/// the own profile.
	/// </summary>
	public void GetUserDataFromIxlelin()
	{
		WWWForm form = new WWWForm();
		form.AddField("function", "getUserRankAndInfo");
		form.AddField("key", myAppKey);
		form.AddField("fbid", PlayerPrefs.GetString("fbid"));
		WWW www = new WWW(serverUrl, form);
		if(!string.IsNullOrEmpty(www.error))
			return;

		// An unknown fbid answers no entry.
		List<object> entries = Util.DeserializeScores(www.text);
		if(entries.Count == 0)
			return;

		Dictionary<string, object> user = entries[0] as Dictionary<string, object>;
		PlayerPrefs.SetString("rank", "" + user["rank"]);
		PlayerPrefs.SetString("gender", "" + user["gender"]);
	}

	public IEnumerator Every3TimesAd()
	{
		ProfileAd();
		yield break;
	}

	public IEnumerator DelayAd()
	{
		// Real time: the run end has time slowed down.
		float endTime = Time.realtimeSinceStartup + 0.5f;
		while(Time.realtimeSinceStartup < endTime)
			yield return null;
		ProfileAd();
	}

	/// <summary>
	/// Counts ad calls and shows an interstitial, with time frozen, on every third one.
	/// </summary>
	public void ProfileAd()
	{
		if(PlayerPrefs.GetInt("RemoveAds") != 0)
			return;

		adCount++;
		if(adCount % 3 == 0)
		{
			Time.timeScale = 0;
			adsObject.SendMessage("ShowInterstitial");
		}
	}

	void InterstitialClosed()
	{
		GameObject otherManager = GameObject.FindGameObjectWithTag("OtherManager");
		if(otherManager != null)
			otherManager.SendMessage("ClosedHeyzapInterstitial");
		else
			Time.timeScale = 1;
	}
}
