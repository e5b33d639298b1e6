using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine.Advertisements;

/// <summary>
/// Latest Game script. This script is major part of project it have all functionalities to do.
/// </summary>
public class LatestGameScript : MonoBehaviour {
	/// <summary>
	/// The text clone object.
	/// </summary>
	public GameObject textClone;

	/// <summary>
	/// The high score object.
	/// </summary>
	public GameObject highScoreObject;

	/// <summary>
	/// The shield bar.
	/// </summary>
	GameObject shieldBar;

	/// <summary>
	/// The jet bar.
	/// </summary>
	GameObject jetBar;

	/// <summary>
	/// The magnet bar.
	/// </summary>
	GameObject magnetBar;

	/// <summary>
	/// The save me value.
	/// </summary>
	int saveMeValue=150;

	/// <summary>
	/// The game score.
	/// </summary>
	int gameScore;

	/// <summary>
	/// The distance travelled( miles ).
	/// </summary>
	int distanceTravelled;

	/// <summary>
	/// The boost label.
	/// </summary>
	UILabel boostLabel;

	/// <summary>
	/// The score label.
	/// </summary>
	UILabel scoreLabel;

	/// <summary>
	/// The coin label.
	/// </summary>
	UILabel coinLabel;

	/// <summary>
	/// The score energy indicator.
	/// </summary>
	public UISlider scoreEnergy;

	/// <summary>
	/// The last distance travelled.
	/// </summary>
	float lastDistance;

	/// <summary>
	/// The distance value(meters).
	/// </summary>
	[HideInInspector]
	public float distanceValue;

	/// <summary>
	/// The misiles label.
	/// </summary>
	public UILabel misilesLabel;

	/// <summary>
	/// The jets label.
	/// </summary>
	public UILabel jetsLabel;

	/// <summary>
	/// The jet button.
	/// </summary>
	public UIButton jetButton;

	/// <summary>
	/// The pause time user interface prefab.
	/// </summary>
	public GameObject pauseTimeUI;

	/// <summary>
	/// The playing time user interface prefab.
	/// </summary>
	public GameObject playingTimeUI;

	/// <summary>
	/// The settings user interface prefab.
	/// </summary>
	public GameObject settingsUI;

	/// <summary>
	/// The store user interface prefab.
	/// </summary>
	public GameObject storeUI;

	/// <summary>
	/// The user interface that loads on game is over.
	/// </summary>
	public GameObject outTimeUI;

	/// <summary>
	/// The user interface that allows us to save our self or show high score.
	/// </summary>
	public GameObject saveMeUI;

	/// <summary>
	/// The show high score user interface.
	/// </summary>
	public GameObject showHighScoreUI;

	/// <summary>
	/// The insufficient user interface prefab.
	/// </summary>
	public GameObject insufficientUI;

	/// <summary>
	/// The fb pop up.
	/// </summary>
	public GameObject fbPopup;

	/// <summary>
	/// The video not available script.
	/// </summary>
	public GameObject noVideoAvailable;

	/// <summary>
	/// The no internet prefab.
	/// </summary>
	public GameObject noInternetPanel;

	/// <summary>
	/// The shield destory effect.
	/// </summary>
	public GameObject shieldDestoryEffect;

	/// <summary>
	/// The player child script.
	/// </summary>
	BikeAndPlayer playerChildScript;

	/// <summary>
	/// The game manager instance.
	/// </summary>
	public GameManager gameManagerInstance;

	/// <summary>
	/// A value that decides whether to show ad from network.
	/// </summary>
	int videoAdValue;

	/// <summary>
	/// The counter when game start.
	/// </summary>
	GameObject startCounter;
   
	/// <summary>
	///  For calculating path.
	/// </summary>
	float targetXCuvrve;

	/// <summary>
	///   For calculating path.
	/// </summary>
	float targetYCurve;

	/// <summary>
	/// The boost score value.
	/// </summary>
	int boostScoreValue;

	/// <summary>
	/// The personal best score.
	/// </summary>
	int personalOldScore;

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void  Start (){
		playerChildScript=Singleton<GameThings>.Instance.playerObject.GetComponent<SimpleController>().childInstance;
		SoundManager.instance.PlayRaceMusic();
		videoAdValue=0;
		// Freeing space by unloading the assets;
		Resources.UnloadUnusedAssets();
		// Resume game.
		Time.timeScale=1;
		// Reset the coin count.
		Singleton<Manager>.Instance.currentCoins=0;
		// Reset the score count.
		Singleton<Manager>.Instance.currentGameScore=0;
		// Shield power progress bar game object.
		shieldBar=Singleton<Manager>.Instance.FindTransform(playingTimeUI.transform,"ShieldBar").gameObject;
		// Magnet power progress bar game object.
		magnetBar=Singleton<Manager>.Instance.FindTransform(playingTimeUI.transform,"MagnetBar").gameObject;
		// Jet power progress bar game object.
		jetBar=Singleton<Manager>.Instance.FindTransform(playingTimeUI.transform,"JetBar").gameObject;
		// Score label.
		scoreLabel=Singleton<Manager>.Instance.FindTransform(playingTimeUI.transform,"Score").GetComponent<UILabel>();
		// Coin label.
		coinLabel=Singleton<Manager>.Instance.FindTransform(playingTimeUI.transform,"Coins").GetComponent<UILabel>();
		// UILabel of the boost score value.
		boostLabel=scoreEnergy.transform.Find("BoostValue").GetComponent<UILabel>();
		// The counter game object
		startCounter=playingTimeUI.transform.parent.Find("Counter").gameObject;
		playingTimeUI.GetComponent<TweenAlpha>().PlayForward();
		// Update power label.
		UpdatePowerLabels();
		// CheckForHighScore check if score is more than personal best score
		InvokeRepeating("CheckForHighScore",5f,1f);
		// check for distance travelled.
		InvokeRepeating("CheckForDistanceTravelled",5f,5f);
	}

	/// <summary>
	/// Checks for high score and play some display the sound.
	/// </summary>
	void CheckForHighScore(){
		// A stored best of 0 means no earlier run, so the first run never announces a high score.
		// The invoke is cancelled after one announcement so it plays once per life.
		if(gameScore>PlayerPrefs.GetInt("PersonalBestScore")&&PlayerPrefs.GetInt("PersonalBestScore")!=0){
			SoundManager.instance.PlayHighScoreSound();
			// IEnumerator which can display any text passed  for 2 secs.
			StartCoroutine(DisplayText("Highscore"));
			CancelInvoke("CheckForHighScore");
		}
	}

	/// <summary>
	/// Checks for distance travelled and display the miles.
	/// </summary>
	void CheckForDistanceTravelled(){
		// Integer division: 2600 meters gives 5. The cast applies to distanceValue before
		// dividing, so the fraction is dropped first.
		distanceTravelled=(int)distanceValue/500;
		// Fires only on an exact step of 5 since the last shown milestone; if the check skips a
		// step (for example 4 to 11), later steps are measured from the stale lastDistance and the
		// exact match may never come again.
		if(distanceTravelled-lastDistance==5){
			StartCoroutine(DisplayText(distanceTravelled+"miles"));
			lastDistance=distanceTravelled;
		}
	}

	/// <summary>
	/// Fixed the update with time. This will incremented the score.
	/// </summary>
	void FixedUpdate () {
		// Score and labels freeze while paused; a frozen timeScale alone would not stop this,
		// since the pause flag is checked directly.
		if(Singleton<GameThings>.Instance.gamePaused){
			return;
		}
		// Display the score.
		scoreLabel.text=""+gameScore;
		// Display the updated coin count.
		coinLabel.text=""+Singleton<Manager>.Instance.currentCoins;
		gameScore=gameScore+1;// score without any boost power.
		gameScore=gameScore+boostScoreValue; // Score after boost(If the player survive more than 5 boost will the no of boost incremented and it is added to the game score)
		// With distanceTravelled at 50, each fixed step adds 1 + boostScoreValue + 2 points, so
		// the score grows with the physics rate, not with frame rate.
		gameScore=gameScore+distanceTravelled/25; // Increment the score after the fixed distance travelled
		Singleton<Manager>.Instance.currentGameScore=gameScore;
	}

	/// <summary>
	/// Boosts the score.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void BoostScoreMethod(bool flag){
		// flag used to decide whether to increment the boost value or decrement the boost value.
		if(flag){
			// MAx no. of boost value will be < 5.
			if(boostScoreValue<5){
				//1 per sec
				scoreEnergy.value=scoreEnergy.value+Time.deltaTime;//1
				// The slider fills in about one second per boost level; at the fifth level it is
				// left full rather than reset, which marks the maximum.
				if(scoreEnergy.value>=1){
					boostScoreValue++;//gives me the score
					if(boostScoreValue<5){
						scoreEnergy.value=0;
					}
				}
			}
		}else{
			//if max no of boost value  is 0 don't decrease
			if(boostScoreValue>0){
				//2 per sec
				scoreEnergy.value=scoreEnergy.value-2*Time.deltaTime; // 0
				// Draining runs at twice the fill rate, half a second per level; at zero it is
				// left empty so the bar and the label agree.
				if(scoreEnergy.value<=0){
					boostScoreValue--;
					if(boostScoreValue>0){
						scoreEnergy.value=1;
					}
				}
			}
		}
		boostLabel.text=""+boostScoreValue;
	}

	/// <summary>
	/// Starts the jet power pack.
	/// </summary>
	public void StartJetPower(){
		int tempJetValue=PlayerPrefs.GetInt("Jets");
		// Reduce the no of jet pack count by -1 each time player jump.
		if(tempJetValue>0){
			Singleton<GameThings>.Instance.playerObject.Find("ParticleEmitters").gameObject.SetActive(false);
			SoundManager.instance.PlayJetClip();
			PlayerPrefs.SetInt("Jets",--tempJetValue);
			jetsLabel.text=""+tempJetValue;
			jetButton.isEnabled=false;
			jetBar.SetActive(true);
			StartCoroutine(ReduceProgress(jetBar.GetComponent<UISprite>()));
			playerChildScript.FlyAnimation();
		}
	}

	/// <summary>
	/// Raises the click on save me event.
	/// </summary>
	public void OnClickSaveMe(){
		// Every 3rd time display full screen ad
		StartCoroutine(Singleton<Manager>.Instance.Every3TimesAd());
		int tempTotalCoins=PlayerPrefs.GetInt("TotalCoins");
		// A revive costs saveMeValue (150). Saved coins and coins from this run are pooled. For
		// example, 100 saved and 80 earned gives 180, which is enough.
		if(tempTotalCoins+Singleton<Manager>.Instance.currentCoins<saveMeValue){
			insufficientUI.SetActive(true);
		}else{
			// If saved coins alone are short, the saved balance is zeroed and the rest comes from
			// this run's coins. With 100 saved and 80 earned, the run keeps 30. ShowOutScreen
			// later adds currentCoins to TotalCoins, so this keeps the totals consistent.
			if(tempTotalCoins<saveMeValue){
				Singleton<Manager>.Instance.currentCoins+=tempTotalCoins;
				Singleton<Manager>.Instance.currentCoins-=saveMeValue;
				PlayerPrefs.SetInt("TotalCoins",0);
			}else{
				PlayerPrefs.SetInt("TotalCoins",tempTotalCoins-saveMeValue);
			}
			SaveMethod();
		}
	}

	/// <summary>
	/// Save me function
	/// </summary>
	public void SaveMethod(){
		// Undoes the 0.2 slow motion set in OutMethod, so the Invoke delay below runs in normal
		// time.
		Time.timeScale=1;
		Singleton<GameThings>.Instance.DisableAllObstacles();
		Singleton<GameThings>.Instance.playerObject.Find("ParticleEmitters").gameObject.SetActive(true);
		saveMeUI.GetComponent<UIPanel>().alpha=0;
		for(int i=0;i<saveMeUI.transform.childCount;i++){
			GameObject child=saveMeUI.transform.GetChild(i).gameObject;
			// CameraImage is left active while every other child is hidden.
			if(child.name!="CameraImage"){
				child.SetActive(false);
			}
		}
		saveMeUI.transform.Find("SaveOptions").gameObject.SetActive(false);
		saveMeUI.SetActive(false);
		// The rebirth and counter are delayed so the revive UI can fade first. DoItWithDelay then
		// sets timeScale to 0 until the counter finishes.
		Invoke("DoItWithDelay",0.5f);
		Singleton<GameThings>.Instance.playerObject.gameObject.SetActive(true);
		// If current game score is less than personal best then restart the column to check high score.
		if(gameScore<PlayerPrefs.GetInt("PersonalBestScore")){
			InvokeRepeating("CheckForHighScore",5f,1f);
		}
		// 	always check for distance travelled.
		InvokeRepeating("CheckForDistanceTravelled",5f,5f);
	}

	/// <summary>
	/// Do it with delay.
	/// </summary>
	void DoItWithDelay(){
		Singleton<GameThings>.Instance.gamePaused=false;
		Singleton<GameThings>.Instance.forSaveMe=false;
		playerChildScript.ReBirthMethod();
		// Time is frozen while the start counter runs; CountingComplete resumes the music and UI
		// when it ends.
		Time.timeScale=0;
		playingTimeUI.transform.parent.Find("Counter").gameObject.SetActive(true);
		// Restores run gravity of 50, after OutMethod dropped it to 10 for the crash fall.
		Physics.gravity=Vector3.down*50;//restoreGravity
	
	}

	/// <summary>
	/// IEnumerator Coroutine.
	/// </summary>
	/// <returns>The after delay.</returns>
	IEnumerator ShowAfterDelay(){
		// This wait is scaled by the 0.2 timeScale set in OutMethod, so it lasts about five real
		// seconds before the save button appears.
		yield return new WaitForSeconds(1f);
		Time.timeScale=1;
		Transform saveButton=saveMeUI.transform.Find("SaveMeButton");
		saveButton.gameObject.SetActive(true);
		StartCoroutine(ReduceProgress(saveButton.Find("SaveProgress").GetComponent<UISprite>()));
	}

	/// <summary>
	/// Raises the click on save button event.
	/// </summary>
	public void OnClickSaveButton(){
		UIButton.current.gameObject.SetActive(false);
		Transform saveOptions=saveMeUI.transform.Find("SaveOptions");
		saveOptions.gameObject.SetActive(true);
		saveOptions.Find("totalcoins").GetComponent<UILabel>().text=""+(Singleton<Manager>.Instance.currentCoins+PlayerPrefs.GetInt("TotalCoins"));
	}

	/// <summary>
	/// Raises the click on close save options event.
	/// </summary>
	public void OnClickCloseSaveOptions(){
		playingTimeUI.SetActive(false);

		saveMeUI.SetActive(false);
		// doesn't save the player from death so move to end screen
		if(gameScore>personalOldScore && personalOldScore!=0){
			showHighScoreUI.SetActive(true);
			highScoreObject.SetActive(true);
		}else{
			ShowOutScreen();
			// highScoreObject is destroyed in this branch, so it can only be shown once.
			Destroy(highScoreObject);
		}
	}

	/// <summary>
	/// Submits the score to fb.
	/// </summary>
	public void SubmitScoreToFb(){

		if (FB.IsLoggedIn) {
			Dictionary<string, string> scores = new Dictionary<string, string> ();
			scores ["score"] = Singleton<Manager>.Instance.myHighScore.ToString ();
			FB.API ("/me/scores",Facebook.HttpMethod.POST, r => {Util.Log("Result: submitted to fb " + r.Text); }, scores);
		}
		// A stored fbid longer than one character is taken as a linked account.
		if(PlayerPrefs.GetString("fbid").Length>1){
			Singleton<Manager>.Instance.UpdateIxlelinServer();
		}
	}

	/// <summary>
	/// Calling this method will activate all power related game objects and other UI's during game
	/// </summary>
	public void OutMethod(){

		// Ignores crashes while paused, so a collision during pause cannot end the run.
		if(Singleton<GameThings>.Instance.gamePaused){
			return;
		}

		//To disable the flight animation
		Singleton<GameThings>.Instance.forSaveMe=true;
		playerChildScript.AccidentEffect();
		if(magnetBar.activeInHierarchy){
			magnetBar.GetComponent<UISprite>().fillAmount=0;
		}
		if(shieldBar.activeInHierarchy){
			shieldBar.GetComponent<UISprite>().fillAmount=0;
		}

		//To stop particle emmiter that generating air after we removed
		Singleton<GameThings>.Instance.playerObject.Find("GunPrefab").gameObject.SetActive(false);
		Singleton<GameThings>.Instance.playerObject.Find("ParticleEmitters").gameObject.SetActive(false);
		SoundManager.instance.PlayAccidentSound();
		//Applying gravity so the play fall on the ground
		Physics.gravity=Vector3.down*10;
		//Free unused assets
		Resources.UnloadUnusedAssets();
		//Save the best score
		Singleton<Manager>.Instance.myHighScore=Mathf.Max(Singleton<Manager>.Instance.myHighScore,gameScore);
		// The old best must be read before it is overwritten on the next line;
		// OnClickCloseSaveOptions relies on it.
		personalOldScore=PlayerPrefs.GetInt("PersonalBestScore");
		PlayerPrefs.SetInt("PersonalBestScore",Mathf.Max(gameScore,PlayerPrefs.GetInt("PersonalBestScore")));
		PlayerPrefs.SetInt("Miles",Mathf.Max(distanceTravelled,PlayerPrefs.GetInt("Miles")));
		SubmitScoreToFb();
		//slowdown
		Time.timeScale=0.2f;

		//Shake effect		
		iTween.ShakeRotation(Camera.main.gameObject,new Vector3(2,2,2),.25f);
		saveMeUI.SetActive(true);
		Singleton<Manager>.Instance.totalCoinsLabel=Singleton<Manager>.Instance.FindTransform(saveMeUI.transform,"totalcoins").GetComponent<UILabel>();
		StartCoroutine(ShowAfterDelay());
		TweenAlpha.Begin(saveMeUI,0.5f,1);
		playingTimeUI.GetComponent<TweenAlpha>().PlayReverse();
		// Stops both repeating checks. SaveMethod re-registers them after a revive.
		CancelInvoke();
	}

	/// <summary>
	/// Timer calculation function , based upon the time actions are performed
	/// </summary>
	/// <returns>The progress.</returns>
	/// <param name="myProgress">My progress.</param>
	IEnumerator ReduceProgress(UISprite myProgress){
		// Power bars empty in 10 seconds of scaled time; the save progress empties in 6 and is
		// refilled first.
		float divideBy=10;
		if(myProgress.gameObject.name=="SaveProgress"){
			myProgress.fillAmount=1;
			divideBy=6;
		}
		do{
			myProgress.fillAmount-=Time.deltaTime/divideBy;
			yield return null;
		}while(myProgress.fillAmount>0 && myProgress.gameObject.activeInHierarchy);
		switch (myProgress.gameObject.name) {
		case "MagnetBar":
			magnetBar.SetActive(false);
			Singleton<GameThings>.Instance.playerObject.Find("Magnet").gameObject.SetActive(false);
			break;
		case "ShieldBar":
			//Enable jet button after using shield power
			jetButton.enabled=true;
			shieldBar.SetActive(false);
			Singleton<GameThings>.Instance.shield=false;
			Singleton<GameThings>.Instance.playerObject.Find("Shield").gameObject.SetActive(false);
			break;
		case "JetBar":
			Singleton<GameThings>.Instance.playerObject.Find("ParticleEmitters").gameObject.SetActive(true);
			jetButton.isEnabled=true;
			jetBar.SetActive(false);
			playerChildScript.StopFlyAnimation();
			break;
		case "SaveProgress":
			// Closes the save offer only when the timer truly ran out and no insufficient-coins or
			// no-video popup is covering it.
			if(myProgress.fillAmount==0 && !insufficientUI.activeInHierarchy && !noVideoAvailable.activeInHierarchy){
				OnClickCloseSaveOptions();
			}
			break;
		}
		// Refilled so the bar starts full the next time it is activated.
		myProgress.fillAmount=1;
	}

	/// <summary>
	/// Method which clears lot of things and load new
	/// </summary>
	public void ShowOutScreen(){
		//Reset near by other vehicles
		CancelInvoke();
		// To get expected coin results in out screen
		Singleton<GameThings>.Instance.nearByOpponents.Clear();
		Singleton<GameThings>.Instance.gameObstacles.Clear();
		Singleton<GameThings>.Instance.pathPoints.Clear();
		Singleton<GameThings>.Instance.nearByOpponents.TrimExcess();
		Singleton<GameThings>.Instance.gameObstacles.TrimExcess();
		Singleton<GameThings>.Instance.pathPoints.TrimExcess();

		//Reset near by coins
		gameManagerInstance.bulletList.Clear();
		gameManagerInstance.coinsList.Clear();
		gameManagerInstance.opponentsList.Clear();
		gameManagerInstance.bulletList.TrimExcess();
		gameManagerInstance.coinsList.TrimExcess();
		gameManagerInstance.opponentsList.TrimExcess();
		//some heavy stuff is there to destroy this can cause lag
		Destroy(Singleton<GameThings>.Instance.playerObject.gameObject);
		Destroy(GameObject.Find("DynamicThings"));

		//Replace total coins with temporary coins that we get in a game.
		PlayerPrefs.SetInt("TotalCoins",PlayerPrefs.GetInt("TotalCoins")+Singleton<Manager>.Instance.currentCoins);
		Destroy(showHighScoreUI);
		Destroy(saveMeUI);
		Destroy(playingTimeUI);
		Destroy(settingsUI);
		Destroy(pauseTimeUI);
		outTimeUI.SetActive(true);
		outTimeUI.GetComponent<TweenAlpha>().PlayForward();
		//To show the profile pic,personal best,coins and score
		Singleton<Manager>.Instance.profilePic=Singleton<Manager>.Instance.FindTransform(outTimeUI.transform,"ProfilePic").GetComponent<UITexture>();
		Singleton<Manager>.Instance.LoadPictureAPI(PlayerPrefs.GetString("fbid"),Singleton<Manager>.Instance.profilePic);
		Singleton<Manager>.Instance.FindTransform(outTimeUI.transform,"RankValue").GetComponent<UILabel>().text=""+Singleton<Manager>.Instance.currentRank;
		Singleton<Manager>.Instance.FindTransform(outTimeUI.transform,"TotalCoins").GetComponent<UILabel>().text=""+PlayerPrefs.GetInt("TotalCoins");
		Singleton<Manager>.Instance.FindTransform(outTimeUI.transform,"CoinsValue").GetComponent<UILabel>().text=""+Singleton<Manager>.Instance.currentCoins;
		Singleton<Manager>.Instance.FindTransform(outTimeUI.transform,"ScoreValue").GetComponent<UILabel>().text=""+gameScore;
		// Ask to connect to fb.
		if(!FB.IsLoggedIn){
			fbPopup.SetActive(true);
		}
		// Stops bar and save-progress coroutines, so no cleanup from ReduceProgress runs after the
		// UI it touches is destroyed.
		StopAllCoroutines();
		Invoke("AfterTime",1f);
		StartCoroutine(Singleton<Manager>.Instance.DelayAd());
		UIButton backButton=Singleton<Manager>.Instance.FindTransform(storeUI.transform,"Back").GetComponent<UIButton>();
		// Set replaces any earlier handler, so repeated calls do not stack listeners.
		EventDelegate.Set(backButton.onClick , delegate(){
			outTimeUI.GetComponent<TweenPosition>().PlayForward();
			outTimeUI.GetComponent<TweenAlpha>().PlayForward();
			storeUI.GetComponent<TweenPosition>().PlayReverse();
			storeUI.GetComponent<TweenAlpha>().PlayReverse();
			GameObject GameController=GameObject.FindGameObjectWithTag("GameController");
			GameController.GetComponent<UtilX>().BringForward(outTimeUI);
			GameController.GetComponent<UtilX>().PushBack(storeUI);
		});
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Automatically clicks the Global button.
	/// </summary>
	void AfterTime(){
		outTimeUI.transform.Find("Global").GetComponent<UIButton>().SendMessage("OnClick");
	}

	/// <summary>
	/// Raises the click on F.b pop up close event.
	/// </summary>
	public void OnClickFbPopUpClose(){
		fbPopup.SetActive(false);
		SubmitScoreToFb();
	}
	
	/// <summary>
	/// Raises the click on pause event.
	/// </summary>
	public void OnClickPause(){
		Singleton<GameThings>.Instance.gamePaused=true;
		SoundManager.instance.PlayPauseClip();
		SoundManager.instance.PlayMenuMusic();
		// When the counter is running or time is frozen, the music and pause flag still change but
		// the pause screen is not filled in.
		if(playingTimeUI.transform.parent.Find("Counter").gameObject.activeInHierarchy || Time.timeScale==0){
			return;
		}
		Singleton<Manager>.Instance.LoadPictureAPI(PlayerPrefs.GetString("fbid"),pauseTimeUI.transform.Find("ProfilePic").GetComponent<UITexture>());
		//We can resume
		Time.timeScale=0;
		Singleton<Manager>.Instance.FindTransform(pauseTimeUI.transform,"UserName").GetComponent<UILabel>().text=""+Singleton<Manager>.Instance.userName;
		Singleton<Manager>.Instance.FindTransform(pauseTimeUI.transform,"Score").GetComponent<UILabel>().text=""+gameScore;
		Singleton<Manager>.Instance.FindTransform(pauseTimeUI.transform,"Coins").GetComponent<UILabel>().text=""+Singleton<Manager>.Instance.currentCoins;
		// Same 500 meters per mile as CheckForDistanceTravelled, but kept fractional. For example,
		// 1234 meters shows as 2.47 miles.
		Singleton<Manager>.Instance.FindTransform(pauseTimeUI.transform,"DistanceTravelled").GetComponent<UILabel>().text=""+Math.Round(distanceValue/500,2)+" MILES";
	}
	
	/// <summary>
	/// Raises the click on resume event.
	/// </summary>
	public void OnClickResume(){
		Singleton<GameThings>.Instance.gamePaused=false;
		playingTimeUI.transform.parent.Find("Counter").gameObject.SetActive(true);
		UpdatePowerLabels();
	}

	/// <summary>
	/// Raises the click on insufficient close event.
	/// </summary>
	public void OnClickInsufficientClose(){
		insufficientUI.SetActive(false);
		saveMeUI.SetActive(true);
		Singleton<Manager>.Instance.FindTransform(saveMeUI.transform,"totalcoins").GetComponent<UILabel>().text=""+(Singleton<Manager>.Instance.currentCoins+PlayerPrefs.GetInt("TotalCoins"));
		// Restarts the save countdown from full; other coroutines stop too, including running
		// power bars.
		StopAllCoroutines();
		StartCoroutine(ReduceProgress(Singleton<Manager>.Instance.FindTransform(saveMeUI.transform,"SaveProgress").GetComponent<UISprite>()));
	}

	/// <summary>
	/// Countings the complete.
	/// </summary>
	public void CountingComplete(){
		SoundManager.instance.PlayResumeClip();
		playingTimeUI.GetComponent<TweenAlpha>().PlayForward();
		SoundManager.instance.PlayRaceMusic();
	}

	/// <summary>
	/// IEnumerator Coroutine which displays the miles that we travelled or highscore.
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="textToDisplay">Text to display.</param>
	public IEnumerator DisplayText(string textToDisplay){
		textClone.GetComponent<UILabel>().text=textToDisplay;
		textClone.GetComponent<TweenPosition>().PlayForward();
		textClone.GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(2f);
		textClone.GetComponent<TweenPosition>().PlayReverse();
		textClone.GetComponent<TweenAlpha>().PlayReverse();
	}

	/// <summary>
	/// Closes the text which we mentioned in no video available.
	/// </summary>
	public void CloseNoVideoAvail(){
		if(!outTimeUI.activeInHierarchy){
			noVideoAvailable.SetActive(false);
			if(!Singleton<GameThings>.Instance.gamePaused){
				saveMeUI.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Fills the save me progress.
	/// </summary>
	void FillSaveMeProgress(){
		Singleton<Manager>.Instance.FindTransform(saveMeUI.transform,"SaveProgress").GetComponent<UISprite>().fillAmount=1;
	}

	/// <summary>
	/// Updates the power labels (no of jets,no of misiles)
	/// </summary>
	public void UpdatePowerLabels(){
		jetsLabel.text=""+PlayerPrefs.GetInt("Jets");
		misilesLabel.text=""+PlayerPrefs.GetInt("Misiles");
	}

	/// <summary>
	/// Power the method by passing parameter name.
	/// </summary>
	/// <param name="name">Name.</param>
	public void PowerMethod(string name){
		switch (name){
		case "Magnet":
			StartCoroutine(DisplayText("Yeah.. It's Magnet"));
			// Picking up a power that is already active only refills its bar. Starting a second
			// coroutine would drain it twice as fast.
			if(magnetBar.activeInHierarchy){
				magnetBar.GetComponent<UISprite>().fillAmount=1;
			}else{
				magnetBar.SetActive(true);
				Singleton<GameThings>.Instance.playerObject.Find("Magnet").gameObject.SetActive(true);
				StartCoroutine(ReduceProgress(magnetBar.GetComponent<UISprite>()));
			}
			break;
		case "Bullets":
			int tempMisilesValue=PlayerPrefs.GetInt("Misiles");
			tempMisilesValue=tempMisilesValue+2;
			PlayerPrefs.SetInt("Misiles",tempMisilesValue);
			misilesLabel.text=""+tempMisilesValue;
			StartCoroutine(DisplayText("+2 Bullets"));
			break;
		case "Shield":
			// Jet is blocked while the shield runs; the ShieldBar cleanup re-enables it.
			jetButton.enabled=false;
			StartCoroutine(DisplayText("Hurrey... Super Shield"));
			Singleton<GameThings>.Instance.playerObject.Find("Shield").gameObject.SetActive(true);
			if(shieldBar.activeInHierarchy){
				shieldBar.GetComponent<UISprite>().fillAmount=1;
			}else{
				Singleton<GameThings>.Instance.shield=true;
				shieldBar.SetActive(true);
				StartCoroutine(ReduceProgress(shieldBar.GetComponent<UISprite>()));
			}
			break;
		case "Jet":
			int tempJetValue=PlayerPrefs.GetInt("Jets");
			PlayerPrefs.SetInt("Jets",++tempJetValue);
			jetsLabel.text=""+tempJetValue;
			StartCoroutine(DisplayText("+1 Jetpack"));
			break;
		}
	}

	/// <summary>
	/// Show the video ad on button click.
	/// </summary>
	public void ShowVideoAd(){
		// A null appInfo is treated as no connection; the save countdown is stopped so the run
		// does not end behind the panel.
		if(Singleton<Manager>.Instance.appInfo==null){
			StopAllCoroutines();
			NGUITools.BringForward(noInternetPanel);
			noInternetPanel.GetComponent<TweenPosition>().PlayForward();
			noInternetPanel.GetComponent<TweenAlpha>().PlayForward();
			return;
		}
		// Stops the repeating checks while an ad plays.
		CancelInvoke();
		// If no video is available, try the other networks till end of queue and then show no video is available.
		int networkCount=0;
		while(true){
			// Post-increment rotates the starting network between calls. Case 2, and a video shown
			// by case 1, reset it to 0, so the next call starts at case 0 again.
			switch(videoAdValue++){
			case 0:
				string zoneId="YOUR_ADCOLONY_ZONE_ID";
				if(AdColony.IsV4VCAvailable(zoneId)){
					AdColony.ShowV4VC(false, zoneId);
				}else if(networkCount==2){
					ShowNoVideoAvailable();
				}else{
					networkCount++;
					continue;
				}
				break ;
			case 1:
				if(Advertisement.IsReady("saveMeVideo")){
					videoAdValue=0;
					Advertisement.Show("saveMeVideo",new ShowOptions{
						resultCallback = (result) => {
							// Only a finished video revives the player; a skipped or failed video
							// leaves the save screen up.
							if (result == ShowResult.Finished) {
								Singleton<Manager>.Instance.DisplayAlert("Enjoy the ride again!");
								SaveMethod();
							} 
						}
					});
				}else if(networkCount==2){
					ShowNoVideoAvailable();
				}else{
					networkCount++;
					 continue;
				}
				break ;
			case 2:
				videoAdValue=0;
				if(HZIncentivizedAd.isAvailable("")){
					HZIncentivizedAd.show("");
					HZIncentivizedAd.fetch("");
				}else if(networkCount==2){
					ShowNoVideoAvailable();
				}else{
					networkCount++;
					continue;
				}
				break ;
			default:
				break ;
			}
			break;
		}
	}

	/// <summary>
	/// Shows the no video available.
	/// </summary>
	void ShowNoVideoAvailable(){
		noVideoAvailable.SetActive(true);
		// Records the real-time stamp, which is unaffected by timeScale, for DeactiveWithDelay to
		// measure from.
		noVideoAvailable.GetComponent<DeactiveWithDelay>().deactiveTime=Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Closes the no internet.
	/// </summary>
	public void CloseNoInternet(){
		if(!outTimeUI.activeInHierarchy){
			StartCoroutine(ReduceProgress(Singleton<Manager>.Instance.FindTransform(saveMeUI.transform,"SaveProgress").GetComponent<UISprite>()));
		}
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	void OnApplicationPause(bool pauseStatus) {
		// checking because of sometimes gameplaying canvas will became null automaticallay.
		if(playingTimeUI==null){
			return;
		}
		// Backgrounding during play, or at any time while the counter runs, triggers the in-game
		// Back button. The counter is hidden so a return does not resume by itself.
		if((pauseStatus && playingTimeUI.GetComponent<UIPanel>().alpha!=0) || startCounter.activeInHierarchy){
			Singleton<Manager>.Instance.FindTransform(playingTimeUI.transform,"Back").SendMessage("OnClick");
			startCounter.SetActive(false);
		}
	}

	/// <summary>
	/// Closeds the heyzap interstitial.
	/// </summary>
	public void ClosedHeyzapInterstitial(){
		// Restores time after an interstitial ad only if the pause screen is absent or hidden.
		if(pauseTimeUI==null || pauseTimeUI.GetComponent<UIPanel>().alpha==0){
			Time.timeScale=1;
		}
	}
}
