/*
 * Plays the game scene end to end as xUnit facts. Each fact may seed PlayerPrefs, enters a run
 * through Play, drives it with Do commands such as taps, tilts, hits, swipes and timed waits, and
 * then asserts on scene objects, HUD texts, sounds, time scale and saved values. Helpers wrap the
 * steps that recur: Offscreen moves the endless road on, Power rides until a power-up shows and
 * takes it, Crash hits an active obstacle, and CrashToOptions goes on to the save options. Many
 * waits come in pairs just before and after an event, which pins its timing to a narrow window.
 * Some facts call Host.Start between phases and set their preferences again before the next Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The game scene, reached through the menu's Play button.
public class GameTests : HostTest
{
	/// <summary>
	/// Path prefixes ending in a slash, so a child name is appended directly, as in P + "Score" for
	/// the HUD score label or S + "SaveMeButton".
	/// </summary>
	const string P = A + "PlayingTimeUI/", S = A + "SaveMeUI/";

	static GameManager Gm => Get<GameManager>("GameManager");
	static SimpleController Bike => Get<SimpleController>("Player");
	static GameThings Things => GameThings.Instance;
	/// <summary>
	/// Name of the clip the sound source played last; once a test sets lastPlayed to null, reading
	/// this would throw, which is why RideAndSteer checks lastPlayed itself.
	/// </summary>
	static string Sound => SoundManager.instance.soundSource.lastPlayed.name;
	/// <summary>
	/// Parses the HUD score label, so int.Parse throws if the label ever holds anything but digits.
	/// </summary>
	static int Score => int.Parse(Text(P + "Score"));
	static Animation Rider => Get<Animation>("Player/PlayerMesh/SportsChar");

	// Not the first run (no swipe tutorial) unless asked; enters Game0 through Play.
	static void Play(bool tutorial = false)
	{
		// Set before the tap so the new run sees it; RunStart passes true and then expects the
		// swipe tutorial, while every other fact uses the default false.
		Manager.Instance.tutorialFlag = tutorial;
		// Do runs its commands in order; the short wait gives the scene change time, since
		// RunStart expects Game0 to be loaded right after.
		Do("tap " + A + "MainMenu/Play", "wait 0.2");
	}

	static string PathOf(GameObject g) => Host.PathOf(g.transform);

	// The oldest road piece is forced out of the camera's view.
	static void Offscreen(int n = 1)
	{
		// The first child is read again on each pass, so every pass acts on whatever piece is
		// first at that moment.
		for (int i = 0; i < n; i++) Do("offscreen " + PathOf(Gm.allLocations.GetChild(0).gameObject));
	}

	// Rides until the power-up shows on the road, then takes it.
	static void Power(string name)
	{
		// Stops after 400 passes; the hit is then sent even if the power-up never became active,
		// and the caller's asserts fail instead.
		for (int i = 0; i < 400 && !Active("Powers/" + name); i++) Offscreen();
		Do("hit Powers/" + name);
	}

	/// <summary>
	/// First throws when no obstacle is active, which is why Crash makes one offscreen pass first
	/// in that case.
	/// </summary>
	static GameObject Obstacle() => Things.gameObstacles.First(o => o.activeInHierarchy);

	// The obstacle a missile takes: the active one nearest the rider.
	static GameObject Nearest() => Things.gameObstacles.Where(o => o.activeInHierarchy).OrderBy(o => Vector3.Distance(o.transform.position, Bike.transform.position)).First();

	static void Crash()
	{
		if (!Things.gameObstacles.Any(o => o.activeInHierarchy)) Offscreen();
		// The hit goes to the obstacle's first child, the same transform
		// MissileNeedsATargetWithin200AndTakesTheNearest expects a bullet to aim at.
		Do("hit " + PathOf(Obstacle().transform.GetChild(0).gameObject));
	}

	// The crash, then the save button after the slow motion, then the options.
	static void CrashToOptions() { Crash(); Do("wait 5.1", "tap " + S + "SaveMeButton"); }

	static void Punch(int times)
	{
		// Each hit meets the rider's left punch with the fat guy's body; Fights shows one punch is
		// worth 10 coins, so Punch(4) adds 40.
		for (int i = 0; i < times; i++) Do("hit DynamicThings/Fatguy/Body Player/PlayerMesh/SportsChar/LeftPunch");
	}

	[Fact]
	public void RunStart()
	{
		Play(true);
		Assert.Equal("Game0", Application.loadedLevelName);
		// The path starts with 75 points; EndlessRoad checks that the count stays 75 as the road
		// extends.
		Assert.Equal(75, Things.pathPoints.Count);
		Assert.Equal("raceMusic", SoundManager.instance.musicSource.clip.name);
		Assert.True(Get<Animation>("Player/PlayerMesh/SportsBike").IsPlaying("SportsBikeTiresRotate"));
		Assert.True(Rider.IsPlaying("SportsCharMiddleIdle"));
		Assert.NotNull(Find("CloneParent/SportsChar"));
		float z = Find("DynamicThings/Truck").transform.position.z;
		int score = Score;
		// At about 50 points a second (see ScoreCountsWithMilesAndHighscore), 1.9 s gives roughly
		// 95, above the 80 asserted; the truck must also gain more than 10 in z.
		Do("wait 1.9");
		Assert.True(Find("DynamicThings/Truck").transform.position.z > z + 10);
		Assert.True(Score > score + 80);
		Assert.True(Active(A + "HitTutorial/SwipeLeft") && Active(A + "Tutorial"));
		// The left-swipe prompt holds time at 0 until the swipe is made.
		Assert.Equal(0, Time.timeScale);
		Do("swipe left");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active(A + "Tutorial"));
		Do("wait 2");
		Assert.True(Active(A + "HitTutorial/SwipeRight"));
		Do("swipe right", "wait 2.1");
		// After the right swipe and 2.1 s the tutorial object can no longer be looked up at all.
		Assert.Null(Host.Lookup(A + "HitTutorial"));
		Assert.False(Manager.Instance.tutorialFlag);
		Assert.Equal(42.5f, Bike.targetMoveSpeed);
		// The release of the tap that loads the next run is no swipe.
		string shown = Do("tap " + P + "Pause", "tap " + A + "PauseTimeUI/MainMenu", "wait 2", "tap " + A + "MainMenu/Play", "wait 2");
		// Do returns the text the host showed; no Error may appear in it while leaving through the
		// pause menu and starting again.
		Assert.DoesNotContain("Error", shown);
		Assert.DoesNotContain(Rider.Cast<AnimationState>(), s => Rider.IsPlaying(s.name) && s.name.Contains("Right"));
	}

	[Fact]
	public void RideAndSteer()
	{
		Play();
		Do("tilt 0.1", "wait 0.5");
		// A 0.1 tilt for 0.5 s yaws the bike 3 to 6 degrees; the mesh's local z of 355 to 357 is a
		// lean of 3 to 5 degrees the other way, as euler angles wrap into 0 to 360.
		Assert.InRange(Bike.transform.eulerAngles.y, 3, 6);
		Assert.InRange(Find("Player/PlayerMesh").transform.localEulerAngles.z, 355, 357);
		Assert.True(Rider.IsPlaying("SportsCharRightEnd"));
		Do("tilt 0", "press " + P + "Boost");
		Assert.Equal("boostStartSound", Sound);
		Assert.True(Get<ParticleSystem>("Player/ParticleEmitters/Left").enableEmission);
		float before = Bike.moveSpeed;
		Do("wait 1.1");
		// After 1.1 s of boost the meter has reached its first level and speed has risen by more
		// than 5.
		Assert.Equal("1", Text(P + "ScoreEnergy/BoostValue"));
		Assert.True(Bike.moveSpeed > before + 5);
		// A steady left tilt skids once, not at every sound check.
		Do("tilt -0.2", "wait 0.2");
		Assert.Equal("skidClip", Sound);
		// Cleared so the next assert sees whether any sound at all plays during the following 0.4
		// s of the same tilt.
		SoundManager.instance.soundSource.lastPlayed = null;
		Do("wait 0.4");
		Assert.Null(SoundManager.instance.soundSource.lastPlayed);
		Do("tilt 0");
		float v = Bike.moveSpeed;
		Do("release " + P + "Boost");
		// Releasing boost divides speed by 1.25: with v at 50 the speed must land between 40 and
		// 40.5.
		Assert.InRange(Bike.moveSpeed, v / 1.25f, v / 1.25f + 0.5f);
		Assert.False(Get<ParticleSystem>("Player/ParticleEmitters/Left").enableEmission);
	}

	[Fact]
	public void SideScrapingShakesThenCrashes()
	{
		Play();
		// Timeline from the tilt: at 0.56 s no camera tween, at 0.58 s a tween on the camera, at
		// 1.06 s no save UI, at 1.08 s the save UI; each pair brackets the event within one 0.02 s
		// step.
		Do("tilt 0.5", "wait 0.12", "tilt 0", "wait 0.44");
		Assert.InRange(Bike.transform.position.x, 5.25f, 6);
		// The iTween stub adds its component to the camera on the first tween call, so its
		// presence marks the start of the shake.
		Assert.Null(Find("Main Camera").GetComponent<iTween>());
		Do("wait 0.02");
		Assert.NotNull(Find("Main Camera").GetComponent<iTween>());
		Do("wait 0.48");
		Assert.False(Active(A + "SaveMeUI"));
		Do("wait 0.02");
		Assert.True(Active(A + "SaveMeUI"));
		Assert.Equal("accidentSound", Sound);
	}

	[Fact]
	public void EndlessRoad()
	{
		Play();
		Transform road0 = Gm.allLocations.GetChild(0);
		Vector3 end = Things.pathPoints[^1];
		Do("wait 5");
		// The first road piece is still active after 5 s and has been deactivated by 7 s.
		Assert.True(road0.gameObject.activeSelf);
		Do("wait 2");
		Assert.False(road0.gameObject.activeSelf);
		Transform piece = Gm.allLocations.GetChild(4);
		Assert.StartsWith("Set", piece.name);
		// The fifth child is a Set piece placed with a non-zero yaw.
		Assert.NotEqual(0, piece.eulerAngles.y);
		Assert.Equal(75, Things.pathPoints.Count);
		// The count stays 75 while the last point moves more than 100 further along z, so points
		// are dropped as new ones are added.
		Assert.True(Things.pathPoints[^1].z > end.z + 100);
		Assert.Equal(Gm.allLocations.GetChild(1).position, Find("Colliders/Collider0").transform.position);
		Assert.Single(Things.gameObstacles);
		Assert.Equal(3, Gm.opponentsList.Count);
		LatestGameScript lg = Get<LatestGameScript>("OtherManager");
		// distanceValue rises from 110 to 330, by 220, across the 6 s wait.
		Assert.Equal(110, lg.distanceValue);
		Vector3 obstacleAt = Things.gameObstacles[0].transform.position, opponentAt = Gm.opponentsList[2].transform.position;
		Do("wait 6");
		Assert.Equal(330, lg.distanceValue);
		// The same list entries are read before and after, so the changed positions belong to the
		// same obstacle and opponent objects.
		Assert.NotEqual(obstacleAt, Things.gameObstacles[0].transform.position);
		Assert.NotEqual(opponentAt, Gm.opponentsList[2].transform.position);
	}

	[Fact]
	public void ScoreCountsWithMilesAndHighscore()
	{
		// With a stored best of 200 and about 50 points a second, the score passes it within the 5
		// s waited, so the Highscore notice and its sound appear.
		PlayerPrefs.SetInt("PersonalBestScore", 200);
		Play();
		int before = Score;
		Do("wait 1");
		Assert.Equal(50, Score - before);
		Do("wait 4");
		Assert.Equal("Highscore", Text(A + "TextClone"));
		Assert.Equal("highScoreSound", Sound);
		// 23 road pieces plus the 10 s waited in all reach the 5-mile notice;
		// MilesShownAtEachFiveMileStep shows that 18 pieces and 5 s do not.
		Offscreen(23);
		Do("wait 5");
		Assert.Equal("5miles", Text(A + "TextClone"));
	}

	[Fact]
	public void PlayersAheadFromServer()
	{
		Play();
		// The label plus the current score gives a target of about 400, the same sum Ahead
		// computes; 25 players are ahead and an entry named 20018 is listed.
		Assert.Equal("+25", Text(P + "CompareFbScores/OvertakeBg/Label"));
		Assert.NotNull(Find(P + "CompareFbScores/20018"));
		Assert.InRange(int.Parse(Text(P + "CompareFbScores/NameBg/Label")) + Manager.Instance.currentGameScore, 398, 402);
	}

	[Fact]
	public void CoinsAndMagnet()
	{
		Play();
		Power("Magnet");
		while (!Gm.coinsList.Any(c => c.activeInHierarchy)) Offscreen();
		GameObject coin = Find("DynamicThings/Coin(Clone)");
		string path = PathOf(coin);
		float d = Vector3.Distance(coin.transform.position, Bike.transform.position);
		// Hitting the coin together with the magnet pulls it in: after 0.5 s it must be more than
		// 10 closer to the bike.
		Do("hit " + path + " Player/Magnet", "wait 0.5");
		Assert.True(Vector3.Distance(coin.transform.position, Bike.transform.position) < d - 10);
		// A hit on the coin alone then collects it: the coin deactivates and the run's coin count
		// shows 1.
		Do("hit " + path);
		Assert.False(coin.activeSelf);
		Assert.Equal("coinSound", Sound);
		Assert.Equal("1", Text(P + "Coins"));
	}

	[Fact]
	public void PowerUps()
	{
		Play();
		Power("Bullets");
		Assert.Equal("powerCollectClip", Sound);
		// Bullets show +2 in the notice and on the fire count; Jet, Magnet and Shield follow.
		Assert.Equal("+2 Bullets", Text(A + "TextClone"));
		Assert.Equal("2", Text(P + "Fire/Count"));
		Power("Jet");
		Assert.Equal("1", Text(P + "Jet/Count"));
		Power("Magnet");
		Assert.True(Active(P + "MagnetBar") && Active("Player/Magnet"));
		Power("Shield");
		Assert.Equal("Hurrey... Super Shield", Text(A + "TextClone"));
		Assert.True(Active("Player/Shield"));
		// With the shield on, tapping Jet does not start a flight.
		Do("tap " + P + "Jet");
		Assert.False(Things.flying);
		GameObject obstacle = Obstacle();
		// A crash under the shield blasts the obstacle instead of opening the save menu, and the
		// obstacle is gone 2.1 s later.
		Crash();
		Assert.Equal("obstacleBlastClip", Sound);
		Assert.False(Active(A + "SaveMeUI"));
		Do("wait 2.1");
		Assert.False(obstacle.activeSelf);
		// After 8 more seconds magnet and shield have run out, and Jet now flies when tapped.
		Do("wait 8");
		Assert.False(Active(P + "MagnetBar") || Active("Player/Magnet") || Active("Player/Shield") || Things.shield);
		Do("tap " + P + "Jet");
		Assert.True(Things.flying);
	}

	[Fact]
	public void Missiles()
	{
		// One missile in stock.
		PlayerPrefs.SetInt("Misiles", 1);
		Play();
		Offscreen();
		while (Vector3.Distance(Nearest().transform.position, Bike.transform.position) >= 200) Do("wait 0.2");
		GameObject target = Nearest();
		// Fired with an obstacle under 200 away: bullet sound, the count drops to 0 and the gun
		// shows.
		Do("tap " + P + "Fire");
		Assert.Equal("bulletClip", Sound);
		Assert.Equal("0", Text(P + "Fire/Count"));
		Assert.True(Active("Player/GunPrefab"));
		Do("wait 2");
		// Within 2 s the target is gone, a blast effect is active and the first pooled bullet is
		// off again; the gun hides a second later.
		Assert.False(target.activeSelf);
		Assert.True(Active("BlastEffect"));
		Assert.False(Gm.bulletList[0].activeSelf);
		Do("wait 1");
		Assert.False(Active("Player/GunPrefab"));
	}

	[Fact]
	public void JetPack()
	{
		// One jet in stock.
		PlayerPrefs.SetInt("Jets", 1);
		Play();
		Do("tap " + P + "Jet");
		Assert.True(Things.flying);
		Assert.Equal("jetClip", Sound);
		Assert.Equal("0", Text(P + "Jet/Count"));
		Assert.True(Active(P + "JetBar") && !Get<UIButton>(P + "Jet").isEnabled && !Active("Player/ParticleEmitters"));
		// A full tilt in flight sets the mesh to exactly x 6 and lifts it to 3.5 to 4, with at
		// least 50 coins active along the way.
		Do("tilt 1");
		Do("wait 2");
		Assert.Equal(6, Find("Player/PlayerMesh").transform.localPosition.x);
		Assert.InRange(Find("Player/PlayerMesh").transform.localPosition.y, 3.5f, 4);
		Assert.True(Gm.coinsList.Count(c => c.activeInHierarchy) >= 50);
		// Ten seconds after takeoff in all, the flight has ended and the jet button and particle
		// emitters are back.
		Do("tilt 0", "wait 8");
		Assert.False(Things.flying);
		Assert.True(Get<UIButton>(P + "Jet").isEnabled && Active("Player/ParticleEmitters") && !Active(P + "JetBar"));
	}

	[Fact]
	public void Fights()
	{
		Play();
		Do("swipe left");
		// A left swipe plays either a punch or a kick, each with its own hit object, so either
		// branch passes.
		Assert.True(Rider.IsPlaying("SportsCharLeftPunch") && Active("Player/PlayerMesh/SportsChar/LeftPunch")
			|| Rider.IsPlaying("SportsCharLeftKick") && Active("Player/PlayerMesh/SportsChar/LeftKick"));
		const string fat = "DynamicThings/Fatguy/Body";
		// The hit with Surroundings adds the fat guy to nearByOpponents; he then moves right
		// within 2 s.
		Do("hit " + fat + " Player/PlayerMesh/Surroundings");
		Assert.Contains(Find(fat).transform, Things.nearByOpponents);
		float x = Find(fat).transform.localPosition.x;
		Do("wait 2");
		Assert.True(Find(fat).transform.localPosition.x > x);
		// Up to 10 right swipes, each with 2.05 s to play out, until one of the three looking-back
		// animations runs.
		for (int i = 0; i < 10 && !Rider.IsPlaying("SportsCharLookingBack1") && !Rider.IsPlaying("SportsCharLookingBack2") && !Rider.IsPlaying("SportsCharLookingBack3"); i++)
			Do("swipe right", "wait 2.05");
		Assert.Matches("SportsCharLookingBack[123]", Rider.Cast<AnimationState>().First(s => Rider.IsPlaying(s.name)).name);
		Opponent fatguy = Get<Opponent>("DynamicThings/Fatguy");
		float speed = fatguy.moveSpeed;
		Punch(1);
		// One punch gives 10 coins, a notice and the hit sound, and divides the fat guy's speed by
		// 1.75, so 35 becomes 20.
		Assert.Equal(10, Manager.Instance.currentCoins);
		Assert.Equal("+10 coins", Text(A + "TextClone"));
		Assert.Equal("hitSound", Sound);
		Assert.Equal(speed / 1.75f, fatguy.moveSpeed);
		// Leaving Surroundings removes him from the list again.
		Do("leave " + fat + " Player/PlayerMesh/Surroundings");
		Assert.Empty(Things.nearByOpponents);
		Do("hit DynamicThings/Truck/Body/Left");
		// A hit on the truck's left side shoves input to -0.75 and plays the left hurt animation;
		// input is back at 0 within 0.6 s.
		Assert.Equal(-0.75f, Bike.inputValue);
		Assert.True(Rider.IsPlaying("SportsCharLeftHurt"));
		Do("wait 0.6");
		Assert.Equal(0, Bike.inputValue);
	}

	[Fact]
	public void CrashAndRevive()
	{
		PlayerPrefs.SetInt("TotalCoins", 200);
		Play();
		Crash();
		Assert.Equal("accidentSound", Sound);
		Assert.True(Active(A + "SaveMeUI"));
		// The crash slows time to 0.2 and saves the current score as best at once.
		Assert.Equal(0.2f, Time.timeScale);
		Assert.Equal(Manager.Instance.currentGameScore, PlayerPrefs.GetInt("PersonalBestScore"));
		Do("wait 4.9");
		// The save button is still hidden at 4.9 s and can be tapped at 5.1 s, the wait
		// CrashToOptions uses.
		Assert.False(Active(S + "SaveMeButton"));
		Do("wait 0.2", "tap " + S + "SaveMeButton");
		Assert.Equal("200", Text(S + "SaveOptions/totalcoins"));
		Do("tap " + S + "SaveOptions/Revive");
		// Revive costs 150 of the 200 saved coins, leaving 50, and clears every obstacle.
		Assert.Equal(50, PlayerPrefs.GetInt("TotalCoins"));
		Assert.False(Active(A + "SaveMeUI"));
		Assert.DoesNotContain(Things.gameObstacles, o => o.activeSelf);
		Do("wait 0.5");
		// A countdown with time at 0: 3 at 0.5 s, 2 a second later, gone by 3.5 s with time back
		// at 1.
		Assert.Equal("3", Text(A + "Counter"));
		Assert.Equal(0, Time.timeScale);
		Do("wait 1");
		Assert.Equal("2", Text(A + "Counter"));
		Do("wait 2");
		Assert.False(Active(A + "Counter"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("resumeClip", Sound);
		Assert.True(Active("Player/PlayerMesh/SportsChar"));
	}

	[Fact]
	public void RunEnd()
	{
		PlayerPrefs.SetInt("PersonalBestScore", 10);
		Play();
		Crash();
		// After the crash and 11.2 s the high-score screen is up and a best above 0 is saved.
		Do("wait 11.2");
		int best = PlayerPrefs.GetInt("PersonalBestScore");
		Assert.True(best > 0);
		Assert.True(Active(A + "ShowHighScoreUI") && Active("HighScore"));
		Do("wait 3", "tap HighScore");
		Assert.True(Active(A + "OutTimeUI"));
		// Tapping HighScore leads to the run-over panel, with the player object gone and the shown
		// score at least the saved best.
		Assert.Null(Host.Lookup("Player"));
		Assert.True(int.Parse(Text(A + "OutTimeUI/ScoreValue")) >= best);
		Assert.Equal("0", Text(A + "OutTimeUI/TotalCoins"));
		Assert.True(Active(A + "FbPopup"));
		Do("wait 1.1");
		// After 1.1 s the global list holds 26 rows.
		Assert.Equal(26, Find(A + "OutTimeUI/GlobalPanel/Container/Scroll View/Grid").transform.childCount);
		string said = Do("tap " + A + "FbPopup/Connect", "wait 1");
		Assert.False(Active(A + "FbPopup"));
		Assert.Contains("submitted to fb", said);
		var form = new WWWForm();
		form.AddField("function", "getUserRankAndInfo");
		form.AddField("fbid", "10001");
		// The WWW stub sends this form as a real POST, so the check reads what the server now
		// holds for 10001: the name Alex and the run's best score.
		Assert.Matches("\"name\":\"Alex\".*\"score\":\"" + best + "\"", new WWW(GameServer.Current.HelperUrl, form).text);
	}

	[Fact]
	public void PauseAndResume()
	{
		Play();
		// After pausing and 0.3 s, time is 0, menu music plays and the pause panel is fully shown
		// with the score and 0 MILES.
		Do("wait 1", "tap " + P + "Pause", "wait 0.3");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("menuMusic", SoundManager.instance.musicSource.clip.name);
		Assert.Equal(1, Get<UIPanel>(A + "PauseTimeUI").alpha);
		int score = Score;
		Assert.Equal("" + Manager.Instance.currentGameScore, Text(A + "PauseTimeUI/Score"));
		Assert.Equal("0 MILES", Text(A + "PauseTimeUI/DistanceTravelled"));
		Do("wait 1");
		// The score must not move during a second of pause.
		Assert.Equal(score, Score);
		Do("tap " + A + "PauseTimeUI/Resume");
		// Resume starts a countdown from 3; 3.1 s later time and race music are back.
		Assert.Equal("3", Text(A + "Counter"));
		Do("wait 3.1");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("raceMusic", SoundManager.instance.musicSource.clip.name);
		Assert.True(Score > score);
		// Going to the background pauses the run again.
		Do("wait 0.5", "background", "wait 0.3");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, Get<UIPanel>(A + "PauseTimeUI").alpha);
	}

	/// <summary>
	/// Path of the first UIButton under CompareFbScores, the button that opens a profile during the
	/// run.
	/// </summary>
	static string ProfileButton => PathOf(Find(P + "CompareFbScores").GetComponentInChildren<UIButton>().gameObject);

	[Fact]
	public void InGameProfile()
	{
		Play();
		// Opening the profile stops time and shows the user's details; Back starts the countdown,
		// and time returns 3.1 s later.
		Do("tap " + ProfileButton, "wait 0.5");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Ines Costa", Text(A + "UserProfile/UserDetails/name"));
		Assert.True(Active(A + "UserProfile/UserDetails"));
		Do("tap " + A + "UserProfile/Back");
		Assert.True(Active(A + "Counter"));
		Do("wait 3.1");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Interstitials()
	{
		// 150 coins is exactly the revive price seen in CrashAndRevive, so one revive can be paid.
		PlayerPrefs.SetInt("TotalCoins", 150);
		Play();
		AdsStandIn ads = Get<AdsStandIn>("Manager/Ads");
		// Two profile visits during the run show no interstitial; the revive then shows the first.
		for (int i = 0; i < 2; i++) Do("tap " + ProfileButton, "tap " + A + "UserProfile/Back", "wait 3.1");
		Assert.Equal(0, ads.interstitialsShown);
		CrashToOptions();
		string said = Do("tap " + S + "SaveOptions/Revive");
		Assert.Contains("Ad: interstitial", said);
		Assert.Equal(1, ads.interstitialsShown);
		Assert.Equal(1, Time.timeScale);
		// In the menu only the interstitial's close, by Manager's InterstitialClosed, restores time.
		Do("load Menu0", "wait 0.5");
		// Three menu ad calls add exactly one interstitial, and its close brings time back to 1.
		OwnProfileThrice();
		Assert.Equal((2, 1f), (ads.interstitialsShown, Time.timeScale));
		// With RemoveAds set, three more calls show none.
		PlayerPrefs.SetInt("RemoveAds", 1);
		OwnProfileThrice();
		Assert.Equal(2, ads.interstitialsShown);
	}

	// Three ad calls in the menu: the own profile opened and closed three times.
	static void OwnProfileThrice()
	{
		for (int i = 0; i < 3; i++) Do("tap " + A + "MainMenu/MyProfile", "tap " + A + "UserProfile/Back");
	}

	/// <summary>
	/// Adds the CompareFbScores label to the current score, the sum PlayersAheadFromServer computes
	/// inline.
	/// </summary>
	static int Ahead => int.Parse(Text(P + "CompareFbScores/NameBg/Label")) + Manager.Instance.currentGameScore;

	[Fact]
	public void PlayersAheadOtherPlayTypes()
	{
		PlayerPrefs.SetInt("PersonalBestScore", 1000);
		// Without appInfo the run is single play: +0 ahead and a target equal to the stored best
		// of 1000.
		Manager.Instance.appInfo = null;
		Play();
		Assert.Equal("single", Manager.Instance.playType);
		Assert.Equal("+0", Text(P + "CompareFbScores/OvertakeBg/Label"));
		Assert.InRange(Ahead, 999, 1001);
		// Host.Start is called between phases, and the stored best is then set again for the next
		// run.
		Host.Start();
		PlayerPrefs.SetInt("PersonalBestScore", 1000);
		// With the server marked down the run is global play, again measured against the stored
		// 1000.
		GameServer.Current.Down = true;
		Play();
		Assert.Equal("global", Manager.Instance.playType);
		Assert.Equal("+0", Text(P + "CompareFbScores/OvertakeBg/Label"));
		Assert.InRange(Ahead, 999, 1001);
		Host.Start();
		// Nothing in the game sets the friends play type, so the test sets it before the game loads.
		Do("tap " + A + "MainMenu/ConnectToFb", "wait 0.5");
		Manager.Instance.playType = "friends";
		Manager.Instance.tutorialFlag = false;
		Do("load Game0", "wait 0.5");
		// In friends play 7 players are ahead and the target is about 650.
		Assert.Equal("+7", Text(P + "CompareFbScores/OvertakeBg/Label"));
		Assert.InRange(Ahead, 649, 651);
	}

	[Fact]
	public void BoostMeterFillsFiveLevelsAndDrainsTwiceAsFast()
	{
		Play();
		Do("press " + P + "Boost", "wait 1.1");
		// Boost fills its first level in 1.1 s and all five by 5.6 s, when the slider is full.
		Assert.Equal("1", Text(P + "ScoreEnergy/BoostValue"));
		Do("wait 4.5");
		Assert.Equal("5", Text(P + "ScoreEnergy/BoostValue"));
		Assert.Equal(1, Get<UISlider>(P + "ScoreEnergy").value);
		int before = Score;
		Do("wait 1");
		// At full boost the score gains 300 a second, six times the 50 seen without boost.
		Assert.Equal(300, Score - before);
		Do("release " + P + "Boost", "wait 0.5");
		// Released, it drains one level in 0.5 s and all five by 2.6 s, about twice the rate it
		// filled.
		Assert.Equal("4", Text(P + "ScoreEnergy/BoostValue"));
		Do("wait 2.1");
		Assert.Equal("0", Text(P + "ScoreEnergy/BoostValue"));
		Assert.Equal(0, Get<UISlider>(P + "ScoreEnergy").value);
	}

	[Fact]
	public void MilesShownAtEachFiveMileStep()
	{
		Play();
		Offscreen(18);
		Do("wait 5");
		// The text may be null when no notice has shown, hence the empty-string fallback; 18
		// pieces and 5 s do not reach 5 miles.
		Assert.DoesNotContain("miles", Text(A + "TextClone") ?? "");
		Offscreen(5);
		Do("wait 5");
		// 23 pieces and 10 s in all reach 5 miles; 46 pieces and 15 s reach 10.
		Assert.Equal("5miles", Text(A + "TextClone"));
		Offscreen(23);
		Do("wait 5");
		Assert.Equal("10miles", Text(A + "TextClone"));
	}

	[Fact]
	public void RevivePoolsSavedAndRunCoins()
	{
		PlayerPrefs.SetInt("TotalCoins", 100);
		Play();
		Punch(4);
		CrashToOptions();
		// 100 saved plus 4 punches at 10 coins makes 140, under the revive price of 150.
		Assert.Equal("140", Text(S + "SaveOptions/totalcoins"));
		Do("tap " + S + "SaveOptions/Revive");
		Assert.True(Active(A + "InsufficientUI"));
		// The refused revive leaves the saved coins at 100.
		Assert.Equal(100, PlayerPrefs.GetInt("TotalCoins"));
		Do("tap " + A + "InsufficientUI/Close");
		Assert.True(Active(A + "SaveMeUI") && !Active(A + "InsufficientUI"));
		// Second run: 100 saved plus 8 punches gives 180; the revive takes all 100 saved coins and
		// 50 of the run's 80, leaving 30 in the run.
		Host.Start();
		PlayerPrefs.SetInt("TotalCoins", 100);
		Play();
		Punch(8);
		CrashToOptions();
		Do("tap " + S + "SaveOptions/Revive", "wait 4");
		Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
		Assert.Equal("30", Text(P + "Coins"));
	}

	[Fact]
	public void MissileNeedsATargetWithin200AndTakesTheNearest()
	{
		PlayerPrefs.SetInt("Misiles", 1);
		Play();
		// After three pieces no obstacle is within 200, so firing does nothing and the count stays
		// 1.
		Offscreen(3);
		Do("tap " + P + "Fire");
		Assert.Equal("1", Text(P + "Fire/Count"));
		Assert.False(Active("Player/GunPrefab"));
		Vector3 me = Bike.transform.position;
		while (Things.gameObstacles.All(o => Vector3.Distance(o.transform.position, me = Bike.transform.position) >= 200)) Do("wait 0.2");
		// me is reassigned inside the loop's condition, so it holds the bike position from the
		// last check.
		GameObject nearest = Things.gameObstacles.OrderBy(o => Vector3.Distance(o.transform.position, me)).First();
		Do("tap " + P + "Fire");
		// The bullet aims at the nearest obstacle's first child.
		Assert.Equal(nearest.transform.GetChild(0), Gm.bulletList[0].GetComponent<BulletScript>().target);
		// A second tap 0.5 s later fires nothing: one bullet exists and the count is 0.
		Do("wait 0.5", "tap " + P + "Fire");
		Assert.Single(Gm.bulletList);
		Assert.Equal("0", Text(P + "Fire/Count"));
	}

	[Fact]
	public void SaveOfferNoticesAndItsEnd()
	{
		// A best of 100000 keeps the run from setting a high score, so no high-score screen
		// follows the close.
		PlayerPrefs.SetInt("PersonalBestScore", 100000);
		Play();
		CrashToOptions();
		HZIncentivizedAd.videoAvailable = true;
		// With a video available, the video option reports a finished video.
		Assert.Contains("Heyzap video finished", Do("tap " + S + "SaveOptions/Video"));
		HZIncentivizedAd.videoAvailable = false;
		Do("tap " + S + "SaveOptions/Video");
		// Without one, a no-video notice shows for about 2 s.
		Assert.True(Active(A + "NoVideoAvailable"));
		Do("wait 2.1");
		Assert.False(Active(A + "NoVideoAvailable"));
		// The notice also shows over the invite panel, and closing the invite hides both.
		Do("tap " + S + "SaveOptions/Invite", "wait 2.5", "tap " + S + "SaveOptions/Video");
		Assert.True(Active(A + "InviteFriends") && Active(A + "NoVideoAvailable"));
		Do("tap " + A + "InviteFriends/Close");
		Assert.False(Active(A + "NoVideoAvailable") || Active(A + "InviteFriends"));
		// Without appInfo the video option shows the no-internet panel instead.
		Manager.Instance.appInfo = null;
		Do("tap " + S + "SaveOptions/Video", "wait 0.3");
		Assert.Equal(1, Get<UIPanel>(A + "NoInternet").alpha);
		// Closing the options ends the run at the run-over panel.
		Do("tap " + S + "SaveOptions/Close");
		Assert.True(Active(A + "OutTimeUI"));
		Do("wait 0.1");
		Assert.Null(Host.Lookup("HighScore"));
		Assert.Null(Host.Lookup(A + "ShowHighScoreUI"));
	}

	[Fact]
	public void PoolsReuseFreeObstaclesAndCapOpponentsAtEight()
	{
		PlayerPrefs.SetInt("TotalCoins", 150);
		Play();
		// Seven pieces bring the opponent count to 8.
		Offscreen(7);
		Assert.Equal(8, Gm.opponentsList.Count);
		int n = Things.gameObstacles.Count;
		CrashToOptions();
		Do("tap " + S + "SaveOptions/Revive");
		// After the revive and one more piece the obstacle count is unchanged and a single
		// obstacle is active, so a free one was reused.
		Offscreen();
		Assert.Equal(n, Things.gameObstacles.Count);
		Assert.Single(Things.gameObstacles, o => o.activeSelf);
	}
}
