/*
 * Tracks the next score the player must pass during a run and counts how many rivals are still
 * ahead. Start picks the source by play type: the saved personal best, a Facebook scores request,
 * or a form posted to the game server. The callbacks fill scores and set isComparingStarted.
 * FixedUpdate then moves the target through scores, from the last entry toward the first, each
 * time currentGameScore exceeds checkScore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using Facebook;

public class CompareFbScores : MonoBehaviour
{
	private List<object> scores;
	/// <summary>
	/// Number of entries already passed; scores.Count minus this is how many remain ahead.
	/// </summary>
	private int totalBeats;
	private int checkScore;
	/// <summary>
	/// Set to 1 or 2 by WaitForIxlelinRequest on success or error; only 2 is acted on, in
	/// FixedUpdate, which then clears it.
	/// </summary>
	private int internetValue;
	private UILabel beatFriendScoreLabel;
	private UILabel inFrontOfYou;
	private bool isComparingStarted;
	private GameObject profileButton;
	private static Dictionary<string,int> ds;
	private UITexture thisTexture;
	
	
	void Start()
	{	
		thisTexture = GetComponent<UITexture>();
		profileButton = transform.Find("Button").gameObject;
		isComparingStarted = false;
		scores = new List<object>();
		beatFriendScoreLabel  = transform.Find("NameBg").GetComponentInChildren<UILabel>();
		inFrontOfYou = transform.Find("OvertakeBg").GetComponentInChildren<UILabel>();
		
		switch (Singleton<Manager>.Instance.playType){
			case "single":
				isComparingStarted = true;
				checkScore =  PlayerPrefs.GetInt("PersonalBestScore");
				// A best score of 0 means there is nothing to chase, so the comparer hides itself.
				if (checkScore ==0){
					gameObject.SetActive(false);
				}
				inFrontOfYou.text = "+0";
				
				break;
			case "friends":
				if (FB.IsLoggedIn){
					FB.API("/app/scores?fields=score,user.limit(50)", 
						Facebook.HttpMethod.GET, ScoresCallback); 
				}
				break;
			case "global":
				Debug.Log ("Connecting to Ixlelin server");
				WWWForm form = new WWWForm(); 
				form.AddField("function","getListScoreForCompairing");
				form.AddField("key",Singleton<Manager>.Instance.myAppKey);
				WWW www = new WWW(Singleton<Manager>.Instance.serverUrl,form);
				StartCoroutine(WaitForIxlelinRequest(www));
				break;
			default:
				break;
		}
	}
	

	void FixedUpdate()
	{
		if (isComparingStarted&&Singleton<Manager>.Instance.currentGameScore>checkScore)
		{
			// With three entries the first pass shows +3 and targets scores[2], then +2 with
			// scores[1], then +1 with scores[0], and the fourth pass disables the object.
			if ((scores.Count - totalBeats)>0)
			{
				inFrontOfYou.text = "+" +(scores.Count-totalBeats);
				Singleton<Manager>.Instance.currentRank = (scores.Count - totalBeats);
				totalBeats++;
				checkScore = TakeLeastFriendData();
			}
			else
			{
				gameObject.SetActive(false);
				return;
			}
		}
		// Shows the points still needed to reach the current target.
		beatFriendScoreLabel.text = string.Empty+(checkScore-Singleton<Manager>.Instance.currentGameScore);
		
		// A failed server request falls back to the same personal-best target used in single play.
		if (internetValue == 2){
			isComparingStarted = true;
			checkScore =  PlayerPrefs.GetInt("PersonalBestScore");
			if (checkScore ==0){
				gameObject.SetActive(false);
			}
			inFrontOfYou.text = "+0";
			internetValue = 0;
		}
	}
	
	int TakeLeastFriendData()
	{
		
		int newCheckScore=0;
		// totalBeats is incremented before this call, so the index runs from scores.Count - 1 down
		// to 0.
		Dictionary<string, object> entry = (Dictionary<string, object>)scores[scores.Count - totalBeats];
		if (Singleton<Manager>.Instance.playType == "friends")
		{	
			Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
			Singleton<Manager>.Instance.LoadPictureAPI((string)user["id"],thisTexture);
			newCheckScore = int.Parse(entry["score"].ToString()); 
		}
		if (Singleton<Manager>.Instance.playType == "global")
		{
			newCheckScore = int.Parse(entry["score"].ToString());
			profileButton.name = (string)entry["fbid"];
			Singleton<Manager>.Instance.LoadPictureAPI((string)entry["fbid"],thisTexture);
		}
		return newCheckScore;
	}
	
	private IEnumerator WaitForIxlelinRequest(WWW www)
	{
		yield return www;	
		if (www.error == null)
		{
				scores = Util.DeserializeScores(www.text);
				isComparingStarted = true;
			   //1=connect
				internetValue = 1;
		}
		else
		{
				// 2 = noconnect
				internetValue = 2;
		}
		www.Dispose();
	}
		
	void ScoresCallback(FBResult result)
	{
		if (result.Error == null)
		{
			scores = Util.DeserializeScores(result.Text);
			isComparingStarted = true;
		}
		else 
		{
			Util.LogError(result.Error);
		}
	}
}
