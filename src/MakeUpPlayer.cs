/*
 * Runs the main menu scene. It shows the saved bike and rider as active children of the Bikes and
 * Riders objects, scrolls a road behind them, and plays random clips on a timer. The garage Left
 * and Right buttons cycle the bike index with a slide-out, slide-in tween, then read that bike's
 * price from the UnlockedBikes int array in PlayerPrefs, where 0 means owned. OnClickGarage must
 * run before ChangeBike, UnlockBike or the swap coroutine, because it caches the widgets and
 * buttons they use. Animation clips are loaded from Resources only when missing, and their names
 * are built from the current bike's name.
 */
using UnityEngine;
using System.Collections;

public class MakeUpPlayer: MonoBehaviour {
	
	public Texture[] riders;
	public Transform roadTransform;
	/// <summary>
	/// Suffixes that are joined with the bike name and "Bike" or "Char" to form clip names for
	/// AnimationMethod.
	/// </summary>
	public string[] animNames;
	public AudioClip menuMusic;
	
	private Transform allBikes, allRiders;
	private GameObject pickAndGo,priceLabel,unlockButton;
	private GameObject buyCoinsUI;
	private UILabel coinsLabel;
	/// <summary>
	/// bikeIndex is the bike being shown, which can differ from the saved "Bike" key while the
	/// player browses locked bikes.
	/// </summary>
	private int riderIndex,bikeTextureIndex,dressIndex,bikeIndex;
	private Transform mainMenu,updateUI,serverQuitUI;
	
	private Transform currentBike, currentRider;
	
	private string buttonName;
	
	private UIButton leftButton,rightButton;
	
	private void Start()
	{
		if(PlayerPrefs.GetInt("RemoveAds") == 0)
		{
			Singleton<Manager>.Instance.adsObject.SendMessage("ShowBanner");
		}
		
		SoundManager.instance.PlayMenuMusic ();
		Resources.UnloadUnusedAssets();
		Time.timeScale = 1;
		Singleton<Manager>.Instance.currentCoins = 0;
		
		allBikes = GameObject.Find ("Bikes").transform;
		allRiders = GameObject.Find ("Riders").transform;
			
		bikeIndex = PlayerPrefs.GetInt("Bike");
		riderIndex = PlayerPrefs.GetInt("Rider");
		
		// The saved indices are used as child indices without a check. When no key is saved,
		// GetInt returns 0, which is the first child.
		currentBike = allBikes.GetChild(bikeIndex);
		
		currentRider = allRiders.GetChild(riderIndex);

		currentBike.gameObject.SetActive(true);
		currentRider.gameObject.SetActive(true);
		
		// currentBike and currentRider must be set first, because clip names and paths come from
		// the bike's name.
		ResetAnimations();
		
		mainMenu = Camera.main.transform.parent.Find("MainMenu");
		updateUI = Camera.main.transform.parent.Find("VersionUpdate");
		serverQuitUI = Camera.main.transform.parent.Find("ServerQuit");
		Singleton<Manager>.Instance.profilePic = Singleton<Manager>.Instance.FindTransform(mainMenu,"ProfilePic").GetComponent<UITexture>();
		Singleton<Manager>.Instance.LoadPictureAPI(PlayerPrefs.GetString("fbid"),Singleton<Manager>.Instance.profilePic);
		
		// Sends OnClick to the top-scores button, so that panel opens as if it had been tapped.
		mainMenu.Find("TOPSCORESBG").GetComponent<UIButton>().SendMessage("OnClick");
		
		UpdateMainMenu();
		
		if(Singleton<Manager>.Instance.appInfo != null)
		{
			// appInfo values are cast to string. A value of "12" parses to 12 and shows the update
			// popup if appVersion is lower. int.Parse throws if the value is not a number.
			string availableVersion = (string)Singleton<Manager>.Instance.appInfo["E_Android"];
			
			if(Singleton<Manager>.Instance.appVersion < int.Parse(availableVersion))
			{
				updateUI.gameObject.SetActive(true);
				NGUITools.BringForward(updateUI.gameObject);
			}
			
			string serverQuitVal=(string)Singleton<Manager>.Instance.appInfo["Quit"];
			Debug.Log("Server Quit Value"+serverQuitVal);
			if(serverQuitVal.Equals("YES"))
			{
				serverQuitUI.gameObject.SetActive(true);
				NGUITools.BringForward(serverQuitUI.gameObject);
			}
		}
		
		// The first random animation plays after 2 seconds, then every 6 seconds.
		InvokeRepeating("AnimationMethod",2,6);
	}
	
	private void FixedUpdate()
	{
		// Moves the road 1 unit along its local z each physics step. Once its world z passes 110
		// it snaps back to the origin, so the road loops.
		roadTransform.Translate(0,0,1);
		if(roadTransform.position.z > 110)
		{
			roadTransform.position = Vector3.zero;
		}
	}
	
	public void OnClickRiders()
	{
		allRiders.GetChild(riderIndex).gameObject.SetActive(false);
		
		riderIndex++;
		
		// Wraps past the last child back to 0. For example, with 3 riders, index 2 becomes 3 and
		// then 0.
		riderIndex =(riderIndex > allRiders.childCount-1)?0:riderIndex;
				
		currentRider = allRiders.GetChild(riderIndex);
		currentRider.gameObject.SetActive(true);
		ResetAnimations();
		
		// The rider is saved at once, whereas a bike is saved only when it is owned.
		PlayerPrefs.SetInt("Rider",riderIndex);
	}
	
	public void UpdateMainMenu()
	{
		Singleton<Manager>.Instance.FindTransform(mainMenu,"WelcomeRider").GetComponent<UILabel>().text = "WELCOME " + PlayerPrefs.GetString("UserName");
		
		Singleton<Manager>.Instance.FindTransform(mainMenu,"Rank").GetComponent<UILabel>().text = PlayerPrefs.GetString("rank");
		
		// Exactly one of the connect and logout buttons is shown, depending on login state.
		if(FB.IsLoggedIn)
		{
			mainMenu.Find("ConnectToFb").gameObject.SetActive(false);
			mainMenu.Find("Logout").gameObject.SetActive(true);
		}
		else
		{
			mainMenu.Find("ConnectToFb").gameObject.SetActive(true);
			mainMenu.Find("Logout").gameObject.SetActive(false);
		}
	}
	
	public void CloseUpdatePopup(){

		updateUI.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Opens the store page for the running platform. Android and every other platform share one
	/// link.
	/// </summary>
	public void DownloadUpdate(){
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("https://itunes.apple.com/us/app/endless-rash-drive-moto-bike/id1035094733?ls=1&mt=8");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.jalvorio.endlessrash");
		}
		else
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.jalvorio.endlessrash");
		}
	}
	
	public void FacebookLogout()
	{
		FB.Logout();
		// The menu is refreshed right after logout so the connect button shows again.
		UpdateMainMenu();
	}
	
	//Change Bike related functions..........................................
	
	public void ChangeBike()
	{
		 // The pressed button's name picks the direction. "Left" steps back and any other name
		 // steps forward, wrapping at both ends; for example, 0 going left becomes childCount-1.
		 buttonName = UIButton.current.name;
		int bikeIndexBefore = bikeIndex;
		if(buttonName == "Left")
		{
			 bikeIndex--;
			bikeIndex = (bikeIndex < 0)?allBikes.childCount-1:bikeIndex;
		}
		else
		{
			 bikeIndex++;
			bikeIndex = (bikeIndex > allBikes.childCount-1)?0:bikeIndex;
		}
		
		// bikeIndex changes right away, while the shown model only changes after the first second
		// of the coroutine.
		StartCoroutine(ChangeBikeWithAction(bikeIndexBefore,bikeIndex));
	}
	
	IEnumerator ChangeBikeWithAction(int goIndex,int comeIndex)
	{
		// The buttons stay disabled for the whole swap, so taps cannot start overlapping
		// coroutines.
		leftButton.isEnabled = false;
		rightButton.isEnabled = false;
		iTween.MoveTo(allBikes.gameObject,new Vector3(0,0,-7),1);
		iTween.MoveTo(allRiders.gameObject,new Vector3(0,0,-7),1);
		// Waits for the 1-second slide to z -7 before hiding the old bike.
		yield return new WaitForSeconds(1);
		allBikes.GetChild(goIndex).gameObject.SetActive(false);
		currentBike = allBikes.GetChild(comeIndex);
		currentBike.gameObject.SetActive(true);
		
		// Both groups jump to z 14, so the new bike slides in from the far side to rest at z
		// -0.57.
		allBikes.position = new Vector3(0,0,14);
		allRiders.position = new Vector3(0,0,14);
		
		iTween.MoveTo(allBikes.gameObject,new Vector3(0,0,-0.57f),1);
		iTween.MoveTo(allRiders.gameObject,new Vector3(0,0,-0.57f),1);
		
		ResetAnimations();
		
		// A price of 0 marks an owned bike, which is saved as the selection. Any other value is
		// the cost shown beside the unlock button.
		int bikePrice = PlayerPrefsX.GetIntArray("UnlockedBikes")[comeIndex];
		
		if(bikePrice == 0)
		{
			PlayerPrefs.SetInt("Bike",comeIndex);
			pickAndGo.SetActive(true);
			priceLabel.SetActive(false);
			unlockButton.SetActive(false);
			
		}
		else
		{
			pickAndGo.SetActive(false);
			priceLabel.SetActive(true);
			unlockButton.SetActive(true);
			priceLabel.GetComponent<UILabel>().text = string.Empty + bikePrice;
		}
		leftButton.isEnabled = true;
		rightButton.isEnabled = true;
	}
	
	public void UnlockBike()
	{
		int price = PlayerPrefsX.GetIntArray("UnlockedBikes")[bikeIndex];
		// If coins fall short, the buy-coins panel is raised and nothing is changed. Otherwise the
		// price is subtracted and the entry is set to 0 to mark it owned.
		if(PlayerPrefs.GetInt("TotalCoins") < price)
		{
			buyCoinsUI.SetActive(true);
			NGUITools.BringForward(buyCoinsUI);
		}
		else
		{
			int[] unlockedBikes = PlayerPrefsX.GetIntArray("UnlockedBikes");
			
			PlayerPrefs.SetInt("TotalCoins",PlayerPrefs.GetInt("TotalCoins") - unlockedBikes[bikeIndex]);
			coinsLabel.text = string.Empty + PlayerPrefs.GetInt("TotalCoins");
			unlockedBikes[bikeIndex] = 0;
			
			
			PlayerPrefsX.SetIntArray("UnlockedBikes",unlockedBikes);
			pickAndGo.SetActive(true);
			priceLabel.SetActive(false);
			unlockButton.SetActive(false);
			// Once bought, the bike becomes the saved selection, just as browsing onto an owned
			// bike does.
			PlayerPrefs.SetInt("Bike",bikeIndex);
		}
	}
	
	public void OnClickGarage()
	{
		// Caches the garage widgets and the Left and Right buttons. It also hands the coins label
		// to Manager so other code can refresh it.
		Transform garageMenu = Camera.main.transform.parent.Find("GarageMenu");
		pickAndGo = garageMenu.Find("PICK&GO").gameObject;
		priceLabel = garageMenu.Find("Price").gameObject;
		unlockButton = garageMenu.Find("UnlockBike").gameObject;
		coinsLabel = garageMenu.Find("CoinsYouHave").GetComponent<UILabel>();
		coinsLabel.text = string.Empty + PlayerPrefs.GetInt("TotalCoins");
		buyCoinsUI = mainMenu.parent.Find("BuyCoins").gameObject;
		unlockButton.GetComponent<UIButton>().isEnabled = true;
		Singleton<Manager>.Instance.totalCoinsLabel = coinsLabel;
		
		leftButton = garageMenu.Find("Left").GetComponent<UIButton>();
		rightButton = garageMenu.Find("Right").GetComponent<UIButton>();
	}
	
	public void OnClickGarageBack()
	{
		// Leaving the garage while a locked or unsaved bike is shown slides back to the saved
		// bike. bikeIndex is reset right away, before the coroutine swaps the model.
		if(bikeIndex != PlayerPrefs.GetInt("Bike"))
		{
			StartCoroutine(ChangeBikeWithAction(bikeIndex,PlayerPrefs.GetInt("Bike")));
			bikeIndex = PlayerPrefs.GetInt("Bike");
		}
	}
	
	
	private void ResetAnimations()
	{
		// The tire-rotate and middle-idle clips are loaded from Animations/<bike>/Bike and /Char
		// only if the component lacks them. Rider clips are named after the bike, so a rider gains
		// one set for each bike it is shown with.
		if(!currentRider.GetComponent<Animation>()[currentBike.name + "CharMiddleIdle"])
		{
			string riderFilePath = "Animations/" + currentBike.name + "/Char/" + currentBike.name + "CharMiddleIdle";
			
			currentRider.GetComponent<Animation>().AddClip(Resources.Load(riderFilePath) as AnimationClip,currentBike.name + "CharMiddleIdle");
		}
		
		if(!currentBike.GetComponent<Animation>()[currentBike.name + "BikeTiresRotate"])
		{
			string bikeFilePath = "Animations/" + currentBike.name + "/Bike/" + currentBike.name + "BikeTiresRotate";
			currentBike.GetComponent<Animation>().AddClip(Resources.Load(bikeFilePath) as AnimationClip,currentBike.name + "BikeTiresRotate");
		}
		
		currentBike.GetComponent<Animation>().Play(currentBike.name + "BikeTiresRotate");
		currentRider.GetComponent<Animation>().Play(currentBike.name + "CharMiddleIdle") ;
	}
	
	private void AnimationMethod()
	{
		// Picks one suffix for both the bike and the rider, so the two clips match.
		int index = Random.Range(0,animNames.Length);
		string bikeAnimName = currentBike.name + "Bike" + animNames[index];
		string riderAnimName = currentBike.name + "Char" + animNames[index];
		
		if(!currentBike.GetComponent<Animation>()[bikeAnimName])
		{
			string bikeFilePath = "Animations/" + currentBike.name + "/Bike/" + bikeAnimName;
			
			AnimationClip bikeAnimClip = Resources.Load(bikeFilePath) as AnimationClip;
			currentBike.GetComponent<Animation>().AddClip(bikeAnimClip,bikeAnimName);
			// When a clip is added, every state on the component is set to half speed, not only
			// the new one.
			foreach(AnimationState state in currentBike.GetComponent<Animation>())
			{
				state.speed = 0.5f;
			}
		}
		
		if(!currentRider.GetComponent<Animation>()[riderAnimName])
		{
			string riderFilePath = "Animations/" + currentBike.name + "/Char/" + riderAnimName;
			
			AnimationClip riderAnimClip = Resources.Load(riderFilePath) as AnimationClip;
			currentRider.GetComponent<Animation>().AddClip(riderAnimClip,riderAnimName);
			foreach(AnimationState state in currentRider.GetComponent<Animation>())
			{
				state.speed = 0.5f;
			}
		}
		
		currentBike.GetComponent<Animation>().Play(bikeAnimName);
		currentRider.GetComponent<Animation>().Play(riderAnimName);
		// Queues the tire spin to follow the random clip on the bike only. The rider stays on its
		// random clip.
		currentBike.GetComponent<Animation>().PlayQueued(currentBike.name + "BikeTiresRotate");
	}
}
