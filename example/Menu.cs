/*
 * Builds the menu scene on top of the shared services and UI: a chat room, the bikes and riders on
 * show, the main menu, garage and leaderboard panels, and the popups the menu opens.
 * Ui("MainMenu") must run first: it sets util and server and makes Store and Settings, whose Back
 * buttons then lead to MainMenu. The menu's own Settings buttons are added afterwards to that same
 * panel.
 */
using UnityEngine;

// The menu scene (Menu0, and Menu1 once ads are removed): bikes and riders on show, the panels and their buttons.
public static partial class Scenes
{
	public static void Menu()
	{
		Services();
		Ui("MainMenu");
		// Ui already made this camera; here it only gets tagged.
		Make(A + "Camera").tag = "MainCamera";
		GroupChat chat = Add<GroupChat>("UI Root/ChatRoom");
		// The chat stays off until chatOpen is clicked.
		chat.enabled = false;
		Wire("UI Root/ChatRoom/Close", util, "chatClose", chat);
		// FacebookObject exists here because Services makes it when it is missing.
		Wire("UI Root/ChatRoom/Login", GameObject.Find("FacebookObject").GetComponent<FacebookLogin>(), "ChatFbLogin");
		MakeUpPlayer maker = Add<MakeUpPlayer>("Player&BikeManager");
		maker.roadTransform = Tr("Road");
		maker.animNames = new[] { "LiftingBikeFront", "Wheelie" };
		// There is one placeholder texture for each of the two riders.
		maker.riders = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		// One hidden showcase object is made for each bike name and each rider name.
		foreach (string b in Bikes) Hidden(Make("Bikes/" + b, typeof(Animation)));
		foreach (string r in Riders) Hidden(Make("Riders/" + r, typeof(Animation)));
		MainMenu(maker, chat);
		Garage(maker);
		Leaderboard();
		Wire(A + "Settings/Email", util, "OnClickEmail");
		Wire(A + "Settings/Rate", util, "OnClickRateIt");
		Wire(A + "Settings/Close", util, "backPresseds", Tr(A + "Settings"));
		Popup("BuyCoins", "GET 5000 COINS");
		Wire(A + "BuyCoins/FiveKCoins", util, "OnClickCoinsBuy");
		Wire(A + "BuyCoins/Close", util, "CloseBuyCoins");
		Popup("VersionUpdate", "A NEW VERSION IS AVAILABLE");
		Wire(A + "VersionUpdate/Download", maker, "DownloadUpdate");
		Wire(A + "VersionUpdate/Close", maker, "CloseUpdatePopup");
		Popup("ServerQuit", "THE GAME IS CLOSED");
		Wire(A + "ServerQuit/Quit", util, "Quit");
		NoInternetPanel(false);
	}

	static void MainMenu(MakeUpPlayer maker, GroupChat chat)
	{
		string m = A + "MainMenu/";
		// MainMenu is the only panel that starts visible, at alpha 1.
		Panel("MainMenu", 1);
		Add<UILabel>(m + "WelcomeRider");
		Add<UILabel>(m + "Rank");
		Add<UITexture>(m + "ProfilePic");
		// Boards returns the friends tab, which ConnectToFb passes to LoginFacebook below.
		UIButton friends = Boards(m, "TOPSCORESBG", "FRIENDSBG", server.top10Block, A + "MainMenu", "limit_top10");
		Wire(m + "Play", util, "ClickedPlay");
		Wire(m + "ChangeRider", maker, "OnClickRiders");
		Wire(m + "ConnectToFb", util, "LoginFacebook", friends);
		Wire(m + "Logout", maker, "FacebookLogout");
		// Both steps run on one click: the server opens the player's own profile from MainMenu,
		// then MainMenu is pushed back.
		Wire(m + "MyProfile", server, "OnClickUserOwnProfile", Tr(A + "MainMenu"));
		Wire(m + "MyProfile", util, "PushBack", Make(A + "MainMenu"));
		Wire(m + "InviteAndGetCoins", server, "OnClickChallengeOrInvite");
		Wire(m + "Challenge", util, "OnClickChallengeOrInvite");
		Wire(m + "Share", util, "OnClickPostOnWall");
		Wire(m + "Chat", util, "chatOpen", chat);
		Wire(m + "Back", util, "Quit");
		// OnClickGarage runs after the panel move that Open wires.
		Open(m + "Garage", "MainMenu", "GarageMenu");
		Wire(m + "Garage", maker, "OnClickGarage");
		Open(m + "Store", "MainMenu", "Store");
		Wire(m + "Store", util, "OnClickStore");
		Open(m + "Settings", "MainMenu", "Settings");
		Open(m + "Leaderboard", "MainMenu", "Leaderboard");
	}

	static void Garage(MakeUpPlayer maker)
	{
		string g = A + "GarageMenu/";
		Panel("GarageMenu");
		// PICK&GO starts a run, just as Play does.
		Wire(g + "PICK&GO", util, "ClickedPlay");
		Hidden(Make(g + "Price", typeof(UILabel)));
		Wire(g + "UnlockBike", maker, "UnlockBike");
		Hidden(Make(g + "UnlockBike"));
		Add<UILabel>(g + "CoinsYouHave");
		// Left and Right call the same ChangeBike, with no arguments.
		Wire(g + "Left", maker, "ChangeBike");
		Wire(g + "Right", maker, "ChangeBike");
		Wire(g + "Back", maker, "OnClickGarageBack");
		Go(g + "Back", "GarageMenu", "MainMenu");
	}

	// Tabs Global, Friends and Invite; the menu's Leaderboard button opens it on Global.
	static void Leaderboard()
	{
		string l = A + "Leaderboard/";
		Panel("Leaderboard");
		UIButton global = Button(l + "Global"), friends = Button(l + "Friends"), invite = Button(l + "Invite");
		// The menu's Leaderboard button and the Global tab both show the board with Global as the
		// first argument.
		foreach (string b in new[] { A + "MainMenu/Leaderboard", l + "Global" }) Wire(b, util, "LeaderBoardShow", global, friends, invite);
		// The menu's Leaderboard button also fetches the global scores, so the board is loading as
		// it opens.
		Scores(l, "Global", server.leaderBoardBlock, A + "Leaderboard", "limit_learderboard", A + "MainMenu/Leaderboard");
		Wire(l + "Friends", util, "LeaderBoardShow", friends, global, invite);
		FriendScores(l, "Friends", server.leaderBoardBlock, A + "Leaderboard");
		Make(l + "InvitePanel/Container");
		Wire(l + "Invite", util, "LeaderBoardShow", invite, global, friends);
		// The Invite tab switches the board and also starts the server's invite flow.
		Wire(l + "Invite", server, "OnClickChallengeOrInvite");
		Go(l + "Back", "Leaderboard", "MainMenu");
	}
}
