/*
 * Builds the game scene's objects in code, in the order Game calls its helpers. It starts with the
 * shared services and the player, with its bike, rider and ragdoll prefabs, and a camera that
 * follows the player. Next come the GameManager and LatestGameScript instances, the shared UI, the
 * road and its pools, and finally the in-game panels. The two managers are made before the panel
 * builders so that buttons wired later can target them. Ui must run before anything reads util or
 * server, because those static fields are set there. Roads, obstacles, opponents, coins and
 * power-ups start as hidden objects or prefabs held on GameManager's fields.
 */
using System;
using UnityEngine;

// The game scene (Game0, and Game1 once ads are removed): the player, the road and its pools, the in-game panels.
public static partial class Scenes
{
	/// <summary>
	/// The names of the four hidden hit colliders that Rider makes under each rider.
	/// </summary>
	static readonly string[] Hits = { "LeftPunch", "LeftKick", "RightPunch", "RightKick" };

	public static void Game()
	{
		// Manager, SoundManager and FacebookObject are only made when none exists yet.
		Services();
		SimpleController player = Player();
		GameObject cam = Make("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.AddComponent<SmoothFollow>().target = player.transform;
		GameObject manager = Make("GameManager"), other = Make("OtherManager");
		manager.tag = "Manager";
		other.tag = "OtherManager";
		GameManager gm = manager.AddComponent<GameManager>();
		LatestGameScript lg = other.AddComponent<LatestGameScript>();
		// The back panel is PauseTimeUI, so the Back buttons of Store and Settings lead back to
		// the pause screen here.
		Ui("PauseTimeUI");
		// UtilX and LatestGameScript share the one GameManager; this has to follow Ui, because
		// util only exists from then.
		util.gameManagerInstance = lg.gameManagerInstance = gm;
		server.otherManager = lg;
		Road(gm);
		Things(gm);
		Playing(lg, gm, player);
		Paused(lg);
		Out(lg);
		SaveMe(lg);
		Tutorial(player);
		HighScore(lg);
	}

	/// <summary>
	/// Unlike Make, this takes no path: it adds the components to a fresh Engine.Prefab object.
	/// </summary>
	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject p = Engine.Prefab(name);
		foreach (Type c in components) p.AddComponent(c);
		return p;
	}

	static SimpleController Player()
	{
		GameObject p = Make("Player", typeof(BoxCollider), typeof(Rigidbody));
		p.tag = "Player";
		p.GetComponent<BoxCollider>().center = new Vector3(0, 0.7622074f, 0);
		SimpleController sc = p.AddComponent<SimpleController>();
		sc.targetMoveSpeed = 40;
		sc.maxSpeed = 60;
		// The bike array follows the order of Bikes, so index 0 is the prefab "SportsBike", with
		// an Animation.
		BikeAndPlayer mesh = sc.childInstance = Add<BikeAndPlayer>("Player/PlayerMesh");
		mesh.bikesArray = Array.ConvertAll(Bikes, b => Prefab(b + "Bike", typeof(Animation)));
		// Riders and ragdolls come from the same names, so index i of both arrays is one rider,
		// e.g. "Rider1" and "Rider1Ragdoll".
		mesh.ridersArray = Array.ConvertAll(Riders, Rider);
		mesh.ragdollsArray = Array.ConvertAll(Riders, Ragdoll);
		mesh.cloneParent = Tr("CloneParent");
		Make("Player/PlayerMesh/Surroundings", typeof(SurroundingsScript), typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
		Hidden(Make("Player/GunPrefab", typeof(GunScript)));
		foreach (string side in new[] { "Left", "Right" }) Make("Player/ParticleEmitters/" + side, typeof(ParticleSystem));
		sc.boostParticles = Add<BoostParticles>("Player/ParticleEmitters");
		// The magnet's trigger box stays hidden until the power is picked up.
		Hidden(Make("Player/Magnet", typeof(Magnetism), typeof(BoxCollider))).GetComponent<BoxCollider>().isTrigger = true;
		Hidden(Make("Player/Shield"));
		return sc;
	}

	// A rider with the punch and kick colliders (layer 18) that its hit clips show.
	static GameObject Rider(string name)
	{
		GameObject r = Prefab(name, typeof(Animation));
		foreach (string hit in Hits) Hidden(Make(r, hit, typeof(BoxCollider))).layer = 18;
		return r;
	}

	static GameObject Ragdoll(string rider)
	{
		GameObject r = Engine.Prefab(rider + "Ragdoll");
		// Only the Hips child gets a Rigidbody.
		Make(r, "Hips", typeof(Rigidbody));
		return r;
	}

	// Five road pieces in place, six location sets of seven spare pieces, and the two side-wall colliders.
	static void Road(GameManager gm)
	{
		gm.allLocations = Tr("AllLocations");
		// The five pieces lie end to end at the piece length of 110, so Road0 sits at z 0 and
		// Road4 at z 440.
		for (int i = 0; i < 5; i++) Piece("AllLocations/Road" + i).transform.position = new Vector3(0, 0, 110 * i);
		// There are 6 sets of 7, so 42 spare pieces; all of them stay at the origin under
		// Locations, which is hidden below so that every spare starts inactive.
		gm.LocationsObject = new GameManager.LocationsArray[6];
		for (int s = 0; s < 6; s++)
		{
			gm.LocationsObject[s] = new GameManager.LocationsArray { location = new GameObject[7] };
			for (int i = 0; i < 7; i++) gm.LocationsObject[s].location[i] = Piece("Locations/Set" + s + "Road" + i);
		}
		Hidden(Make("Locations"));
		gm.colliders = Tr("Colliders");
		for (int c = 0; c < 2; c++)
		{
			// The two groups are 110 apart. For Collider1 at z 110, Left spans z 110 to 220. Right
			// is moved to local z 110 and centred 55 back, so it covers the same stretch on the
			// other side.
			Tr("Colliders/Collider" + c).position = new Vector3(0, 0, 110 * c);
			// At x -6.5 and +6.5 the walls stand just outside the piece mesh, which is 12 wide (x
			// -6 to 6).
			Wall("Colliders/Collider" + c + "/Left", -6.5f, 55);
			Wall("Colliders/Collider" + c + "/Right", 6.5f, -55);
			Tr("Colliders/Collider" + c + "/Right").localPosition = new Vector3(0, 0, 110);
		}
	}

	// A road piece (layer 9): its spline runs from marker child 0 to marker child 1, 110 ahead; then its mesh, boxed along the piece.
	static GameObject Piece(string path)
	{
		GameObject p = Make(path);
		p.layer = 9;
		Make(p, "Start");
		Make(p, "End").transform.localPosition = new Vector3(0, 0, 110);
		BoxCollider mesh = Make(p, "Mesh", typeof(MeshRenderer), typeof(BoxCollider)).GetComponent<BoxCollider>();
		// With its centre at z 55 and a length of 110, the box spans z 0 to 110, the same stretch
		// as Start to End.
		mesh.center = new Vector3(0, 0, 55);
		mesh.size = new Vector3(12, 1, 110);
		p.AddComponent<SplineBend>();
		p.AddComponent<FalseIfInvisible>();
		return p;
	}

	// A road side along a piece, placed at a marker (layer 9, what SimpleController's side rays hit).
	static void Wall(string path, float x, float z)
	{
		BoxCollider b = Add<BoxCollider>(path);
		b.gameObject.layer = 9;
		// Each wall is 1 thick and 4 tall, centred 1 up, and runs the whole length of a piece.
		b.center = new Vector3(x, 1, z);
		b.size = new Vector3(1, 4, 110);
	}

	static void Things(GameManager gm)
	{
		gm.dynamicThings = Tr("DynamicThings");
		gm.obstacles = Array.ConvertAll(new[] { "Barrel", "Barrier" }, n => Obstacle(Engine.Prefab(n)));
		// Both arrays have the same order, Fatguy at index 0 as a walker and Truck at index 1 as a
		// car; preOpponets are scene instances, while opponents are prefabs.
		gm.opponents = new[] { Opponent(Engine.Prefab("Fatguy"), false), Opponent(Engine.Prefab("Truck"), true) };
		gm.preOpponets = new[] { Opponent(Make("DynamicThings/Fatguy"), false), Opponent(Make("DynamicThings/Truck"), true) };
		for (int i = 0; i < 2; i++)
		{
			// The two pre-placed opponents sit at x -2 and at z 60 and 120, and then start hidden.
			gm.preOpponets[i].transform.position = new Vector3(-2, 0, 60 + 60 * i);
			Hidden(gm.preOpponets[i]);
		}
		gm.coinPrefab = Prefab("Coin", typeof(BoxCollider), typeof(MeshRenderer), typeof(CoinScript));
		// Coins are on layer 11, and the power pickups below are on layer 12.
		gm.coinPrefab.layer = 11;
		gm.bulletPrefab = Prefab("Missile", typeof(BulletScript));
		gm.blastEffect = Hidden(Make("BlastEffect"));
		gm.powersObject = Tr("Powers");
		foreach (string power in new[] { "Magnet", "Bullets", "Shield", "Jet" })
			Hidden(Make("Powers/" + power, typeof(BoxCollider), typeof(MeshRenderer), typeof(FalseIfInvisible))).layer = 12;
	}

	// An obstacle: its child 0 is what the player crashes into (layer 10).
	static GameObject Obstacle(GameObject o)
	{
		Make(o, "Body", typeof(BoxCollider), typeof(MeshRenderer)).layer = 10;
		o.AddComponent<Obstacle>();
		return o;
	}

	// An opponent: child 0 (tag Opponent, OpponentChild) holds the animated body second from last;
	// a car has side colliders (layer 19) named Left and Right around it.
	static GameObject Opponent(GameObject o, bool car)
	{
		GameObject child = Make(o, "Body", typeof(BoxCollider));
		child.tag = "Opponent";
		if (car) Make(child, "Left", typeof(BoxCollider)).layer = 19;
		// For the object made by Make("DynamicThings/Truck"), this body is called "TruckChar"; for
		// a car it sits between Left and Right.
		Make(child, o.name + "Char", typeof(Animation));
		if (car) Make(child, "Right", typeof(BoxCollider)).layer = 19;
		else Make(child, "Shadow");
		child.AddComponent<OpponentChild>();
		o.AddComponent<Opponent>();
		return o;
	}

	static void Playing(LatestGameScript lg, GameManager gm, SimpleController player)
	{
		string p = A + "PlayingTimeUI/";
		GameObject ui = lg.playingTimeUI = Panel("PlayingTimeUI");
		foreach (string bar in new[] { "ShieldBar", "MagnetBar", "JetBar" }) Hidden(Make(p + bar, typeof(UISprite)));
		Add<UILabel>(p + "Score");
		Add<UILabel>(p + "Coins");
		// Pause and Back do the same thing: they pause the game and move from the playing panel to
		// the pause panel.
		foreach (string pause in new[] { "Pause", "Back" })
		{
			Wire(p + pause, lg, "OnClickPause");
			Go(p + pause, "PlayingTimeUI", "PauseTimeUI");
		}
		Wire(p + "Fire", gm, "BulletMethod");
		lg.misilesLabel = Add<UILabel>(p + "Fire/Count");
		Wire(p + "Jet", lg, "StartJetPower");
		lg.jetButton = Button(p + "Jet");
		lg.jetsLabel = Add<UILabel>(p + "Jet/Count");
		// The BoxCollider lets NGUI send touches to the trigger, so that boost lasts from press to
		// release.
		UIEventTrigger boost = Add<UIEventTrigger>(p + "Boost");
		boost.gameObject.AddComponent<BoxCollider>();
		On(boost.onPress, player, "PressedBoost");
		On(boost.onRelease, player, "ReleasedBoost");
		lg.scoreEnergy = Add<UISlider>(p + "ScoreEnergy");
		// The score energy slider starts empty.
		lg.scoreEnergy.value = 0;
		Add<UILabel>(p + "ScoreEnergy/BoostValue");
		string c = p + "CompareFbScores/";
		Wire(c + "Button", server, "OnClickOtherUserProfile", ui.transform);
		Add<UILabel>(c + "NameBg/Label");
		Add<UILabel>(c + "OvertakeBg/Label");
		Make(p + "CompareFbScores", typeof(UITexture), typeof(CompareFbScores));
		// CounterScript's GetComponentInChildren also finds the UILabel on its own object, so
		// enabling this object starts the count.
		Hidden(Make(A + "Counter", typeof(UILabel), typeof(CounterScript)));
		lg.textClone = Make(A + "TextClone", typeof(UILabel), typeof(TweenPosition), typeof(TweenAlpha));
		// The text clone starts fully transparent, and its fade starts from 0.
		lg.textClone.GetComponent<UILabel>().alpha = 0;
		lg.textClone.GetComponent<TweenAlpha>().from = 0;
	}

	static void Paused(LatestGameScript lg)
	{
		string p = A + "PauseTimeUI/";
		lg.pauseTimeUI = Panel("PauseTimeUI");
		// Ui has already built Settings and Store, so Make finds those existing objects instead of
		// making new ones.
		lg.settingsUI = Make(A + "Settings");
		lg.storeUI = Make(A + "Store");
		Add<UITexture>(p + "ProfilePic");
		foreach (string l in new[] { "UserName", "Score", "Coins", "DistanceTravelled" }) Add<UILabel>(p + l);
		// Resume and Back share four steps, which run in the order they are wired: resume play,
		// fade the pause panel out, bring the playing panel forward, push the pause panel back.
		foreach (string resume in new[] { "Resume", "Back" })
		{
			Wire(p + resume, lg, "OnClickResume");
			Wire(p + resume, server, "PanelBackwardAnimation", Tr(A + "PauseTimeUI"));
			Wire(p + resume, util, "BringForward", lg.playingTimeUI);
			Wire(p + resume, util, "PushBack", lg.pauseTimeUI);
		}
		Wire(p + "MainMenu", util, "ClickedMainMenu");
		// Open wires ForwardClick first and then the panel move; OnClickStore below runs after
		// both.
		Open(p + "Settings", "PauseTimeUI", "Settings");
		Open(p + "Store", "PauseTimeUI", "Store");
		Wire(p + "Store", util, "OnClickStore");
	}

	// The run's end: scores, totals and rank, the global and friends boards, store, share, play again.
	static void Out(LatestGameScript lg)
	{
		string o = A + "OutTimeUI/";
		lg.outTimeUI = Hidden(Panel("OutTimeUI"));
		Add<UITexture>(o + "ProfilePic");
		foreach (string l in new[] { "RankValue", "TotalCoins", "CoinsValue", "ScoreValue" }) Add<UILabel>(o + l);
		// The limit is not limit_top10, so Scores also builds the scroll bar that loads more rows.
		// The name is read as a server script field and must match that field exactly.
		Boards(o, "Global", "Friends", server.leaderBoardBlock, A + "OutTimeUI", "limit_learderboard");
		Wire(o + "MainMenu", util, "ClickedMainMenu");
		Wire(o + "PlayAgain", util, "ClickedPlay");
		Wire(o + "Share", util, "OnClickPostOnWall");
		Open(o + "Store", "OutTimeUI", "Store");
		Wire(o + "Store", util, "OnClickStore");
		lg.fbPopup = Popup("FbPopup", "CONNECT TO FACEBOOK");
		Wire(A + "FbPopup/Close", lg, "OnClickFbPopUpClose");
		// Connect hands the popup's Close button to LoginFacebook.
		Wire(A + "FbPopup/Connect", util, "LoginFacebook", Button(A + "FbPopup/Close"));
	}

	// The crash offer: revive for coins, a video, inviting friends, or the end; and its notices.
	static void SaveMe(LatestGameScript lg)
	{
		string s = A + "SaveMeUI/";
		// SaveMeUI gets no fade or slide tweens, unlike the panels made by Panel; it starts hidden
		// at alpha 0.
		lg.saveMeUI = Hidden(Make(A + "SaveMeUI", typeof(UIPanel)));
		lg.saveMeUI.GetComponent<UIPanel>().alpha = 0;
		Wire(s + "SaveMeButton", lg, "OnClickSaveButton");
		Add<UISprite>(s + "SaveMeButton/SaveProgress");
		Hidden(Make(s + "SaveMeButton"));
		Add<UILabel>(s + "SaveOptions/totalcoins");
		Wire(s + "SaveOptions/Revive", lg, "OnClickSaveMe");
		Wire(s + "SaveOptions/Video", lg, "ShowVideoAd");
		Wire(s + "SaveOptions/Invite", server, "OnClickChallengeOrInvite");
		Wire(s + "SaveOptions/Close", lg, "OnClickCloseSaveOptions");
		Hidden(Make(s + "SaveOptions"));
		Make(s + "CameraImage", typeof(UITexture));
		lg.insufficientUI = Popup("InsufficientUI", "NOT ENOUGH COINS");
		Wire(A + "InsufficientUI/Close", lg, "OnClickInsufficientClose");
		lg.noVideoAvailable = Popup("NoVideoAvailable", "NO VIDEO AVAILABLE");
		lg.noVideoAvailable.AddComponent<DeactiveWithDelay>();
		// In the game the panel stays active at alpha 0; in the menu it is hidden at alpha 1.
		lg.noInternetPanel = NoInternetPanel(true);
		Wire(A + "NoInternet/Close", lg, "CloseNoInternet");
		// Close runs both steps: the game script's close, then the fade of the panel.
		Wire(A + "NoInternet/Close", server, "PanelBackwardAnimation", Tr(A + "NoInternet"));
		lg.shieldDestoryEffect = Hidden(Make("ShieldDestroyEffect"));
	}

	// The swipe hints shown on the first run, and the swipe sender for them and the rider.
	static void Tutorial(SimpleController player)
	{
		HitTutorialScript hints = Make(A + "HitTutorial").AddComponent<HitTutorialScript>();
		// The labels read "SWIPELEFT" and "SWIPERIGHT".
		foreach (string side in new[] { "SwipeLeft", "SwipeRight" }) Hidden(Text(A + "HitTutorial/" + side, side.ToUpper()));
		hints.container = Hidden(Make(A + "Tutorial"));
		Text(A + "Tutorial/Text", "SWIPE TO HIT");
		// Each swipe goes to both the rider's mesh and the hint script.
		Add<SwipeScript>("Swipe").receivers = new[] { player.childInstance.gameObject, hints.gameObject };
	}

	// The new-best screen: a panel, and the bike and rider turning on a road (ShowHighScore).
	static void HighScore(LatestGameScript lg)
	{
		lg.showHighScoreUI = Popup("ShowHighScoreUI", "NEW HIGH SCORE");
		GameObject h = lg.highScoreObject = Hidden(Make("HighScore"));
		foreach (string n in new[] { "Camera", "Background", "Stage" }) Make(h, n);
		foreach (string kind in new[] { "Bike", "Char" })
		{
			string n = "Sports" + kind;
			Animation anim = Add<Animation>(h, "Middle/" + n);
			// For the bike, this loads "Animations/Sports/Bike/SportsBikeLiftingBikeFront" and
			// adds it under the name "SportsBikeLiftingBikeFront". The bike's second clip is
			// TiresRotate, while the rider's is MiddleIdle.
			foreach (string clip in new[] { "LiftingBikeFront", kind == "Bike" ? "TiresRotate" : "MiddleIdle" })
				anim.AddClip(Resources.Load("Animations/Sports/" + kind + "/" + n + clip) as AnimationClip, n + clip);
		}
		h.AddComponent<ShowHighScore>();
	}
}
