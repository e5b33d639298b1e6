using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

// The scene builders' helpers and the parts that the menu and the game share.
public static partial class Scenes
{
	// The panels' parent (UtilX.uiRoot); ClickedPlay destroys its parent, "UI Root".
	public const string A = "UI Root/Anchor/";
	static readonly string[] Bikes = { "Sports", "Chopper", "Racer" }, Riders = { "Rider0", "Rider1" };
	static UtilX util;
	static ServerScript server;

	// The object at path (from a root, or below parent), made with its missing parents; adds the components.
	public static GameObject Make(string path, params Type[] components) => Make(null, path, components);

	public static GameObject Make(GameObject parent, string path, params Type[] components)
	{
		Transform t = parent == null ? null : parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = t == null ? Host.Lookup(name)?.transform : t.Find(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		foreach (Type c in components) t.gameObject.AddComponent(c);
		return t.gameObject;
	}

	public static T Add<T>(string path) where T : Component => Make(path).AddComponent<T>();

	public static T Add<T>(GameObject parent, string path) where T : Component => Make(parent, path).AddComponent<T>();

	static Transform Tr(string path) => Make(path).transform;

	static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

	static GameObject Text(string path, string text)
	{
		UILabel l = Add<UILabel>(path);
		l.text = text;
		return l.gameObject;
	}

	// The button at path (UIButton and BoxCollider), made if missing.
	public static UIButton Button(string path)
	{
		GameObject go = Make(path);
		if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>();
		UIButton b = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		b.normalSprite = go.name;
		return b;
	}

	// Adds target.method(args) to the button's onClick; an arg is an Object or a Field.
	public static EventDelegate Wire(string buttonPath, MonoBehaviour target, string method, params object[] args) => On(Button(buttonPath).onClick, target, method, args);

	public static EventDelegate On(List<EventDelegate> list, MonoBehaviour target, string method, params object[] args)
	{
		var d = new EventDelegate(target, method);
		for (int i = 0; i < args.Length; i++) d.parameters[i] = args[i] as EventDelegate.Parameter ?? new EventDelegate.Parameter((Object)args[i]);
		list.Add(d);
		return d;
	}

	// A parameter read from a field of the server script, as NGUI's inspector passes numbers.
	static EventDelegate.Parameter Field(string name) => new EventDelegate.Parameter(server) { field = name };

	// A panel under the anchor with its fade and slide; alpha 1 shows it.
	static GameObject Panel(string name, float alpha = 0)
	{
		GameObject p = Make(A + name, typeof(UIPanel), typeof(TweenAlpha), typeof(TweenPosition));
		p.GetComponent<UIPanel>().alpha = alpha;
		TweenAlpha fade = p.GetComponent<TweenAlpha>();
		fade.from = 0;
		fade.duration = 0.25f;
		fade.tweenFactor = alpha;
		p.GetComponent<TweenPosition>().duration = 0.25f;
		return p;
	}

	// The button moves from one panel to another: the new one fades in and takes the clicks.
	static void Go(string button, string from, string to)
	{
		Wire(button, server, "PanelForwardAnimation", Tr(A + to));
		Wire(button, server, "PanelBackwardAnimation", Tr(A + from));
		Wire(button, util, "PushBack", Make(A + from));
	}

	static void Open(string button, string from, string to)
	{
		Wire(button, util, "ForwardClick");
		Go(button, from, to);
	}

	static void Services()
	{
		if (Object.FindObjectOfType(typeof(Manager)) == null)
		{
			Manager m = Add<Manager>("Manager");
			m.serverUrl = GameServer.Current.HelperUrl;
			m.picURL = GameServer.Current.Url.TrimEnd('/');
			m.myAppKey = "endlessrash";
			m.appVersion = 1;
			m.adsObject = Make("Manager/Ads", typeof(AdsStandIn));
			m.inAppObject = Make("Manager/InApp", typeof(InAppScript));
			m.bikeNames = Bikes;
			m.bikePrices = new[] { 0, 2000, 5000 };
		}
		if (SoundManager.instance == null)
		{
			SoundManager s = Add<SoundManager>("SoundManager");
			s.soundSource = s.gameObject.AddComponent<AudioSource>();
			s.musicSource = s.gameObject.AddComponent<AudioSource>();
			foreach (var f in typeof(SoundManager).GetFields())
				if (f.FieldType == typeof(AudioClip)) f.SetValue(s, new AudioClip { name = f.Name });
		}
		if (GameObject.Find("FacebookObject") == null) Add<FacebookLogin>("FacebookObject");
	}

	// UI Root, the anchor and camera, the controller (UtilX), the server script with its rows, and the shared panels.
	static void Ui(string back)
	{
		Make("UI Root").tag = "Root";
		Make(A + "Camera", typeof(Camera));
		GameObject c = Make("GameController");
		c.tag = "GameController";
		util = c.AddComponent<UtilX>();
		util.uiRoot = Tr("UI Root/Anchor");
		util.alertPrefab = Engine.Prefab("Alert");
		Add<UILabel>(util.alertPrefab, "Text");
		// Its Close button takes the alert that holds it away.
		Make(util.alertPrefab, "Close", typeof(BoxCollider)).AddComponent<UIButton>().onClick.Add(new EventDelegate(() => Object.Destroy(UIButton.current.transform.parent.gameObject)));
		server = Add<ServerScript>("ServerScript");
		server.serverUrl = GameServer.Current.HelperUrl;
		server.picURL = GameServer.Current.Url.TrimEnd('/');
		server.top10Block = Row("Top10Row");
		server.leaderBoardBlock = Row("LeaderboardRow");
		server.textBlock = Hidden(Engine.Prefab("MyRank"));
		server.textBlock.AddComponent<UILabel>();
		server.defaultPic = new Texture2D(1, 1);
		StorePanel(back);
		SettingsPanel(back);
		ProfilePanel();
		InvitePanel();
	}

	// A score row: the profile button, picture, rank, name, score and platform icons.
	static GameObject Row(string name)
	{
		GameObject row = Engine.Prefab(name);
		Make(row, "Button", typeof(UIButton), typeof(BoxCollider));
		Add<UITexture>(row, "pic");
		foreach (string l in new[] { "rank", "name", "score" }) Add<UILabel>(row, l);
		foreach (string os in new[] { "Android", "iOS" }) Add<UISprite>(row, os);
		return row;
	}

	// A tab button at parent+tab whose list is parent+tab+"Panel/Container/Scroll View"; returns that scroll view.
	static Transform Board(string parent, string tab)
	{
		string p = parent + tab + "Panel/", s = p + "Container/Scroll View/";
		Button(parent + tab);
		Add<UIGrid>(s + "Grid");
		Make(s + "My rank");
		Hidden(Text(s + "ConnectInternet", "NO INTERNET CONNECTION"));
		Hidden(Text(s + "EndOfPlayers", "END OF PLAYERS"));
		Text(s + "ConnectToFb", "CONNECT TO FACEBOOK");
		Wire(s + "ConnectToFb", util, "LoginFacebook", Button(parent + tab));
		Hidden(Make(s + "ConnectToFb"));
		Hidden(Text(p + "Loading", "LOADING..."));
		return Tr(p + "Container/Scroll View");
	}

	// The global and friends tabs of a board, each switching to its own panel; returns the friends tab.
	static UIButton Boards(string at, string global, string friends, GameObject block, string back, string limit)
	{
		UIButton g = Button(at + global), f = Button(at + friends);
		Wire(at + global, util, "SwitchGlobalFacebook", g, f);
		Scores(at, global, block, back, limit);
		Wire(at + friends, util, "SwitchGlobalFacebook", f, g);
		FriendScores(at, friends, block, back);
		return f;
	}

	// The server's scores on a board, loaded by its tab and the other buttons: top ten (limit_top10) or the paged leaderboard.
	static void Scores(string parent, string tab, GameObject row, string backPanel, string limit, params string[] buttons)
	{
		Transform list = Board(parent, tab);
		foreach (string b in new List<string>(buttons) { parent + tab })
			Wire(b, server, "GetScoresFromIxlelin", row, list, Tr(parent + tab + "Panel/Loading"), Tr(backPanel), Field("startIndex"), Field(limit));
		if (limit == "limit_top10") return;
		string s = parent + tab + "Panel/Container/Scroll View/";
		Button(s + "Grid/more/Button");
		UIProgressBar bar = Add<UIProgressBar>(s + "Scroll Bar");
		bar.value = 0;
		On(bar.onChange, server, "ScrollViewLoadMoreData", Make(s + "Grid").GetComponent<UIGrid>());
	}

	static void FriendScores(string parent, string tab, GameObject row, string backPanel)
	{
		Transform list = Board(parent, tab);
		Wire(parent + tab, server, "FriendsScoresMethod", row, list, Tr(parent + tab + "Panel/Loading"), Tr(backPanel));
	}

	static void StorePanel(string back)
	{
		string s = A + "Store/";
		Panel("Store");
		Hidden(Text(s + "InsufficientCoins", "NOT ENOUGH COINS")).AddComponent<DeactiveWithDelay>();
		Add<UILabel>(s + "Misiles/MisilesYouHave");
		Add<UILabel>(s + "Jets/JetsYouHave");
		Wire(s + "Misiles/Buy", util, "OnClickMisileBuy");
		Wire(s + "Jets/Buy", util, "OnClickJetBuy");
		Add<UILabel>(s + "TotalCoins");
		Wire(s + "SkipAds", util, "OnClickRemoveAds");
		Wire(s + "Restore", util, "RestorePurchases");
		Go(s + "Back", "Store", back);
		Wire(s + "Back", util, "ShowAd");
	}

	static void SettingsPanel(string back)
	{
		string s = A + "Settings/";
		Panel("Settings");
		util.soundSlider = Add<UISlider>(s + "Sound");
		util.musicSlider = Add<UISlider>(s + "Music");
		On(util.soundSlider.onChange, util, "OnSetSound");
		On(util.musicSlider.onChange, util, "OnSetMusic");
		Go(s + "Back", "Settings", back);
	}

	// Another player's (or the own) profile; its Back is set by the code that opens it.
	static void ProfilePanel()
	{
		string s = A + "UserProfile/";
		server.userProfile = Panel("UserProfile").transform;
		Add<UITexture>(s + "UserDetails/pic");
		foreach (string l in new[] { "name", "rank", "score", "coins", "shields", "bullets", "jets", "miles", "gender", "status" })
			Add<UILabel>(s + "UserDetails/" + l);
		Hidden(Text(s + "Loading", "LOADING..."));
		Button(s + "Back");
	}

	static void InvitePanel()
	{
		string s = A + "InviteFriends/";
		server.inviteFriends = Make(A + "InviteFriends", typeof(UIPanel)).transform;
		Add<UITable>(s + "Scroll View/Table");
		Button(s + "Scroll View/Table/more/Button");
		Hidden(Make(s + "Scroll View"));
		UIProgressBar bar = Add<UIProgressBar>(s + "Scroll Bar");
		bar.value = 0;
		On(bar.onChange, server, "OnScrollInviteFriends");
		On(Add<UIToggle>(s + "CheckAll").onChange, server, "CheckAll");
		Button(s + "CheckAll");
		Text(s + "RewardCoins", "0");
		Hidden(Text(s + "Loading", "LOADING..."));
		Hidden(Text(s + "Note", "NO FRIENDS TO INVITE"));
		Wire(s + "Send", server, "InviteFriendsMethod");
		Wire(s + "Close", server, "CloseInviteFrinds");
		Hidden(server.inviteFriends.gameObject);
		GameObject row = server.inviteFrndBlockPrefab = Engine.Prefab("Friend");
		Add<UILabel>(row, "Name");
		Add<UITexture>(row, "Pic");
		Make(row, "Check", typeof(UIToggle), typeof(BoxCollider));
	}

	// A hidden popup panel under the anchor with its text.
	static GameObject Popup(string name, string text)
	{
		Text(A + name + "/Text", text);
		return Hidden(Make(A + name, typeof(UIPanel)));
	}

	static GameObject NoInternetPanel(bool game)
	{
		GameObject p = Panel("NoInternet", game ? 0 : 1);
		Text(A + "NoInternet/Text", "NO INTERNET CONNECTION");
		server.noInternetPanel = p.transform;
		return game ? p : Hidden(p);
	}

	public static void Load() => Add<LoadLevelScript>("LoadLevel");
}
