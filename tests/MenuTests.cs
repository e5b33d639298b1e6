/*
 * These tests drive the menu scenes with host commands and check active objects, label text,
 * PlayerPrefs values, sounds played, and the calls FB records. Relaunch wipes engine and FB state
 * and reloads a scene, so settings that act only at start, such as server flags or saved bike and
 * rider, must be set before it. Output from Do is searched for "refused", which marks a tap on a
 * control that is not active. The Rule_ tests pin down coin payment order, bike paging
 * wrap-around, leaderboard paging, invite batching and server failure.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu, run through host events.
public class MenuTests : HostTest
{
	/// <summary>
	/// Each prefix names a panel under A; P points into the profile panel's details.
	/// </summary>
	const string M = A + "MainMenu/", G = A + "GarageMenu/", S = A + "Store/", L = A + "Leaderboard/", I = A + "InviteFriends/", P = A + "UserProfile/UserDetails/";
	/// <summary>
	/// These are the scroll views of the main menu top scores and of the global and friends
	/// leaderboards; Rows appends "Grid".
	/// </summary>
	const string Top = M + "TOPSCORESBGPanel/Container/Scroll View/", Glob = L + "GlobalPanel/Container/Scroll View/", Fr = L + "FriendsPanel/Container/Scroll View/";

	// The app starts again (saved data cleared) and opens scene; prefs set after the wipe.
	static void Relaunch(string scene = "Menu0", params (string key, int value)[] prefs)
	{
		Engine.Reset();
		FB.Reset();
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		// The short wait gives start-up code time to run before the test asserts.
		Do("load " + scene, "wait 0.1");
	}

	/// <summary>
	/// Alerts stack in sibling order; closing one removes it from this list.
	/// </summary>
	static string[] Alerts() => Find("UI Root/Anchor").transform.Cast<Transform>().Where(t => t.name == "Alert(Clone)").Select(t => t.GetComponentInChildren<UILabel>().text).ToArray();

	/// <summary>
	/// Only the saved total is read here; run coins held by Manager are separate.
	/// </summary>
	static int Coins => PlayerPrefs.GetInt("TotalCoins");

	static string Last => SoundManager.instance.soundSource.lastPlayed.name;

	/// <summary>
	/// Leaderboard grids also hold a "more" row, which tests subtract; a grid with nothing loaded
	/// still counts 1.
	/// </summary>
	static int Rows(string scroll) => Find(scroll + "Grid").transform.childCount;

	[Fact]
	public void MainMenu()
	{
		// A fresh start has no user name, so the greeting ends in a space; it is logged out, shows
		// the first bike and rider, and shows one banner.
		Assert.Equal("WELCOME ", Text(M + "WelcomeRider"));
		Assert.True(Active(M + "ConnectToFb") && !Active(M + "Logout") && Active("Bikes/Sports") && Active("Riders/Rider0"));
		Assert.Equal("menuMusic", SoundManager.instance.musicSource.clip.name);
		Assert.Equal(1, Get<AdsStandIn>("Manager/Ads").bannersShown);
		Assert.Equal("Kenji Sato", Text(Top + "Grid/00001/name"));
		Assert.Equal("TOPSCORESBGSelected", Get<UIButton>(M + "TOPSCORESBG").normalSprite);
		Assert.False(Active(A + "VersionUpdate") || Active(A + "ServerQuit"));

		// A newer app version and the quit flag make both popups appear after Relaunch; saved
		// RemoveAds hides the banner, and saved Bike 2 and Rider 1 pick Racer and Rider1.
		GameServer.Current.AppVersion = "2";
		GameServer.Current.Quit = "YES";
		Relaunch("Menu1", ("RemoveAds", 1), ("Bike", 2), ("Rider", 1));
		Assert.True(Active("Bikes/Racer") && Active("Riders/Rider1") && !Active("Bikes/Sports"));
		Assert.Equal(0, Get<AdsStandIn>("Manager/Ads").bannersShown);
		Assert.True(Active(A + "VersionUpdate") && Active(A + "ServerQuit"));
	}

	[Fact]
	public void Riders()
	{
		// ChangeRider switches between the two riders and saves the index each time.
		Do("tap " + M + "ChangeRider");
		Assert.True(Active("Riders/Rider1") && !Active("Riders/Rider0"));
		Assert.Equal(1, PlayerPrefs.GetInt("Rider"));
		Do("tap " + M + "ChangeRider");
		Assert.True(Active("Riders/Rider0") && !Active("Riders/Rider1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Rider"));
	}

	[Fact]
	public void Garage()
	{
		// Right shows the next bike, and the 2.1 s wait covers the transition. Chopper costs 2000,
		// so with no coins UnlockBike opens BuyCoins and the saved bike stays 0.
		Do("tap " + M + "Garage", "tap " + G + "Right", "wait 2.1");
		Assert.True(Active("Bikes/Chopper") && !Active("Bikes/Sports"));
		Assert.Equal("2000", Text(G + "Price"));
		Assert.True(Active(G + "UnlockBike") && !Active(G + "PICK&GO"));
		Do("tap " + G + "UnlockBike");
		Assert.True(Active(A + "BuyCoins"));
		Assert.Equal(0, PlayerPrefs.GetInt("Bike"));

		PlayerPrefs.SetInt("TotalCoins", 2500);
		Do("tap " + G + "UnlockBike");
		// 2500 minus the 2000 price leaves 500, and the chopper becomes the saved bike.
		Assert.Equal(500, Coins);
		Assert.Equal("500", Text(G + "CoinsYouHave"));
		Assert.Equal(1, PlayerPrefs.GetInt("Bike"));
		Assert.Equal(0, PlayerPrefsX.GetIntArray("UnlockedBikes")[1]);
		Assert.False(Active(G + "Price") || Active(G + "UnlockBike") || !Active(G + "PICK&GO"));

		// Moving to the locked Racer and backing out without buying keeps the saved bike at 1, so
		// Chopper is shown again.
		Do("tap " + G + "Right", "wait 2.1", "tap " + G + "Back", "wait 2.1");
		Assert.True(Active("Bikes/Chopper") && !Active("Bikes/Racer"));
		Assert.Equal(1, PlayerPrefs.GetInt("Bike"));
	}

	[Fact]
	public void Store()
	{
		// 300 coins cover one missile plus one jet and leave 0, so the third buy is denied.
		PlayerPrefs.SetInt("TotalCoins", 300);
		Do("tap " + M + "Store");
		Assert.Equal("YOU HAVE 0", Text(S + "Misiles/MisilesYouHave"));
		Assert.Equal("300", Text(S + "TotalCoins"));
		Do("tap " + S + "Misiles/Buy", "tap " + S + "Jets/Buy");
		Assert.Equal("YOU HAVE 1", Text(S + "Misiles/MisilesYouHave"));
		Assert.Equal("YOU HAVE 1", Text(S + "Jets/JetsYouHave"));
		Assert.Equal("0", Text(S + "TotalCoins"));
		Assert.Equal((0, 1, 1), (Coins, PlayerPrefs.GetInt("Misiles"), PlayerPrefs.GetInt("Jets")));
		Assert.Equal("buyClip", Last);

		Do("tap " + S + "Jets/Buy");
		Assert.Equal("denyClip", Last);
		Assert.True(Active(S + "Jets/InsufficientCoins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Jets"));
		// The InsufficientCoins notice hides itself after about two seconds.
		Do("wait 2.2");
		Assert.False(Active(S + "Jets/InsufficientCoins"));
	}

	[Fact]
	public void Purchases()
	{
		// While purchases are not paid, the 5000-coin pack adds nothing; after
		// SetPaidForTest(true) the same tap credits 5000.
		Do("tap " + M + "Garage", "tap " + G + "Right", "wait 2.1", "tap " + G + "UnlockBike", "tap " + A + "BuyCoins/FiveKCoins");
		Assert.Equal(0, Coins);
		InAppStore.SetPaidForTest(true);
		Do("tap " + A + "BuyCoins/FiveKCoins");
		Assert.Equal((5000, "5000"), (Coins, Text(G + "CoinsYouHave")));
		Do("tap " + A + "BuyCoins/Close");
		Assert.False(Active(A + "BuyCoins"));

		InAppStore.SetPaidForTest(false);
		Do("tap " + G + "Back", "tap " + M + "Store", "tap " + S + "SkipAds", "tap " + S + "Restore");
		// The first "Purchase failed" is still the alert from the unpaid coin pack; SkipAds adds
		// the second, and Restore with nothing bought adds the third.
		Assert.Equal(new[] { "Purchase failed", "Purchase failed", "Nothing to restore" }, Alerts());
		Do("tap " + A + "Alert(Clone)/Close");
		Assert.Equal(new[] { "Purchase failed", "Nothing to restore" }, Alerts());
		Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
		InAppStore.SetPaidForTest(true);
		Do("tap " + S + "SkipAds");
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
		Assert.False(Get<UIButton>(S + "SkipAds").isEnabled);

		// After the wipe, Restore brings RemoveAds back but not the 5000 bought coins.
		Relaunch();
		Do("tap " + M + "Store", "tap " + S + "Restore");
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("RemoveAds"), Coins));
	}

	[Fact]
	public void Settings()
	{
		Assert.Equal((1f, 1f), (SoundManager.instance.soundSource.volume, SoundManager.instance.musicSource.volume));
		// Slider values set both volumes and are saved, so after a reload the sliders show them
		// again.
		Do("tap " + M + "Settings", "slide " + A + "Settings/Sound 0.25", "slide " + A + "Settings/Music 0.5");
		Assert.Equal((0.25f, 0.5f), (SoundManager.instance.soundSource.volume, SoundManager.instance.musicSource.volume));
		Assert.Equal((0.25f, 0.5f), (PlayerPrefs.GetFloat("Sound"), PlayerPrefs.GetFloat("Music")));
		Do("load Menu0", "wait 0.1");
		Assert.Equal((0.25f, 0.5f), (Get<UISlider>(A + "Settings/Sound").value, Get<UISlider>(A + "Settings/Music").value));
	}

	[Fact]
	public void Navigation()
	{
		// The store's buy button is refused until the store opens; Escape closes the store again.
		Assert.Contains("refused", Do("tap " + S + "Misiles/Buy"));
		Do("tap " + M + "Store");
		Assert.Equal("backwardSound", Last);
		Assert.DoesNotContain("refused", Do("tap " + S + "Misiles/Buy"));
		Assert.Contains("refused", Do("tap " + M + "Garage"));
		Do("key escape");
		Assert.Contains("refused", Do("tap " + S + "Misiles/Buy"));
		Assert.DoesNotContain("refused", Do("tap " + M + "Settings"));

		Do("tap " + A + "Settings/Close");
		// Once Settings is closed, its email button is inactive.
		Assert.Contains("refused", Do("tap " + A + "Settings/Email"));
		Do("tap " + M + "Leaderboard");
		Assert.Equal("GlobalSelected", Get<UIButton>(L + "Global").normalSprite);
		Assert.True(Active(L + "GlobalPanel/Container") && !Active(L + "FriendsPanel/Container"));
		// The selected tab takes the Selected sprite and is disabled, so tapping it again does
		// nothing.
		Do("tap " + L + "Friends");
		Assert.Equal(("Global", "FriendsSelected"), (Get<UIButton>(L + "Global").normalSprite, Get<UIButton>(L + "Friends").normalSprite));
		Assert.True(!Active(L + "GlobalPanel/Container") && Active(L + "FriendsPanel/Container"));
		Assert.False(Get<UIButton>(L + "Friends").isEnabled);
		Do("tap " + L + "Invite", "wait 0.2");
		Assert.True(Active(L + "InvitePanel/Container") && !Active(L + "FriendsPanel/Container"));
		Do("tap " + A + "InviteFriends/Close", "tap " + L + "Global");
		Assert.False(Active(L + "InvitePanel/Container"));

		Do("tap " + L + "Back", "tap " + M + "FRIENDSBG");
		Assert.Equal("FRIENDSBGSelected", Get<UIButton>(M + "FRIENDSBG").normalSprite);
		Assert.True(Active(M + "FRIENDSBGPanel/Container") && !Active(M + "TOPSCORESBGPanel/Container"));
	}

	[Fact]
	public void GlobalLeaderboard()
	{
		Do("tap " + M + "Leaderboard", "wait 0.1");
		// Without the "more" row there are 25 players; EndOfPlayers shows because no further page
		// exists.
		Assert.Equal(25, Rows(Glob) - 1);
		Assert.Equal(("1", "Kenji Sato", "24000"), (Text(Glob + "Grid/00001/rank"), Text(Glob + "Grid/00001/name"), Text(Glob + "Grid/00001/score")));
		Assert.True(Active(Glob + "Grid/00001/iOS") && !Active(Glob + "Grid/00001/Android") && Active(Glob + "Grid/00002/Android"));
		Assert.False(Active(Top + "Grid/00001/iOS"));
		Assert.NotNull(Get<UITexture>(Glob + "Grid/00001/pic").mainTexture);
		Assert.True(Active(Glob + "EndOfPlayers"));
		Assert.Equal(0, Find(Top + "My rank").transform.childCount);
		// With fbid set to a listed player's id, a reload adds a single My rank label for that
		// player.
		PlayerPrefs.SetString("fbid", "20002");
		Do("load Menu0", "wait 0.1");
		Assert.Equal("MY RANK IS -2  SCORE- 19500", Find(Top + "My rank").transform.Cast<Transform>().Single().GetComponent<UILabel>().text);
	}

	[Fact]
	public void FriendsLeaderboard()
	{
		Do("tap " + M + "Leaderboard", "tap " + L + "Friends", "wait 0.1");
		// The friends board stays empty until login; after connecting, 7 rows load and the connect
		// button hides.
		Assert.True(Active(Fr + "ConnectToFb"));
		Assert.Equal(0, Rows(Fr));
		Do("tap " + Fr + "ConnectToFb", "wait 0.2");
		Assert.Equal(7, Rows(Fr));
		Assert.Equal(("1", "Omar Haddad"), (Text(Fr + "Grid/00001/rank"), Text(Fr + "Grid/00001/name")));
		Assert.Equal("Mia Rossi", Text(Fr + "Grid/00007/name"));
		Assert.False(Active(Fr + "ConnectToFb"));
	}

	[Fact]
	public void Profiles()
	{
		// Tapping a row opens that player's profile; after Back, the Garage tap is accepted, so
		// the main menu is active again.
		Do("tap " + Top + "Grid/00002/20002", "wait 0.1");
		Assert.True(Active(P + "name"));
		Assert.Equal(("Ana Souza", "Rank -2", "2050", "female"), (Text(P + "name"), Text(P + "rank"), Text(P + "coins"), Text(P + "gender")));
		Do("tap " + A + "UserProfile/Back");
		Assert.DoesNotContain("refused", Do("tap " + M + "Garage"));
		Do("tap " + G + "Back");

		// MyProfile takes its name and coins from PlayerPrefs.
		PlayerPrefs.SetString("UserName", "Rider");
		PlayerPrefs.SetInt("TotalCoins", 77);
		Do("tap " + M + "MyProfile");
		Assert.Equal(("Rider", "77", "Online"), (Text(P + "name"), Text(P + "coins"), Text(P + "status")));
	}

	[Fact]
	public void Facebook()
	{
		Assert.True(Get<FacebookLogin>("FacebookObject").enabled);
		// With login refused, each of the three taps that need Facebook raises its own alert.
		FB.RefuseLogin = true;
		Do("tap " + M + "ConnectToFb", "tap " + M + "Share", "tap UI Root/ChatRoom/Login", "wait 0.1");
		Assert.Equal(3, Alerts().Count(a => a == "Facebook Not Logged In"));
		Assert.True(Active(M + "ConnectToFb"));

		FB.RefuseLogin = false;
		// A successful login saves the profile fields to PlayerPrefs and fills in rank, picture,
		// friends and greeting.
		Do("tap " + M + "ConnectToFb", "wait 0.2");
		Assert.Equal(("10001", "Alex", "22", "male"), (PlayerPrefs.GetString("fbid"), PlayerPrefs.GetString("UserName"), PlayerPrefs.GetString("rank"), PlayerPrefs.GetString("gender")));
		Assert.Contains("Facebook successfully logged in", Alerts());
		Assert.True(!Active(M + "ConnectToFb") && Active(M + "Logout"));
		Assert.Equal("22", Text(M + "Rank"));
		Assert.NotNull(Get<UITexture>(M + "ProfilePic").mainTexture);
		Assert.Equal(7, Rows(M + "FRIENDSBGPanel/Container/Scroll View/"));
		Assert.Equal("WELCOME Alex", Text(M + "WelcomeRider"));

		Do("tap " + M + "Logout");
		Assert.True(Active(M + "ConnectToFb") && !Active(M + "Logout"));
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void Invites()
	{
		Do("tap " + M + "InviteAndGetCoins", "wait 3");
		Assert.True(Active(I + "Scroll View"));
		// The first page shows 100 friends plus one extra child.
		Assert.Equal(101, Find(I + "Scroll View/Table").transform.childCount);
		Assert.Equal("Friend 1", Text(I + "Scroll View/Table/1/Name"));
		for (int i = 1; i <= 7; i++) Do("toggle " + I + "Scroll View/Table/" + i + "/Check");
		// Reward is 100 coins for each full group of five selected friends: 7 selected give 100,
		// and a later single tick gives 0.
		Assert.Equal("100", Text(I + "RewardCoins"));
		Do("tap " + I + "Send", "wait 0.1");
		Assert.Equal(7, FB.SentRequests.Single().Length);
		Assert.Equal(100, Coins);
		Assert.Contains("You earned 100 Coins", Alerts());
		Assert.False(Active(I + "Scroll View"));
		// Invited friends leave the list, so 120 minus 7 leaves 113, and the next opening starts
		// at Friend 8.
		Assert.Equal(113, Manager.Instance.inviteFrndsList.Count);
		Do("tap " + M + "InviteAndGetCoins", "wait 3");
		Assert.Equal("Friend 8", Text(I + "Scroll View/Table/1/Name"));
		for (int i = 1; i <= 5; i++) Do("toggle " + I + "Scroll View/Table/" + i + "/Check");
		// Friends ticked before a Close are no longer selected at the next opening.
		Do("tap " + I + "Close", "tap " + M + "InviteAndGetCoins", "wait 3", "toggle " + I + "Scroll View/Table/1/Check");
		Assert.Equal("0", Text(I + "RewardCoins"));
		Do("tap " + I + "Close");
		Assert.False(Active(I + "Scroll View"));
		// CheckAll selects the friends on later pages too, and loading a page keeps the selection.
		Do("tap " + M + "InviteAndGetCoins", "wait 3", "toggle " + I + "CheckAll", "slide " + I + "Scroll Bar 1", "wait 1");
		Do("toggle " + I + "Scroll View/Table/5/Check");
		// Row 5 is Friend 12, so 112 of the 113 friends are selected: 22 full groups of five give
		// 2200. Requests go out at most 50 at a time, so the log reads 7, then 50, 50 and 12.
		Assert.Equal("2200", Text(I + "RewardCoins"));
		Assert.DoesNotContain("Error", Do("tap " + I + "Send", "wait 0.1"));
		Assert.Equal(new[] { 7, 50, 50, 12 }, FB.SentRequests.Select(r => r.Length));
		Assert.Equal("Friend 12", ((Dictionary<string, object>)Manager.Instance.inviteFrndsList.Single())["name"]);
	}

	[Fact]
	public void ChallengeAndWallPost()
	{
		Do("tap " + M + "Share", "wait 0.2");
		// Share posts the current score of 0 to the wall.
		Assert.Equal("I just Scored 0. Friends Checkout Endless Rash Drive Game", FB.Posts.Single());
		Do("tap " + M + "Challenge", "wait 0.1", "tap " + M + "Share", "wait 0.1");
		// After Challenge, Share sends one request to 6 friends and also posts a second time.
		Assert.Equal(6, FB.SentRequests.Single().Length);
		Assert.Equal(2, FB.Posts.Count);
	}

	[Fact]
	public void Chat()
	{
		GroupChat chat = Get<GroupChat>("UI Root/ChatRoom");
		Do("tap " + M + "Chat");
		Assert.True(chat.enabled);
		Do("tap UI Root/ChatRoom/Close");
		Assert.False(chat.enabled);
		// Login on the closed chat still logs into FB and receives one message.
		Assert.Contains("Chat: message", Do("tap UI Root/ChatRoom/Login", "wait 0.2"));
		Assert.Equal(1, chat.messages);
		Assert.True(FB.IsLoggedIn);
	}

	[Fact]
	public void Links()
	{
		Do("tap " + M + "Settings");
		Assert.Contains("OpenURL: mailto:support@example.com", Do("tap " + A + "Settings/Email"));
		// Rate opens a store link that depends on Application.platform.
		Assert.Contains("OpenURL: https://itunes.apple.com/", Do("tap " + A + "Settings/Rate"));
		Application.platform = RuntimePlatform.Android;
		Assert.Contains("OpenURL: market://details?id=com.jalvorio.endlessrash", Do("tap " + A + "Settings/Rate"));

		GameServer.Current.AppVersion = "2";
		GameServer.Current.Quit = "YES";
		Relaunch();
		// After Relaunch with the server flags set, Download opens the Android store page, and
		// both ServerQuit and the main menu Back end the app.
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.jalvorio.endlessrash", Do("tap " + A + "VersionUpdate/Download"));
		Do("tap " + A + "VersionUpdate/Close");
		Assert.False(Active(A + "VersionUpdate"));
		Assert.Contains("Quit", Do("tap " + A + "ServerQuit/Quit"));
		Assert.Contains("Quit", Do("tap " + M + "Back"));
	}

	[Fact]
	public void Showcase()
	{
		Transform road = Find("Road").transform;
		float z = road.position.z;
		Animation bike = Get<Animation>("Bikes/Sports"), rider = Get<Animation>("Riders/Rider0");
		Do("wait 0.5");
		// The road moves 25 units in 0.5 s, yet after 2.5 s its z is still within 0 to 50, so it
		// is reset as it moves; by then bike and rider play the same trick animation.
		Assert.Equal(z + 25, road.position.z, 1);
		Assert.True(bike.IsPlaying("SportsBikeTiresRotate") && rider.IsPlaying("SportsCharMiddleIdle"));
		Do("wait 2");
		Assert.InRange(road.position.z, 0, 50);
		Assert.Contains(new[] { "LiftingBikeFront", "Wheelie" }, n => rider.IsPlaying("SportsChar" + n) && bike.IsPlaying("SportsBike" + n));
	}

	[Fact]
	public void PlayAndReturn()
	{
		// Play loads Game0 in global mode; pausing and choosing MainMenu returns to Menu0.
		Do("tap " + M + "Play", "wait 0.2");
		Assert.Equal("Game0", Application.loadedLevelName);
		Assert.Equal("global", Manager.Instance.playType);
		Do("tap " + A + "PlayingTimeUI/Pause", "tap " + A + "PauseTimeUI/MainMenu", "wait 0.2");
		Assert.Equal("Menu0", Application.loadedLevelName);
		Assert.True(Active(M + "Play"));
	}

	[Fact]
	public void Rule_CoinsPaidFromSavedThenRunCoins()
	{
		// Cost is taken from saved coins first and then from run coins. 30 saved plus 40 run shows
		// 70, and the 50-coin missile takes all 30 saved and 20 run. The 20 left cannot pay for a
		// second missile.
		PlayerPrefs.SetInt("TotalCoins", 30);
		Manager.Instance.currentCoins = 40;
		Do("tap " + M + "Store");
		Assert.Equal("70", Text(S + "TotalCoins"));
		Do("tap " + S + "Misiles/Buy");
		Assert.Equal((0, 20, "20"), (Coins, Manager.Instance.currentCoins, Text(S + "TotalCoins")));
		Do("tap " + S + "Misiles/Buy");
		Assert.Equal((0, 20, 1), (Coins, Manager.Instance.currentCoins, PlayerPrefs.GetInt("Misiles")));
		Assert.True(Active(S + "Misiles/InsufficientCoins"));
	}

	[Fact]
	public void Rule_BikePriceWrapsAround()
	{
		// Left from the first bike wraps to Racer, the last, priced 5000. A Right tap during that
		// transition is refused with "collider off", and a later Right wraps back to Sports, which
		// shows no price.
		Do("tap " + M + "Garage", "tap " + G + "Left");
		Assert.Contains("collider off", Do("tap " + G + "Right"));
		Do("wait 2.1");
		Assert.True(Active("Bikes/Racer") && !Active("Bikes/Sports"));
		Assert.Equal("5000", Text(G + "Price"));
		Do("tap " + G + "Right", "wait 2.1");
		Assert.True(Active("Bikes/Sports") && !Active("Bikes/Racer"));
		Assert.False(Active(G + "Price") || Active(G + "UnlockBike"));
		Assert.Equal(0, PlayerPrefs.GetInt("Bike"));
	}

	[Fact]
	public void Rule_LeaderboardPagesToEnd()
	{
		// With pages of 10, scrolling only to the middle loads nothing. Each scroll to the end
		// adds a page, from 10 to 20 and then the last 5 of 25. After that EndOfPlayers shows, and
		// neither scrolling nor the more button adds rows.
		Find("ServerScript").GetComponent<ServerScript>().limit_learderboard = 10;
		Do("tap " + M + "Leaderboard", "wait 0.1");
		Assert.Equal(10, Rows(Glob) - 1);
		Assert.False(Active(Glob + "EndOfPlayers"));
		Do("slide " + Glob + "Scroll Bar 0.5", "wait 0.1");
		Assert.Equal(10, Rows(Glob) - 1);
		Do("slide " + Glob + "Scroll Bar 1", "wait 0.1");
		Assert.Equal("Ravi Kumar", Text(Glob + "Grid/00011/name"));
		Assert.Equal(20, Rows(Glob) - 1);
		Do("slide " + Glob + "Scroll Bar 1", "wait 0.1");
		Assert.Equal(25, Rows(Glob) - 1);
		Assert.True(Active(Glob + "EndOfPlayers"));
		Do("slide " + Glob + "Scroll Bar 0.5", "slide " + Glob + "Scroll Bar 1", "wait 0.1", "tap " + Glob + "Grid/more/Button", "wait 0.1");
		Assert.Equal(25, Rows(Glob) - 1);
	}

	[Fact]
	public void Rule_InvitesSentInBatchesOf50()
	{
		Do("tap " + M + "InviteAndGetCoins", "wait 3", "slide " + I + "Scroll Bar 1", "wait 1");
		// With all 120 friends loaded, CheckAll gives 24 groups of five, 2400; unticking one
		// clears CheckAll and drops the reward to 23 groups, 2300.
		Assert.Equal(121, Find(I + "Scroll View/Table").transform.childCount);
		Do("toggle " + I + "CheckAll");
		Assert.Equal("2400", Text(I + "RewardCoins"));
		Do("toggle " + I + "Scroll View/Table/120/Check");
		Assert.Equal("2300", Text(I + "RewardCoins"));
		Assert.False(Get<UIToggle>(I + "CheckAll").value);
		Do("toggle " + I + "Scroll View/Table/120/Check", "tap " + I + "Send", "wait 0.1");
		// 120 invites go out as 50, 50 and 20, and the invite list is left empty.
		Assert.Equal(new[] { 50, 50, 20 }, FB.SentRequests.Select(r => r.Length));
		Assert.Equal(2400, Coins);
		Assert.Empty(Manager.Instance.inviteFrndsList);
	}

	[Fact]
	public void Rule_ServerDown()
	{
		GameServer.Current.Down = true;
		// With the server down, NoInternet shows and the grid holds only its "more" row; after
		// Relaunch top scores stay empty, no version popup appears, and Play starts the game in
		// single mode.
		Do("tap " + M + "Leaderboard", "wait 0.1");
		Assert.True(Active(A + "NoInternet"));
		Assert.Equal(1, Rows(Glob));

		Relaunch();
		Assert.True(Active(A + "NoInternet"));
		Assert.Equal(0, Rows(Top));
		Assert.False(Active(A + "VersionUpdate"));
		Do("tap " + M + "Play", "wait 0.2");
		Assert.Equal(("Game0", "single"), (Application.loadedLevelName, Manager.Instance.playType));
	}
}
