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
	}

	static T blank<T>(string name) where T : UnityEngine.Object
	{
		var asset = (T)Activator.CreateInstance(typeof(T), true);
		asset.name = name;
		return asset;
	}

	public static Camera camera(Vector3 position)
	{
		return EngineHost.Build<Camera>("Main Camera", c => {
			c.gameObject.tag = "MainCamera";
			c.transform.position = position;
			c.transform.rotation = Quaternion.LookRotation(-position);
		});
	}

	static void launching()
	{
		EngineHost.Build<LaunchingMain>("launching", m => {
			m.animationSprites = new Sprite[4];
			for (int i = 0; i < 4; i++) m.animationSprites[i] = blank<Sprite>("loading" + i);
		});
	}

	static void opening()
	{
		var cam = camera(new Vector3(0, 2, -10));
		EngineHost.Build<OpeningController>("opening", o => {
			o.mainCamera = cam;
			o.nextScene = "menu";
		});
	}

	public const string newsUrl = "http://127.0.0.1:8123/";

	static void menu()
	{
		camera(new Vector3(0, 0, -60));
		EngineHost.Build<MainMenuController>("menu", m => {
			m.settings = EngineHost.Build<MenuController>("settings");
			m.avatar = menuAvatar(m);
			m.shop = menuShop(m);
			m.comic = menuComic(m);
			m.credit = menuCredit(m);
			m.news = menuNews(m);
			m.avatars = new[] { EngineHost.Build<CountryBallBackground>("avatar ball") };
		});
	}

	static MenuAvatarController menuAvatar(MainMenuController hub)
	{
		return EngineHost.Build<MenuAvatarController>("avatar", a => a.main = hub);
	}

	static MenuShopController menuShop(MainMenuController hub)
	{
		EngineHost.Build<Purchaser>("purchaser");
		return EngineHost.Build<MenuShopController>("shop", s => s.main = hub);
	}

	static MenuComicController menuComic(MainMenuController hub)
	{
		return EngineHost.Build<MenuComicController>("comic", c => c.menu = hub);
	}

	static MenuCreditController menuCredit(MainMenuController hub)
	{
		return EngineHost.Build<MenuCreditController>("credit");
	}

	static NewsPanelV2 menuNews(MainMenuController hub)
	{
		return EngineHost.Build<NewsPanelV2>("news", n => n.url = newsUrl);
	}

	// A template the scene keeps switched off: a child of parent, made inactive before T is added.
	static T inactive<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(parent.transform, false);
		var c = go.AddComponent<T>();
		EngineHost.Fill(c);
		return c;
	}

	static void main()
	{
		var cam = camera(new Vector3(0, 0, -200));
		EngineHost.Build<MainGameController>("main", m => {
			m.gameID = "main";
			m.planet = EngineHost.Build<Planet>("planet", p => p.radius = 60);
			m.camera = cam.gameObject.AddComponent<CameraController>();
			m.gameSetting = Resources.Load<MainGameSetting>("setting/main");
			m.crisises = Resources.LoadAll<CrisisData>("crisis");
			m.tutorLibrary = new MainGameController.TutorLibrary { tutorCrisis = Resources.Load<CrisisData>("crisis/warmonger") };
			m.upperPanel = EngineHost.Build<UpperPanel>("upper panel", u => {
				u.leftBall = upperBall("left ball", true);
				u.rightBall = upperBall("right ball", false);
			});
			m.npcSpeak = EngineHost.Build<NpcSpeakSystem>("npc speak", n => n.bubbleSource = inactive<CountryOnEarthTextBubble>(n, "bubble"));
			var drag = EngineHost.Build<EventTrigger>("drag area");
			var dragC = new EventTrigger.TriggerEvent();
			dragC.AddListener(m.OnEarthDrag);
			drag.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.Drag, callback = dragC });
			m.commonLibrary = new GameController.CommonLibrary {
				dragArea = drag,
				countrySource = Resources.Load<CountryBall>("Prefabs/CountryBall"),
				globalSound = Resources.Load<GlobalSoundData>("sound/global"),
				pausePanel = inactive<PausePanel>(m, "pause"),
				gameOver = inactive<GameOverScreen>(m, "game over"),
				bottomWeaponPanel = EngineHost.Build<BottomWeaponPanel>("weapon bar", b => {
					b.sourceButton = inactive<BottomWeaponButton>(b, "weapon button");
					b.sourceButton.gameObject.AddComponent<RectTransform>();
				}),
			};
		});
		EngineHost.Build<CoinSpawnModule>("coins", c => {
			c.coinTime = 20;
			c.coinSource = Resources.Load<GameObject>("Prefabs/Coin");
			c.piggySource = Resources.Load<GameObject>("Prefabs/Piggy");
		});
	}

	static UpperPanelCountryBall upperBall(string name, bool isPlayer)
	{
		return EngineHost.Build<UpperPanelCountryBall>(name, b => {
			b.gameObject.AddComponent<Animation>();
			b.isPlayer = isPlayer;
			b.animations = new UpperPanelCountryBall.Animations { idleAnimations = new[] { blank<AnimationClip>("idle") } };
		});
	}

	static void wallOpening()
	{
	}

	static void wall()
	{
	}

	static void emuOpening()
	{
	}

	static void emu()
	{
	}

	static void gameover()
	{
	}
}
