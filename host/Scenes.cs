/*
 * Registers one builder method per scene name in EngineHost.scenes through fill, which runs before
 * the first scene loads. When a scene loads, its builder creates the root objects with
 * EngineHost.Build and wires their fields to each other, to assets from Resources and to in-memory
 * assets made by blank. Some builders call EngineHost.Fill to complete children before using them.
 * The helpers make the shared pieces: animation clips and their events, child objects,
 * switched-off templates, a main camera aimed at the origin, the parts every game controller gets
 * from game(), and the upper panel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// The scene table: for each scene name the game loads, the root objects that scene held, built with
// EngineHost.Build, with the values the scene set. Missing art stays a blank placeholder.
public static class Scenes
{
	public static void fill()
	{
		EngineHost.scenes["launching"] = launching;
		EngineHost.scenes["opening"] = opening;
		EngineHost.scenes["menu"] = menu;
		EngineHost.scenes["main"] = main;
		EngineHost.scenes["wall_opening"] = wallOpening;
		EngineHost.scenes["wall"] = wall;
		EngineHost.scenes["emu_opening"] = emuOpening;
		EngineHost.scenes["emu"] = emu;
		EngineHost.scenes["gameover"] = gameover;
		// The tools that no scene of the game loads, started by name.
		EngineHost.scenes["sandbox"] = sandbox;
		EngineHost.scenes["ending_tester"] = endingTester;
		EngineHost.scenes["poster"] = poster;
	}

	/// <summary>
	/// Makes the asset through its parameterless constructor; the true argument lets a non-public
	/// one be used. The asset holds nothing but its name, which matters wherever the name is the
	/// key, as with drawAnimation's child and clips added to an Animation by name.
	/// </summary>
	public static T blank<T>(string name) where T : UnityEngine.Object
	{
		var asset = (T)Activator.CreateInstance(typeof(T), true);
		asset.name = name;
		return asset;
	}

	// A scene's own clip: its length and the events it sends as it plays.
	static AnimationClip clip(string name, float length, params AnimationEvent[] events)
	{
		// The clip exists only in memory. Its name is also the key the builders pass to
		// Animation.AddClip, and its events fire at their times as it plays.
		var c = blank<AnimationClip>(name);
		c.length = length;
		c.events = events;
		return c;
	}

	/// <summary>
	/// Makes an event that calls the named method on the animated object's components, with an
	/// optional string, as in message(1.5f, "trigger", "spawn").
	/// </summary>
	static AnimationEvent message(float time, string function, string parameter = null) =>
		new AnimationEvent { time = time, functionName = function, stringParameter = parameter };

	public static Camera camera(Vector3 position)
	{
		return EngineHost.Build<Camera>("Main Camera", c => {
			// Tagged MainCamera so Camera.main finds it, which menuComic relies on.
			c.gameObject.tag = "MainCamera";
			c.transform.position = position;
			// Looking along -position aims the camera at the origin. For (0, 0, -60) it looks down
			// +z with no turn.
			c.transform.rotation = Quaternion.LookRotation(-position);
		});
	}

	static void launching()
	{
		EngineHost.Build<LaunchingMain>("launching", m => {
			m.animationSprites = new Sprite[4];
			// Four frames named loading0 to loading3.
			for (int i = 0; i < 4; i++) m.animationSprites[i] = blank<Sprite>("loading" + i);
		});
		EngineHost.Build<LocalisationBehaviour>("language");
	}

	static void opening()
	{
		var cam = camera(new Vector3(0, 2, -10));
		EngineHost.Build<OpeningController>("opening", o => {
			o.mainCamera = cam;
			o.nextScene = "menu";
			// The president's ball keeps its prefab's name until Opening names it for the root's animation.
			o.usa = EngineHost.Build<CountryBallBackground>("CountryBall", b => b.transform.SetParent(o.transform, false));
			// The Opening component shares the root with the controller and gets its own
			// Animation, holding a four-second clip with no events.
			var intro = o.gameObject.AddComponent<Opening>();
			intro.animation = o.gameObject.AddComponent<Animation>();
			intro.animation.clip = clip("opening", 4);
			intro.forceName = o.usa.gameObject;
		});
	}

	public const string newsUrl = "http://127.0.0.1:8123/";

	static void menu()
	{
		// Not kept, but built before the menu so it already is Camera.main when menuComic lists it
		// among the objects to disable.
		camera(new Vector3(0, 0, -60));
		var hub = EngineHost.Build<MainMenuController>("menu", m => {
			m.settings = EngineHost.Build<MenuController>("settings");
			m.avatar = menuAvatar(m);
			m.shop = menuShop(m);
			m.comic = menuComic(m);
			m.credit = menuCredit(m);
			m.news = menuNews(m);
			m.avatars = new[] { EngineHost.Build<CountryBallBackground>("avatar ball") };
			// The back button, which the Android back key (Escape) clicks too; its buttons click with a sound.
			var back = part(m, "back").AddComponent<UnityEngine.UI.Button>();
			back.onClick.AddListener(m.onBackTap);
			back.gameObject.AddComponent<AndroidButton>().backButton = true;
			// The assignment's value is the clip itself, so click is that AudioClip, and its
			// 0.2-second length applies to the sound the buttons play.
			var click = m.gameObject.AddComponent<AddButtonSound>().sound = blank<AudioClip>("click");
			click.length = 0.2f;
		});
		// Built after the menu so hub.avatars, set inside the menu's setup, already holds the
		// avatar ball when the decoration item takes it.
		EngineHost.Build<DateDecorateSystem>("christmas", d => {
			d.title = "Christmas";
			d.startTime = "12-20";
			d.endTime = "01-05";
			d.list = new[] { new DateDecorateSystem.DecorateItem { decorate = Resources.Load<ObjectData>("decoration/santa_hat"), balls = hub.avatars } };
		});
	}

	static MenuAvatarController menuAvatar(MainMenuController hub)
	{
		return EngineHost.Build<MenuAvatarController>("avatar", a => {
			a.main = hub;
			// A 300x200 panel of 50x50 button cells: 4 x 2 a page.
			part(a, "buttonsPanel").AddComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
			var cell = part(a, "buttonSource");
			cell.AddComponent<RectTransform>().sizeDelta = new Vector2(50, 50);
			cell.AddComponent<UnityEngine.UI.Button>();
			part(a, "unitedNations").AddComponent<Animation>();
		});
	}

	// A child that Fill then completes with the field's component.
	static GameObject part(Component root, string name)
	{
		var go = new GameObject(name);
		// worldPositionStays false keeps the child's local position, rotation and scale at their
		// defaults under root, so callers set localPosition directly, as the spawn points do.
		go.transform.SetParent(root.transform, false);
		return go;
	}

	static MenuShopController menuShop(MainMenuController hub)
	{
		// A root object of its own rather than a child of the shop.
		var purchaser = EngineHost.Build<Purchaser>("purchaser");
		return EngineHost.Build<MenuShopController>("shop", s => {
			s.main = hub;
			s.purchaser = purchaser;
			// Profile cells are UI, the drop runs between two points, the paid buttons have an Image to
			// grey, the hat dummy an Animation, and the price labels hold "$$$".
			part(s, "countryBall").AddComponent<RectTransform>();
			s.countrySpawnPoints = new[] { part(s, "spawn in").transform, part(s, "spawn drop").transform };
			// Index 0 is spawn in, 12 above the shop's origin. Index 1 is spawn drop, 4 above and
			// 2 back along z.
			s.countrySpawnPoints[0].localPosition = new Vector3(0, 12, 0);
			s.countrySpawnPoints[1].localPosition = new Vector3(0, 4, -2);
			// The draw's result shows with a sound.
			var result = inactive<PlaySound>(s, "resultPanel");
			result.whenEnable = true;
			result.whenStart = false;
			result.clip = blank<AudioClip>("result");
			part(s, "dummySource").AddComponent<Animation>();
			// The capsule and the box: each clip's "spawn" message, through the object's
			// AnimationMessager, brings out what was drawn; the capsule's clip also plays its drop sound.
			var drop = new AnimationEvent { time = 1.5f, functionName = "playAudio", objectReferenceParameter = blank<AudioClip>("capsule drop") };
			// Both draws last two seconds and call their spawn method at 1.5: spawnCountry for the
			// capsule and spawnHat for the box.
			s.gashapon = drawAnimation(s, clip("gashapon", 2, message(1.5f, "trigger", "spawn"), drop), s.spawnCountry);
			s.gashapon.gameObject.AddComponent<AnimationAudio>();
			s.tf2box = drawAnimation(s, clip("tf2box", 2, message(1.5f, "trigger", "spawn")), s.spawnHat);
			part(s, "unlockButton").AddComponent<UnityEngine.UI.Image>();
			part(s, "beerButton").AddComponent<UnityEngine.UI.Image>();
			part(s, "unlockText").AddComponent<UnityEngine.UI.Text>().text = "$$$";
			part(s, "beerText").AddComponent<UnityEngine.UI.Text>().text = "$$$";
		});
	}

	static Animation drawAnimation(Component shop, AnimationClip clip, UnityEngine.Events.UnityAction spawn)
	{
		// The child takes the clip's name, so the two draws become children named gashapon and
		// tf2box.
		var go = part(shop, clip.name);
		var animation = go.AddComponent<Animation>();
		animation.clip = clip;
		var messager = go.AddComponent<AnimationMessager>();
		// A fresh MessageEvent gives the listener an event to join. The listener drops its
		// argument and runs spawn whenever onTriggered fires.
		messager.onTriggered = new AnimationMessager.MessageEvent();
		messager.onTriggered.AddListener(_ => spawn());
		return animation;
	}

	static MenuComicController menuComic(MainMenuController hub)
	{
		// The button template is built as a root before the comic controller, which takes it as
		// menubuttonSource.
		var button = EngineHost.Build<MenuComicControllerButton>("comic button", b => b.gameObject.AddComponent<UnityEngine.UI.Button>());
		return EngineHost.Build<MenuComicController>("comic", c => {
			c.menu = hub;
			c.menubuttonSource = button;
			// Fill must come first: comicPanel comes from it and is switched off right after.
			EngineHost.Fill(c);
			c.comicPanel.SetActive(false);
			// Camera.main is the menu camera tagged in camera(). Together with the hub and the
			// comic itself, these are the objects listed to disable.
			c.disableObjects = new[] { Camera.main.gameObject, hub.gameObject, c.gameObject };
			// One entry per CrisisData under crisis, titled with the asset's name; an empty folder
			// gives no comics.
			c.comics = Array.ConvertAll(Resources.LoadAll<CrisisData>("crisis"), d => new MenuComicController.ComicData { title = d.name, crisis = d });
			// Seven endings are keyed by their game-over type. They are followed by three
			// cutscenes, which carry Selfie as their type and name an id and a scene.
			c.animations = new[] {
				ending("Vault", MainData.GameOverType.NotEnoughPopulation),
				ending("Court", MainData.GameOverType.PlayerDamageTooMuch),
				ending("Burn", MainData.GameOverType.TooDepressive),
				ending("Obesity", MainData.GameOverType.Obesity),
				ending("Emu war", MainData.GameOverType.Emu),
				ending("No wall", MainData.GameOverType.WallDestroy),
				ending("Kill USA", MainData.GameOverType.YouKillUS),
				cutscene("Opening", "opening", "opening"),
				cutscene("Wall opening", "wall", "wall_opening"),
				cutscene("Emu opening", "emu", "emu_opening"),
			};
			// Three titled tracks with blank clips named menu, opening and gameover.
			c.musics = new[] {
				new MenuComicController.MusicData { title = "Menu theme", clip = blank<AudioClip>("menu") },
				new MenuComicController.MusicData { title = "Opening theme", clip = blank<AudioClip>("opening") },
				new MenuComicController.MusicData { title = "Game over theme", clip = blank<AudioClip>("gameover") },
			};
		});

		MenuComicController.AnimationData ending(string title, MainData.GameOverType type) =>
			new MenuComicController.AnimationData { title = title, gameover = type };
		MenuComicController.AnimationData cutscene(string title, string id, string scene) =>
			new MenuComicController.AnimationData { title = title, gameover = MainData.GameOverType.Selfie, id = id, scene = scene };
	}

	static MenuCreditController menuCredit(MainMenuController hub)
	{
		// The message root is a Text with a CanvasGroup added; the controller gets the
		// CanvasGroup, not the Text.
		var message = EngineHost.Build<UnityEngine.UI.Text>("message").gameObject.AddComponent<CanvasGroup>();
		return EngineHost.Build<MenuCreditController>("credit", c => {
			c.britishHongKong = Resources.Load<CountryData>("country_out/britishHongKong");
			c.beer = Resources.Load<ObjectData>("decoration_out/beer");
			c.websiteURL = "https://example.com/";
			c.twitterURL = "https://twitter.com/example";
			c.facebookURL = "https://www.facebook.com/example";
			c.messageCanvas = message;
			c.messageUnlock = "Develop mode on";
			c.messageRelock = "Develop mode off";
			// Fill comes before setCountry, since hongkong is one of the children it completes.
			EngineHost.Fill(c);
			c.hongkong.setCountry(Resources.Load<CountryData>("credit/hongkong"));
		});
	}

	static NewsPanelV2 menuNews(MainMenuController hub)
	{
		return EngineHost.Build<NewsPanelV2>("news", n => {
			n.url = newsUrl;
			EngineHost.Fill(n);
			// Moved under the filled canvas without keeping its world position, so it sits at its
			// local defaults there.
			n.itemSource.transform.SetParent(n.canvas.transform, false);
		});
	}

	// A template the scene keeps switched off: a child of parent, made inactive before T is added.
	static T inactive<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		// Deactivated before AddComponent, so in Unity the component's Awake and OnEnable wait
		// until the object is switched on. Fill then completes its fields while it is still off.
		go.SetActive(false);
		go.transform.SetParent(parent.transform, false);
		var c = go.AddComponent<T>();
		EngineHost.Fill(c);
		return c;
	}

	// What every game scene holds around its controller: the planet, the camera's drag control, the
	// speech bubbles, the drag area and the HUD templates kept switched off.
	public static void game(GameController g, string id, Camera cam, float radius)
	{
		g.gameID = id;
		g.planet = EngineHost.Build<Planet>("planet", p => {
			// The planet takes the radius the scene passes, which is 60 for every caller here.
			p.radius = radius;
			// The ground that taps and the "BG" masks hit.
			p.gameObject.layer = LayerMask.NameToLayer("BG");
			// The collider matches the planet's radius so hits land on its surface.
			p.gameObject.AddComponent<SphereCollider>().radius = radius;
		});
		// CameraController's Start adds its own drag listener to commonLibrary.dragArea, so
		// commonLibrary, set below, must be in place before the first Start runs.
		g.camera = cam.gameObject.AddComponent<CameraController>();
		g.npcSpeak = EngineHost.Build<NpcSpeakSystem>("npc speak", n => n.bubbleSource = inactive<CountryOnEarthTextBubble>(n, "bubble"));
		// Once play starts, the drag area carries two Drag listeners: OnEarthDrag, added here, and
		// the camera's.
		var drag = EngineHost.Build<EventTrigger>("drag area");
		var onDrag = new EventTrigger.TriggerEvent();
		onDrag.AddListener(g.OnEarthDrag);
		drag.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.Drag, callback = onDrag });
		g.commonLibrary = new GameController.CommonLibrary {
			dragArea = drag,
			countrySource = Resources.Load<CountryBall>("Prefabs/CountryBall"),
			globalSound = Resources.Load<GlobalSoundData>("sound/global"),
			pausePanel = inactive<PausePanel>(g, "pause"),
			gameOver = inactive<GameOverScreen>(g, "game over"),
			bottomWeaponPanel = EngineHost.Build<BottomWeaponPanel>("weapon bar", b => {
				// The weapon button is a switched-off template under the bar, given a
				// RectTransform after Fill.
				b.sourceButton = inactive<BottomWeaponButton>(b, "weapon button");
				b.sourceButton.gameObject.AddComponent<RectTransform>();
			}),
		};
	}

	static void main()
	{
		var cam = camera(new Vector3(0, 0, -200));
		EngineHost.Build<MainGameController>("main", m => {
			game(m, "main", cam, 60);
			m.gameSetting = Resources.Load<MainGameSetting>("setting/main");
			// Every CrisisData under crisis; the tutor crisis is also loaded by its own path.
			m.crisises = Resources.LoadAll<CrisisData>("crisis");
			m.tutorLibrary = new MainGameController.TutorLibrary { tutorCrisis = Resources.Load<CrisisData>("crisis/warmonger") };
			m.upperPanel = upperPanel();
		});
		EngineHost.Build<CoinSpawnModule>("coins", c => {
			c.coinTime = 20;
			c.coinSource = Resources.Load<GameObject>("Prefabs/Coin");
			c.piggySource = Resources.Load<GameObject>("Prefabs/Piggy");
		});
	}

	public static UpperPanel upperPanel()
	{
		return EngineHost.Build<UpperPanel>("upper panel", u => {
			// In this panel the left ball is the player's; the emu scene builds its panel the
			// other way round.
			u.leftBall = upperBall("left ball", true);
			u.rightBall = upperBall("right ball", false);
		});
	}

	static UpperPanelCountryBall upperBall(string name, bool isPlayer)
	{
		return EngineHost.Build<UpperPanelCountryBall>(name, b => {
			var idle = clip("idle", 2);
			// The clip is added to the Animation under its name, idle, and is also the only entry
			// of idleAnimations.
			b.gameObject.AddComponent<Animation>().AddClip(idle, idle.name);
			b.isPlayer = isPlayer;
			b.animations = new UpperPanelCountryBall.Animations { idleAnimations = new[] { idle } };
		});
	}

	static void wallOpening()
	{
		// Each talk is a Canvas root with a Text child named after it, and it returns the canvas
		// for the controller to hold.
		Canvas talk(string name)
		{
			var canvas = EngineHost.Build<Canvas>(name);
			EngineHost.Build<UnityEngine.UI.Text>(name + " text").transform.SetParent(canvas.transform, false);
			return canvas;
		}
		var o = EngineHost.Build<WallOpeningController>("wall opening", w => {
			w.mainScene = "menu";
			w.talkUS = talk("talk us");
			w.talkMexico = talk("talk mexico");
		});
		// usa and mexico aren't set in the setup above. setCountry runs after the build, and
		// through updateDisplay it puts the country's texture on the flag material.
		o.usa.setCountry(Resources.Load<CountryData>("country/united_state_america"));
		o.mexico.setCountry(Resources.Load<CountryData>("country/mexico"));
	}

	static void wall()
	{
		// Two keys at time 0 and 1: curve(5, 2) starts at 5 and ends at 2. The Keyframe(time,
		// value) constructor gives flat tangents, so the change eases in and out.
		AnimationCurve curve(float start, float end) => new AnimationCurve(new Keyframe(0, start), new Keyframe(1, end));

		// One radius serves the planet, the US ball's place and the bricks, so both of those sit
		// on the planet's top at (0, 60, 0).
		const float radius = 60;
		var cam = camera(new Vector3(0, 160, -120));
		EngineHost.Build<WallGameController>("wall", w => {
			game(w, "wall", cam, radius);
			w.us = EngineHost.Build<WalledUSABall>("us", u => {
				u.main = w;
				u.transform.position = Vector3.up * radius;
				u.country = Resources.Load<CountryData>("country/united_state_america");
				u.gameObject.AddComponent<Ally>();
				u.gameObject.AddComponent<SphereCollider>().radius = 5;
				// The shot hurts its target on the clip's "shoot" message and ejects a shell on "reload".
				u.animationSetting = new WalledUSABall.AnimationSetting {
					animation = u.gameObject.AddComponent<Animation>(),
					idle = new[] { clip("idle", 2) },
					shoot = clip("shoot", 0.8f, message(0.2f, "OnAnimationMessage", "shoot"), message(0.5f, "OnAnimationMessage", "reload")),
				};
				// Added under the names idle and shoot so they can be played by name.
				u.animationSetting.animation.AddClip(u.animationSetting.idle[0], "idle");
				u.animationSetting.animation.AddClip(u.animationSetting.shoot, "shoot");
				u.gunDamage = new DamageData { damage = 0.5f };
				u.outfit = Resources.Load<ObjectData>("decoration/cowboy_hat");
			});
			w.wallRenderer = EngineHost.Build<MeshRenderer>("wall model");
			w.immigrantSource = Resources.Load<ImmigrantBehaviour>("wall/immigrant");
			w.ufoSource = Resources.Load<SombreroUFO>("wall/ufo");
			w.cannonSource = Resources.Load<MexicanCannon>("wall/cannon");
			w.moneyEquips = new[] { Resources.Load<ObjectData>("wall/money_bag") };
			w.highChanceCountrys = new[] { Resources.Load<CountryData>("country/mexico") };
			// Holds the US ball's own country, read from u.country set above.
			w.exceptionsCountrys = new[] { w.us.country };
			w.difficultySetting = new WallGameController.DifficultySetting {
				spawnTimeCurve = curve(5, 2),
				moneySpawnCurce = curve(0.2f, 0.5f),
				ufoSpawnCurce = curve(0.1f, 0.3f),
				cannonSpawnCurce = curve(0.1f, 0.3f),
			};
			w.upperPanel = upperPanel();
		});
		EngineHost.Build<WallGameExtraDeco>("sun");
		EngineHost.Build<BrickBuild>("bricks", b => b.transform.position = Vector3.up * radius);
	}

	static void emuOpening()
	{
		EngineHost.Build<EmuOpeningController>("emu opening", o => {
			o.mainScene = "menu";
			// One flashback picture, a blank sprite.
			o.flashbackPic = new[] { blank<Sprite>("flashback") };
		});
		// The flock that the shots pan over.
		EngineHost.Build<EmuGroup>("emu flock", g => g.spawnRect = new Rect(-50, -50, 100, 100));
	}

	static void emu()
	{
		const float radius = 60;
		var cam = camera(new Vector3(0, 0, -200));
		// Five farms around the planet; the round keeps three of them.
		var farmDirections = new[] { new Vector3(0, 0, -1), new Vector3(1, 0.5f, -1), new Vector3(-1, 0.5f, -1), new Vector3(0, 1, 0), new Vector3(0, -1, -0.5f) };
		EngineHost.Build<EmuGameController>("emu", e => {
			game(e, "emu", cam, radius);
			// Each direction is normalized, then scaled to the radius, placing the farm on the
			// surface: (1, 0.5, -1) has length 1.5 and lands at (40, 20, -40).
			e.availableFarms = Array.ConvertAll(farmDirections, d => EngineHost.Build<FarmArea>("farm", f => {
				f.transform.position = d.normalized * radius;
				f.radius = 10;
			}));
			e.emuNestSource = Resources.Load<EmuNest>("emu/nest");
			// Loaded in order from weapon/tap, weapon/minigun, weapon/drone and weapon/troopers; a
			// missing asset leaves a null entry.
			e.prefabWeapons = Array.ConvertAll(new[] { "tap", "minigun", "drone", "troopers" }, n => Resources.Load<PlayerWeaponData>("weapon/" + n));
			e.emuSound = new[] { blank<AudioClip>("emu") };
			e.upperPanel = EngineHost.Build<EmuUpperPanel>("upper panel", u => {
				// Here the right ball is the player's, the reverse of upperPanel.
				u.leftBall = upperBall("left ball", false);
				u.rightBall = upperBall("right ball", true);
				u.australia = Resources.Load<CountryData>("country/australia");
				u.wheatBars = new EmuUpperPanel.WheatBar[3];
				u.crosses = new UnityEngine.UI.Graphic[3];
				// Three wheat bars and three crosses. Each bar is a RectTransform front plus an
				// Image icon, each built as its own root.
				for (int i = 0; i < 3; i++)
				{
					u.wheatBars[i] = new EmuUpperPanel.WheatBar { barFront = EngineHost.Build<RectTransform>("wheat bar"), icon = EngineHost.Build<UnityEngine.UI.Image>("wheat icon") };
					u.crosses[i] = EngineHost.Build<UnityEngine.UI.Image>("cross");
				}
			});
		});
	}

	static void gameover()
	{
		// Only the result panel is kept, and its six parts are moved under its root.
		var result = EngineHost.Build<GameOverController>("gameover").resultPanel;
		foreach (var c in new Component[] { result.score, result.solved, result.timer, result.coin, result.extraCoin, result.movieButton })
			c.transform.SetParent(result.root.transform, false);
		// The text holds two composite-format slots, {0} and {1}.
		result.extraCoin.text = "+{0} for playing, +{1} for the score";
	}

	// The sandbox: a button per crisis and the ad log's overlay.
	static void sandbox()
	{
		var cam = camera(new Vector3(0, 0, -200));
		EngineHost.Build<TestGameController>("sandbox", t => {
			// The sandbox runs under the game id test.
			game(t, "test", cam, 60);
			t.gameSetting = Resources.Load<MainGameSetting>("setting/main");
			t.upperPanel = upperPanel();
			// The crisis button template is a Button with a Text on the same object.
			t.uiLibrary = new TestGameController.UILibrary { crisisButton = EngineHost.Build<UnityEngine.UI.Button>("crisis button", b => b.gameObject.AddComponent<UnityEngine.UI.Text>()) };
		});
		EngineHost.Build<AdManager>("ads");
	}

	// The ending tester runs the one ending in its scene.
	static void endingTester()
	{
		// Instantiated before the tester is built, so the tester holds a copy in the scene rather
		// than the vault asset itself.
		var ending = UnityEngine.Object.Instantiate(Resources.Load<EndingBase>("gameover/vault"));
		EngineHost.Build<EndingTester>("ending tester", t => t.endingTest = ending);
	}

	// The poster: a crowd of balls under a camera, one of them America in its hat.
	static void poster()
	{
		var cam = camera(new Vector3(0, 60, -30));
		EngineHost.Build<WhereMerica>("poster", w => {
			w.cam = cam;
			w.america = Resources.Load<CountryData>("country/united_state_america");
			w.waldoHat = Resources.Load<ObjectData>("decoration/santa_hat");
		});
	}
}
