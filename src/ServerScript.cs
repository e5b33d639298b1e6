/*
 * Drives the leaderboard, friend-score, profile and friend-invite panels of an NGUI menu. It talks
 * to a score server by WWW form posts and to Facebook through the FB SDK. A score page request
 * feeds the WaitForRequest coroutine, which builds one row per entry and rewires the grid's "more"
 * button to fetch the next page; ScrollViewLoadMoreData presses that button when the scroll bar
 * reaches its end. Each row's button is renamed to its Facebook id, so the profile handlers can
 * read the id back from UIButton.current. For invites, the Manager singleton's invitable list
 * carries a "selected" flag per friend, inviteCount mirrors how many flags are set, and
 * InviteFriendsMethod sends them in batches of 50 whose callbacks pay out coins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerScript : MonoBehaviour {
	/// <summary>
	/// Endpoint for leaderboard page requests only; the profile lookups post to the Manager
	/// singleton's serverUrl instead.
	/// </summary>
	public string serverUrl = "http://ixlelin.example/WelriviaData/games/stunt2race/helper.php";
	public string picURL = "http://graph.facebook.com";
	/// <summary>
	/// The page size also selects the view: WaitForRequest compares limit with this value and
	/// limit_learderboard to tell the top-10 panel from the full leaderboard, so the two values are
	/// the only thing that separates them.
	/// </summary>
	public int limit_top10 = 10;
	public int limit_learderboard = 50;
	public int startIndex = 0;
	/// <summary>
	/// Offset in the invitable list of the next chunk of 100 rows; reset to 0 on each opening and
	/// raised by 100 in OnScrollInviteFriends before the next chunk is built.
	/// </summary>
	public int inviteIndex = 0;

	public GameObject top10Block;
	public GameObject leaderBoardBlock;
	public GameObject lbShowMore;

	public Transform userProfile;
	public Transform noInternetPanel;
	public Transform inviteFriends;

	public GameObject textBlock;
	public GameObject userTextBlock;
	public Texture defaultPic;
	public LatestGameScript otherManager;
	public GameObject inviteFrndBlockPrefab;
	
	/// <summary>
	/// Count of friends whose "selected" flag is "True"; it sizes the id array in
	/// InviteFriendsMethod and drives the reward label.
	/// </summary>
	int inviteCount;
	Transform inviteTable;
	UIToggle checkAllToggle;
	
	/// <summary>
	/// Friend entries included in the last send; a successful request removes them from the stored
	/// list so they are not offered again.
	/// </summary>
	List<object> deleteFrnd;
	/// <summary>
	/// Requests sent but not yet answered: raised once per batch and lowered in appRequestCallback,
	/// so zero there means every batch of a send has replied.
	/// </summary>
	int invitationCount = 0;

	/// <summary>
	/// Posts one page request and hands the WWW to WaitForRequest, which fills the grid when the
	/// answer arrives.
	/// </summary>
	public void GetScoresFromIxlelin(GameObject scoreBlockPrefab, Transform scrollView, Transform loading, Transform backPanel, int strtIndex, int limit) {
		Transform grid = scrollView.Find("Grid");
		// The grid is re-laid out even when no request follows, so rows already loaded are
		// positioned correctly when the panel is reopened.
		grid.GetComponent<UIGrid>().repositionNow = true;
		// A first-page call on a grid that already holds more than two children (rows beyond the
		// fixed ones) is taken as already loaded and is not fetched again; later pages (strtIndex
		// > 0) always go through.
		if(grid.childCount > 2 && strtIndex == 0)
				return;
		
		bool showPlatform = false;
		
		// Only the full leaderboard shows each player's platform and hides the connect prompt.
		if(limit == limit_learderboard){
			scrollView.Find("ConnectInternet").gameObject.SetActive(false);
			showPlatform = true;
		}

		loading.gameObject.SetActive(true);

		WWWForm form = new WWWForm();
		form.AddField("function", "getScoresNew");	
		form.AddField("key", Singleton<Manager>.Instance.myAppKey);
		form.AddField("startIndex", ""+strtIndex);
		form.AddField("limit", ""+limit);
		
		WWW www = new WWW(serverUrl, form);
		StartCoroutine(WaitForRequest(scoreBlockPrefab, www, scrollView, loading, backPanel, showPlatform, strtIndex, limit));
	}

	/// <summary>
	/// Waits for the score page, then for each entry builds a row through Manager.CreateScoreBlock,
	/// wires its profile click and picture load, and re-points the "more" button at the next page.
	/// </summary>
	IEnumerator WaitForRequest(GameObject scoreBlockPrefab, WWW www, Transform scrollView, Transform loading, Transform backPanel, bool showPlatform, int strtIndex, int limit) {
		yield return www;
			// check for errors
			if (www.error == null)
			{
		     	Debug.Log(Singleton<Manager>.Instance.serverUrl + "?function=getScores");

				Transform grid = scrollView.Find("Grid");

                 List<object> entries = Util.DeserializeScores(www.text);
				foreach (Dictionary<string, object> entry in entries) {

						string fbid = entry["fbid"] as string;
						string name = entry["name"] as string;
						string score = entry["score"] as string;
						string rank = entry["rank"] as string;
						string os = entry["os"] as string;

		                // An empty answer switches to the no-internet panel and stops building
		                // rows.
		                if(www.text == string.Empty){
			                scrollView.gameObject.SetActive(false);
			                noInternetPanel.gameObject.SetActive(true);
			                loading.gameObject.SetActive(false);
			                break;
		                }
		                else{
							scrollView.gameObject.SetActive(true);
			                noInternetPanel.gameObject.SetActive(false);
		                }

		                // An empty rank on the leaderboard marks the end of the players: the end
		                // note is shown and the "more" button is given an empty handler so
		                // scrolling no longer fetches.
		                if(rank == string.Empty && limit == limit_learderboard){
							scrollView.Find("ConnectInternet").gameObject.SetActive(false);
			                scrollView.Find("EndOfPlayers").gameObject.SetActive(true);
			                EventDelegate.Set(grid.Find("more").Find("Button").GetComponent<UIButton>().onClick, delegate() { } );
			                break;
		                }

		                // In the top-10 view, when friends is not clicked, a "my rank" line is
		                // added for the user's own entry in the result.
		                if(limit == limit_top10 && Singleton<GameThings>.Instance.friendsClicked == false && fbid == PlayerPrefs.GetString("fbid")){
			                // The label template's text is set before cloning, so the copy
			                // parented under "My rank" carries the user's rank and score.
			                textBlock.GetComponent<UILabel>().text = "MY RANK IS -"+entry["rank"]+"  SCORE- " + entry["score"];
			                GameObject myRankText = (GameObject)Instantiate(textBlock);
							myRankText.transform.parent = scrollView.Find("My rank");
			
							myRankText.transform.localScale = Vector3.one;
							myRankText.transform.localPosition = Vector3.zero;
							myRankText.SetActive(true);
		                }

						// int.Parse throws on a rank that is not a number; the empty rank that
						// ends the list is caught above only for the leaderboard view.
						Transform block = Singleton<Manager>.Instance.CreateScoreBlock(scoreBlockPrefab, grid, int.Parse(rank), name, score, os, showPlatform);

						UIButton newButton = block.Find("Button").GetComponent<UIButton>();
						// The button is renamed to the player's Facebook id because OnClickProfile
						// reads the id back from UIButton.current.name.
						newButton.gameObject.name = fbid;

							// Clicking a row swaps the current panel for the profile panel,
							// rewires the profile's Back button to swap them back, and starts the
							// profile lookup.
							EventDelegate.Set(newButton.onClick, delegate() {
								PanelForwardAnimation(userProfile);
								PanelBackwardAnimation(backPanel);

								Singleton<Manager>.Instance.ProfileAd();
								UIButton backNewButton = Singleton<Manager>.Instance.FindTransform(userProfile, "Back").GetComponent<UIButton>();
								EventDelegate.Set(backNewButton.onClick, delegate() {
									PanelForwardAnimation(backPanel);
									PanelBackwardAnimation(userProfile);
								});
								OnClickProfile();
							});

						// start coroutine to grab image
						Singleton<Manager>.Instance.LoadPictureAPI(fbid, block.Find("pic").GetComponent<UITexture>());
						grid.GetComponent<UIGrid>().repositionNow = true;

						// The handler is replaced for every entry, so the one that survives the
						// loop uses the last entry's rank as the next start index: a page ending
						// at rank 50 makes the next call start at 50.
						if(limit == limit_learderboard) {
							UIButton showMoreButton = grid.Find("more").Find("Button").GetComponent<UIButton>();
							EventDelegate.Set(showMoreButton.onClick, delegate() {
								GetScoresFromIxlelin(leaderBoardBlock, scrollView, loading, backPanel, int.Parse(entry["rank"] as string), limit_learderboard);
							});
						}
					}
			}
			else
			{
		     	// On a failed request the no-internet panel is shown and the connect prompt
		     	// hidden; the loading indicator is turned off below in both cases.
		     	Debug.Log("WWW Error: "+ www.error);
                noInternetPanel.gameObject.SetActive(true);
				scrollView.Find("ConnectInternet").gameObject.SetActive(false);
			}
		
			loading.gameObject.SetActive(false);
	}

	/// <summary>
	/// Bound to a scroll bar's change event: when it reaches the end (value 1) it runs whatever the
	/// grid's "more" button holds, which is the next-page fetch set in WaitForRequest.
	/// </summary>
	public void ScrollViewLoadMoreData(UIGrid grid) {
		if(UIProgressBar.current.value == 1) {
			Transform more = grid.transform.Find("more");
			UIButton showMoreButton = more.Find("Button").GetComponent<UIButton>();
			for(int i = 0; i < showMoreButton.onClick.Count; i++) {
				EventDelegate ed = showMoreButton.onClick[i];
				ed.Execute();
			}
			// Moving the bar back from the end and clearing the handler lets each arrival at the
			// bottom fire only one fetch; WaitForRequest sets a fresh handler when the page
			// arrives.
			UIProgressBar.current.value -= 0.1f;
			EventDelegate.Set(showMoreButton.onClick, delegate() { } );
		}
	}

	/// <summary>
	/// Same row building and profile wiring as in WaitForRequest, taking the fields from an entry
	/// dictionary that FriendsScoresMethod builds.
	/// </summary>
	void CreateFriendScoreBlock(GameObject prefab, Dictionary<string, object> entry, Transform grid, bool showPlatform, Transform bkPanel) {
        string fbid = entry["fbid"] as string;
        string name = entry["name"] as string;
        string score = entry["score"] as string;
        string rank = entry["rank"] as string;
        string os = entry["os"] as string;

        Transform block = Singleton<Manager>.Instance.CreateScoreBlock(prefab, grid, int.Parse(rank), name, score, os, showPlatform);

		UIButton newButton = block.Find("Button").GetComponent<UIButton>();
		newButton.gameObject.name = fbid;
		
			// bkPanel is captured, so the Back button returns to whichever panel opened the
			// profile.
			EventDelegate.Set(newButton.onClick, delegate() {
				PanelForwardAnimation(userProfile);
				PanelBackwardAnimation(bkPanel);

				Singleton<Manager>.Instance.ProfileAd();

				UIButton backNewButton = Singleton<Manager>.Instance.FindTransform(userProfile, "Back").GetComponent<UIButton>();
				EventDelegate.Set(backNewButton.onClick, delegate() {
					PanelForwardAnimation(bkPanel);
					PanelBackwardAnimation(userProfile);
				});
				
				OnClickProfile();
			});
        Singleton<Manager>.Instance.LoadPictureAPI(fbid, block.Find("pic").GetComponent<UITexture>());
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

	/// <summary>
	/// Shows Facebook friends' scores: without a Facebook login it only shows the connect prompt,
	/// and with rows already in the grid it only re-lays them out, so the Graph request runs once
	/// per filled grid.
	/// </summary>
	public void FriendsScoresMethod(GameObject scoreBlockPrefab, Transform scrollView, Transform loading, Transform backPanel) {
		if(!FB.IsLoggedIn) {
			scrollView.Find("ConnectToFb").gameObject.SetActive(true);
			return;
		}

		Transform grid = scrollView.Find("Grid");
		if(grid.childCount > 0) {
			grid.GetComponent<UIGrid>().repositionNow = true;
			grid.GetComponent<UIGrid>().Reposition();
			return;
		}

		loading.gameObject.SetActive(true);
		
		// The Graph call asks for each score with its user; the reply text is parsed by
		// Util.DeserializeScores.
		FB.API("/app/scores?fields=score,user.limit(50)", Facebook.HttpMethod.GET, delegate(FBResult result) {
		
			if (result.Error != null)
			{
				scrollView.Find("ConnectToFb").gameObject.SetActive(true);
				loading.gameObject.SetActive(false);
				Util.LogError(result.Error);
				return;
			}
			else
			{
				scrollView.Find("ConnectToFb").gameObject.SetActive(false);
			}
		
			List<object> friendScoreList = Util.DeserializeScores(result.Text);
			Debug.Log("Facebook Friends Score Result= "+result.Text);

			// Ranks are numbered from 1 in the order the reply lists the scores; no sorting is
			// done here.
			int rank = 1;
			foreach(object scoreEntry in friendScoreList) {
				
				Dictionary<string, object> entryDic = (Dictionary<string, object>) scoreEntry;
				Dictionary<string, object> userDic = (Dictionary<string, object>) entryDic["user"];
				
				Dictionary<string, object> entry = new Dictionary<string, object>();
				entry.Add("name", userDic["name"] as string);
				entry.Add("fbid", userDic["id"] as string);
				// The score may not arrive as a string, so it is converted explicitly;
				// CreateFriendScoreBlock expects string values.
				entry.Add("score", System.Convert.ToString(entryDic["score"]));
				entry.Add("rank", ""+rank);
				// The friend rows have no platform to show (showPlatform false), so a placeholder
				// value fills the os field.
				entry.Add("os", "NoOs");
				
				
				CreateFriendScoreBlock(scoreBlockPrefab, entry, grid, false, backPanel);
				rank++;
			}
			loading.gameObject.SetActive(false);
		
	    });
	}

	/// <summary>
	/// The position tween plays only on panels carrying more than two MonoBehaviours, so a panel
	/// with two or fewer is expected to hold just the alpha tween and whatever else it needs; the
	/// alpha tween is required on every panel.
	/// </summary>
	public void PanelForwardAnimation(Transform panel) {
		if(panel.GetComponents<MonoBehaviour>().Length > 2)
			panel.GetComponent<TweenPosition>().PlayForward();
		panel.GetComponent<TweenAlpha>().PlayForward();
		// The object tagged "GameController" must carry a UtilX component, which is told to bring
		// the panel forward.
		GameObject.FindGameObjectWithTag("GameController").GetComponent<UtilX>().BringForward(panel.gameObject);
	}
	
	/// <summary>
	/// Mirror of PanelForwardAnimation: reverses the tweens and reports a backward step to the same
	/// UtilX component.
	/// </summary>
	public void PanelBackwardAnimation(Transform panel) {
		if(panel.GetComponents<MonoBehaviour>().Length > 2)
			panel.GetComponent<TweenPosition>().PlayReverse();
		panel.GetComponent<TweenAlpha>().PlayReverse();
		GameObject.FindGameObjectWithTag("GameController").GetComponent<UtilX>().BackwardClick();
	}
	
	/// <summary>
	/// Shows the user's own profile from PlayerPrefs values without any server request.
	/// </summary>
	public void OnClickUserOwnProfile(Transform backPanel){
		PanelForwardAnimation(userProfile);
		PanelBackwardAnimation(backPanel);
	
		UIButton backNewButton = Singleton<Manager>.Instance.FindTransform(userProfile, "Back").GetComponent<UIButton>();
		// Back reverses the panel swap and calls ProfileAd on the way out.
		EventDelegate.Set(backNewButton.onClick, delegate() {
			PanelForwardAnimation(backPanel);
			PanelBackwardAnimation(userProfile);
			Singleton<Manager>.Instance.ProfileAd();
		});

		Transform userDetails = userProfile.Find("UserDetails");
		userDetails.gameObject.SetActive(true);
		userProfile.Find("Loading").gameObject.SetActive(false);
		
		userDetails.Find("pic").GetComponent<UITexture>().mainTexture = defaultPic;
		Singleton<Manager>.Instance.LoadPictureAPI(PlayerPrefs.GetString("fbid"), userDetails.Find("pic").GetComponent<UITexture>());

		Singleton<Manager>.Instance.FindTransform(userProfile, "name").GetComponent<UILabel>().text = PlayerPrefs.GetString("UserName");
		Singleton<Manager>.Instance.FindTransform(userProfile, "rank").GetComponent<UILabel>().text = "Rank -"+PlayerPrefs.GetString("rank");
		Singleton<Manager>.Instance.FindTransform(userProfile, "score").GetComponent<UILabel>().text = ""+PlayerPrefs.GetInt("PersonalBestScore");
		Singleton<Manager>.Instance.FindTransform(userProfile, "coins").GetComponent<UILabel>().text = ""+PlayerPrefs.GetInt("TotalCoins");
		Singleton<Manager>.Instance.FindTransform(userProfile, "shields").GetComponent<UILabel>().text = ""+PlayerPrefs.GetInt("Shields");
		Singleton<Manager>.Instance.FindTransform(userProfile, "bullets").GetComponent<UILabel>().text = ""+PlayerPrefs.GetInt("Misiles");
		Singleton<Manager>.Instance.FindTransform(userProfile, "jets").GetComponent<UILabel>().text = ""+PlayerPrefs.GetInt("Jets");
		Singleton<Manager>.Instance.FindTransform(userProfile, "miles").GetComponent<UILabel>().text = PlayerPrefs.GetInt("Miles") + " MILES";
		Singleton<Manager>.Instance.FindTransform(userProfile, "gender").GetComponent<UILabel>().text = PlayerPrefs.GetString("gender");
		Singleton<Manager>.Instance.FindTransform(userProfile, "status").GetComponent<UILabel>().text = "Online";
	}

	/// <summary>
	/// Opens another player's profile while a game is running: the game is paused with timeScale 0,
	/// and Back brings the playing UI forward and resumes through otherManager.
	/// </summary>
	public void OnClickOtherUserProfile(Transform backPanel) {
		Time.timeScale = 0;
		
		PanelForwardAnimation(userProfile);
		PanelBackwardAnimation(backPanel);
		
		UIButton backNewButton = Singleton<Manager>.Instance.FindTransform(userProfile, "Back").GetComponent<UIButton>();
		EventDelegate.Set(backNewButton.onClick, delegate() {
			PanelBackwardAnimation(userProfile);
			Singleton<Manager>.Instance.ProfileAd();
			GameObject.FindGameObjectWithTag("GameController").GetComponent<UtilX>().BringForward(noInternetPanel.parent.Find("PlayingTimeUI").gameObject);
			otherManager.OnClickResume();
		});

		userProfile.Find("Loading").gameObject.SetActive(true);
		userProfile.Find("UserDetails").gameObject.SetActive(false);

		Debug.Log("Connecting to Ixlelin server for User Profile");
	
		WWWForm form = new WWWForm();
		form.AddField("function", "getUserRankAndInfo");
		form.AddField("key", Singleton<Manager>.Instance.myAppKey);
		// The Facebook id comes from the clicked button's name, so this must be invoked from a
		// button renamed to that id.
		form.AddField("fbid", UIButton.current.name);
		Debug.Log("FB ID: " + UIButton.current.name);
	
		WWW www = new WWW(Singleton<Manager>.Instance.serverUrl, form);
		StartCoroutine(WaitForRankInfoRequest(www));
	}

    /// <summary>
    /// Starts the lookup for the player whose row was clicked; it must run inside that row button's
    /// click handler because it reads UIButton.current.name.
    /// </summary>
    public void OnClickProfile() {
				string pID = UIButton.current.name;
	
				userProfile.Find("Loading").gameObject.SetActive(true);
				userProfile.Find("UserDetails").gameObject.SetActive(false);
	
				WWWForm form = new WWWForm();
				form.AddField("function", "getUserRankAndInfo");
				form.AddField("key", Singleton<Manager>.Instance.myAppKey);
				form.AddField("fbid", pID);
	
				WWW www = new WWW(Singleton<Manager>.Instance.serverUrl, form);
				StartCoroutine(WaitForRankInfoRequest(www));
    }
	
	/// <summary>
	/// Fills the profile panel from the server's answer; the loading indicator stays on when the
	/// request fails or the answer holds no user.
	/// </summary>
	IEnumerator WaitForRankInfoRequest(WWW www)
	{
		yield return www;
		// check for errors
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
			
			List<object> users = Util.DeserializeScores(www.text);
			foreach (Dictionary<string, object> user in users) {
				string fbid = user["fbid"] as string;
				string name = user["name"] as string;
				string gender = user["gender"] as string;
				string rank = user["rank"] as string;
				string score = user["score"] as string;
				string coins = user["coins"] as string;
				string status = user["status"] as string;
				string jets = user["jetpacks"] as string;
				string bullets = user["bullets"] as string;
				string miles = user["miles"] as string;
				string shields = user["shields"] as string;
				
				// A gender of "none" is shown as an empty label.
				if(gender.Equals("none"))
					gender = string.Empty;
				
				Transform userDetails = userProfile.Find("UserDetails");
				userDetails.gameObject.SetActive(true);
				userProfile.Find("Loading").gameObject.SetActive(false);
				
				// The default picture is set first so the panel does not show the previous
				// player's photo while the new one loads.
				userDetails.Find("pic").GetComponent<UITexture>().mainTexture = defaultPic;
				Singleton<Manager>.Instance.LoadPictureAPI(fbid, userDetails.Find("pic").GetComponent<UITexture>());
				
				Singleton<Manager>.Instance.FindTransform(userProfile, "name").GetComponent<UILabel>().text = name;
				Singleton<Manager>.Instance.FindTransform(userProfile, "rank").GetComponent<UILabel>().text = "Rank -"+rank;
				Singleton<Manager>.Instance.FindTransform(userProfile, "score").GetComponent<UILabel>().text = score;
				Singleton<Manager>.Instance.FindTransform(userProfile, "coins").GetComponent<UILabel>().text = coins;
				Singleton<Manager>.Instance.FindTransform(userProfile, "shields").GetComponent<UILabel>().text = shields;
				Singleton<Manager>.Instance.FindTransform(userProfile, "bullets").GetComponent<UILabel>().text = bullets;
				Singleton<Manager>.Instance.FindTransform(userProfile, "jets").GetComponent<UILabel>().text = jets;
				Singleton<Manager>.Instance.FindTransform(userProfile, "miles").GetComponent<UILabel>().text = miles + " MILES";
				Singleton<Manager>.Instance.FindTransform(userProfile, "gender").GetComponent<UILabel>().text = gender;
				Singleton<Manager>.Instance.FindTransform(userProfile, "status").GetComponent<UILabel>().text = status;
			}
		}
		else
		{
			Debug.Log("WWW Error: "+ www.error);
		}    	
	}

	/// <summary>
	/// Opens the invite panel; a second call while the panel is active is ignored. invitingFriends
	/// is set before the login check, so the Facebook login started below runs with it already set.
	/// </summary>
	public void OnClickChallengeOrInvite() {

		if(inviteFriends.gameObject.activeInHierarchy)
			return;

		Singleton<Manager>.Instance.invitingFriends = true;

		if(!FB.IsLoggedIn) {
			GameObject.Find("FacebookObject").GetComponent<FacebookLogin>().OnClickFbLogin(UIButton.current);
			return;
		}


		inviteFriends.gameObject.SetActive(true);
		inviteTable = Singleton<Manager>.Instance.FindTransform(inviteFriends, "Table");
		checkAllToggle = inviteFriends.Find("CheckAll").GetComponent<UIToggle>();


		// Destroy only takes effect at the end of the frame, so childCount and child indexes stay
		// stable during this loop; the "more" child is kept because LoadInviteFriends reuses it.
		for(int i = 0; i < inviteTable.childCount; i++)
			if(inviteTable.GetChild(i).name != "more")
				Destroy(inviteTable.GetChild(i).gameObject);
		
		inviteFriends.Find("RewardCoins").GetComponent<UILabel>().text = "0";
		// The rows are built again unticked, so no friend stays selected from the last opening.
		inviteCount = 0;
		checkAllToggle.value = false;
		foreach(Dictionary<string, object> node in Singleton<Manager>.Instance.inviteFrndsList)
			node["selected"] = "False";

		inviteFriends.Find("Loading").gameObject.SetActive(true);
		// Send stays disabled until a toggle's handler or CheckAll finds a selected friend.
		inviteFriends.Find("Send").GetComponent<UIButton>().isEnabled = false;
		inviteIndex = 0;

		// The invitable list is downloaded once and kept in the Manager singleton; later openings
		// rebuild the rows from the stored copy.
		if(!Singleton<Manager>.Instance.isInviteDataDownloaded) {
			FB.API("me/invitable_friends", Facebook.HttpMethod.GET, delegate(FBResult result) {
				inviteFriends.Find("Loading").gameObject.SetActive(false);
				if (result.Error == null) {
					Singleton<Manager>.Instance.isInviteDataDownloaded = true;
					inviteFriends.Find("Scroll View").gameObject.SetActive(true);
					Singleton<Manager>.Instance.inviteFrndsList = Util.DeserializeScores(result.Text);
					
					foreach(Dictionary<string, object> friend in Singleton<Manager>.Instance.inviteFrndsList) {
						// Each friend gets the "selected" flag that the toggles, CheckAll and
						// InviteFriendsMethod all read.
						friend.Add("selected", "False");
					}
					
					StartCoroutine(LoadInviteFriends());
					// The first fetch checks for an empty list once its answer is in.
					ShowNoteIfNoFriends();
				}
				else {
					Util.LogError(result.Error);
				}
			});
		}
		else {
			inviteFriends.Find("Loading").gameObject.SetActive(false);
			StartCoroutine(LoadInviteFriends());
			inviteFriends.Find("Scroll View").gameObject.SetActive(true);
		}

		// Later openings check the stored copy here; the first fetch checks in its callback.
		ShowNoteIfNoFriends();
	}
	
	/// <summary>
	/// Shows the "no friends" note and disables check-all when the downloaded list is empty;
	/// nothing is shown before the first download completes.
	/// </summary>
	void ShowNoteIfNoFriends() {
		if(Singleton<Manager>.Instance.inviteFrndsList.Count == 0 && Singleton<Manager>.Instance.isInviteDataDownloaded) {
			inviteFriends.Find("Note").gameObject.SetActive(true);
			checkAllToggle.gameObject.GetComponent<UIButton>().isEnabled = false;
		}
	}
	
	/// <summary>
	/// Scroll handler for the invite list: at the end of the bar it moves inviteIndex on by 100 and
	/// runs the "more" handler, then clears it so one arrival builds one chunk.
	/// </summary>
	public void OnScrollInviteFriends() {
		if(UIProgressBar.current.value == 1) {
			inviteIndex += 100;
			Transform more = inviteTable.Find("more");
			UIButton showMoreButton = more.Find("Button").GetComponent<UIButton>();
			for(int i = 0; i < showMoreButton.onClick.Count; i++) {
				EventDelegate ed = showMoreButton.onClick[i];
				ed.Execute();
			}
			EventDelegate.Set(showMoreButton.onClick, delegate() { } );
		}
	}
	
	/// <summary>
	/// Builds up to 100 rows from inviteIndex, one per frame, with Close and check-all disabled
	/// until the chunk is complete. Each row is named with its 1-based list position; the toggle
	/// handler parses that name back to find the list entry.
	/// </summary>
	IEnumerator LoadInviteFriends() {
		checkAllToggle.gameObject.GetComponent<UIButton>().isEnabled = false;
		inviteFriends.Find("Close").GetComponent<UIButton>().isEnabled = false;
		
		for(int i = inviteIndex; i < inviteIndex + 100 && i < Singleton<Manager>.Instance.inviteFrndsList.Count; i++) {
			Dictionary<string, object> frnd = (Dictionary<string, object>) Singleton<Manager>.Instance.inviteFrndsList[i];
			string name = frnd["name"] as string;
			Dictionary<string, object> picData = (Dictionary<string, object>) frnd["picture"];
			Dictionary<string, object> pic = (Dictionary<string, object>) picData["data"];
			string url = pic["url"] as string;
			
			GameObject frndGameObject = NGUITools.AddChild(inviteTable.gameObject, inviteFrndBlockPrefab);
			Transform frndTransform = frndGameObject.transform;
			frndTransform.name = "" + (i + 1);
			frndTransform.Find("Name").GetComponent<UILabel>().text = name;
			
			StartCoroutine(LoadInviteFrndPicture(name, url, frndTransform.Find("Pic").GetComponent<UITexture>()));
			
			inviteTable.GetComponent<UITable>().repositionNow = true;
			
			UIToggle toggle = frndGameObject.GetComponentInChildren<UIToggle>();
			// New rows take check-all's state, so rows added after everything was selected appear
			// ticked.
			toggle.value = checkAllToggle.value;
			EventDelegate.Set(toggle.onChange, delegate() {
				
				// Row "7" maps to list entry 6; this holds as long as the list is not reordered
				// while rows exist.
				int index = int.Parse(UIToggle.current.transform.parent.name);
				
				Dictionary<string, object> frndNode = (Dictionary<string, object>) Singleton<Manager>.Instance.inviteFrndsList[index - 1];
				frndNode["selected"] = UIToggle.current.value ? "True" : "False";
				
				bool enable = false;
				inviteCount = 0;
				// The count is rebuilt from the "selected" flags of the whole list, rows not built
				// yet included, as CheckAll and InviteFriendsMethod read them.
				foreach(Dictionary<string, object> node in Singleton<Manager>.Instance.inviteFrndsList) {
					if((node["selected"] as string) == "True") {
						inviteCount++;
						enable = true;
					}
				}
				inviteFriends.Find("Send").GetComponent<UIButton>().isEnabled = enable;
				// Check-all turns on only when every friend is selected.
				if(inviteCount == Singleton<Manager>.Instance.inviteFrndsList.Count)
					checkAllToggle.value = true;
				else
					checkAllToggle.value = false;
				
				UpdateRewardCoins();
			});
			
			yield return null;
		}
		
		// After the chunk the "more" button either gets a handler that builds the next chunk or,
		// when every friend already has a row, an empty one.
		Transform more = inviteTable.Find("more");
		UIButton showMoreButton = more.Find("Button").GetComponent<UIButton>();
		
		// The table holds the "more" child besides the rows, hence the minus one: 120 friends with
		// 121 children means all rows are built.
		if(Singleton<Manager>.Instance.inviteFrndsList.Count == inviteTable.childCount - 1)
			EventDelegate.Set(showMoreButton.onClick, delegate() { } );
		else 
			EventDelegate.Set(showMoreButton.onClick, delegate() {
				StartCoroutine(LoadInviteFriends());
			});
		
		inviteFriends.Find("Close").GetComponent<UIButton>().isEnabled = true;
		checkAllToggle.gameObject.GetComponent<UIButton>().isEnabled = true;
	}
	
	/// <summary>
	/// Downloads one friend's picture, puts it on the row's texture and disposes the request.
	/// </summary>
	IEnumerator LoadInviteFrndPicture(string name, string url, UITexture picTexture) {
		WWW www = new WWW(url);
		
		yield return www;
		
		picTexture.mainTexture = www.texture;
		www.Dispose();
	}
	
	/// <summary>
	/// Hides the invite panel and has the Manager destroy the invite textures; in scenes whose name
	/// contains "Game" it also calls otherManager.CloseNoVideoAvail.
	/// </summary>
	public void CloseInviteFrinds() {
		Singleton<Manager>.Instance.DestroyInviteTextures();
		Singleton<Manager>.Instance.invitingFriends = false;

		inviteFriends.gameObject.SetActive(false);
		if(Application.loadedLevelName.Contains("Game")) {
			otherManager.CloseNoVideoAvail();
		}
	}
	
	public void InviteFriendsMethod() {
		
		// ids is sized from inviteCount, which the toggles or CheckAll keep from the "selected"
		// flags in inviteFrndsList; those flags decide which ids are copied.
		string[] ids = new string[inviteCount];
		deleteFrnd = new List<object>();
		int i = 0;
		foreach(Dictionary<string, object> node in Singleton<Manager>.Instance.inviteFrndsList) {
			if((node["selected"] as string) == "True") {
				ids[i++] = (node["id"] as string);
				deleteFrnd.Add(node);
			}
		}
		
		// Splits inviteCount into requests of at most 50. For 120: remainder 20, so j runs 0..2
		// giving 50, 50 and 20. For 100: no remainder, so j starts at 1 and runs 1..2 giving two
		// batches of 50. For 0: j runs from 1 to 0, so nothing is sent.
		int firstBatch = inviteCount % 50 == 0 ? 1 : 0;
		int total = 0;
		for(int j = firstBatch; j <= inviteCount/50; j++) {
			invitationCount++;
			int batchSize = (inviteCount % 50 != 0 && j == inviteCount/50) ? (inviteCount % 50) : 50;
			total += batchSize;
			string[] invitableFriends = new string[batchSize];
			// total is the running end of the batches, so start..total-1 is this batch's slice of
			// ids.
			int start = total - batchSize;
			int k = 0;
			while(start < total) {
				if(start < ids.Length)
					invitableFriends[k] = ids[start];
				start++;
				k++;
			}
			
			// Each batch is a separate app request carrying the personal best as challenge data;
			// every reply comes back through appRequestCallback.
			FB.AppRequest("It's an awesome gameplay. Take a look at ENDLESS RASH DRIVE", invitableFriends, null, null, 50, "{\"challenge_score\":"+PlayerPrefs.GetInt("PersonalBestScore")+"}", "Let's have a race!", appRequestCallback);
		}	
	}

	/// <summary>
	/// Handles each batch's reply: closes the panel if still open, then pays 100 coins per full 5
	/// recipients (12 recipients give 2*100 = 200) and drops the invited friends from the stored
	/// list.
	/// </summary>
	void appRequestCallback(FBResult result) {
		invitationCount--;
		if(inviteFriends.gameObject.activeInHierarchy) {
			CloseInviteFrinds();
		}

		if(result != null) {
			string msg = string.Empty;

			Dictionary<string, object> responseObject = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			object obj = 0;
			// A cancelled dialog pays nothing and shows no message.
			if (responseObject.TryGetValue ("cancelled", out obj)) {
				Util.Log("Request cancelled");
			} 
			else if (responseObject.TryGetValue ("request", out obj)) {
				List<object> responseTo = (List<object>)responseObject["to"];
				
				int coinsRewarded = responseTo.Count/5;
				coinsRewarded *= 100;
				
				foreach(object o in deleteFrnd) {
					Singleton<Manager>.Instance.inviteFrndsList.Remove(o);
				}

				// During the save-me step in a game scene only the amount above 100 is added (200
				// adds 100), and the message and otherManager.SaveMethod wait until the last
				// outstanding batch replies with a nonzero reward.
				if(Application.loadedLevelName.Contains("Game") && Singleton<GameThings>.Instance.forSaveMe == true) {
					if(coinsRewarded > 100) PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + (coinsRewarded - 100));

					if(Singleton<Manager>.Instance.totalCoinsLabel != null)
						Singleton<Manager>.Instance.totalCoinsLabel.text = ""+(PlayerPrefs.GetInt("TotalCoins") + Singleton<Manager>.Instance.currentCoins);
					if(invitationCount == 0 && coinsRewarded != 0) {
						msg = "You earned " + (coinsRewarded - 100) + " coins \n Race again";
						otherManager.SaveMethod();
					}
				}
				else {
					PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + coinsRewarded);
					msg = "You earned " + coinsRewarded + " Coins";
					
					if(Singleton<Manager>.Instance.totalCoinsLabel != null)
						Singleton<Manager>.Instance.totalCoinsLabel.text = ""+(PlayerPrefs.GetInt("TotalCoins") + Singleton<Manager>.Instance.currentCoins);
				}
			}
			
			if(msg != string.Empty)
				Singleton<Manager>.Instance.DisplayAlert(msg);
		}
	}
	
	/// <summary>
	/// Bound to the check-all toggle: sets every row's toggle, inactive ones included, and every
	/// "selected" flag to its value, then sets inviteCount to the list size or zero.
	/// </summary>
	public void CheckAll() {
		inviteFriends.Find("Send").GetComponent<UIButton>().isEnabled = UIToggle.current.value;
		UIToggle[] allToggles = inviteTable.GetComponentsInChildren<UIToggle>(true);
		foreach (UIToggle toggle in allToggles) {
			toggle.value = UIToggle.current.value;
		}
		foreach(Dictionary<string, object> node in Singleton<Manager>.Instance.inviteFrndsList) {
			node["selected"] = UIToggle.current.value ? "True" : "False";
		}
		if(UIToggle.current.value)
			inviteCount = Singleton<Manager>.Instance.inviteFrndsList.Count;
		else
			inviteCount = 0;
		UpdateRewardCoins();
	}
	
	/// <summary>
	/// The reward preview uses the same rule as appRequestCallback: 100 coins per whole 5 selected
	/// friends, so 4 selected show 0 and 10 show 200.
	/// </summary>
	void UpdateRewardCoins() {
		int rewardCoins = inviteCount/5;
		rewardCoins *= 100;
		inviteFriends.Find("RewardCoins").GetComponent<UILabel>().text = ""+rewardCoins;
	}
}
