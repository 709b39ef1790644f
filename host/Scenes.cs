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

	static void main()
	{
	}

	static void wallOpening()
	{
	}

	static void wall()
	{
	}

	static void emuOpening()
	{
		EngineHost.Build<EmuOpeningController>("emu opening", o => {
			o.mainScene = "menu";
			o.flashbackPic = new[] { blank<Sprite>("flashback") };
		});
		// The flock that the shots pan over.
		EngineHost.Build<EmuGroup>("emu flock", g => g.spawnRect = new Rect(-50, -50, 100, 100));
	}

	static void emu()
	{
		// A template the scene keeps switched off, so it does not run.
		T off<T>(Component parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.transform.SetParent(parent.transform, false);
			var c = go.AddComponent<T>();
			EngineHost.Fill(c);
			return c;
		}
		UpperPanelCountryBall ball(string name, bool isPlayer) => EngineHost.Build<UpperPanelCountryBall>(name, b => {
			b.gameObject.AddComponent<Animation>();
			b.isPlayer = isPlayer;
			b.animations = new UpperPanelCountryBall.Animations { idleAnimations = new[] { blank<AnimationClip>("idle") } };
		});

		const float radius = 60;
		var cam = camera(new Vector3(0, 0, -200));
		// Five farms around the planet; the round keeps three of them.
		var farmDirections = new[] { new Vector3(0, 0, -1), new Vector3(1, 0.5f, -1), new Vector3(-1, 0.5f, -1), new Vector3(0, 1, 0), new Vector3(0, -1, -0.5f) };
		EngineHost.Build<EmuGameController>("emu", e => {
			e.gameID = "emu";
			e.planet = EngineHost.Build<Planet>("planet", p => p.radius = radius);
			e.camera = cam.gameObject.AddComponent<CameraController>();
			e.availableFarms = Array.ConvertAll(farmDirections, d => EngineHost.Build<FarmArea>("farm", f => {
				f.transform.position = d.normalized * radius;
				f.radius = 10;
			}));
			e.emuNestSource = Resources.Load<EmuNest>("emu/nest");
			// The weapons that are not written yet join by their asset path.
			e.prefabWeapons = Array.FindAll(Array.ConvertAll(new[] { "tap", "minigun", "drone", "troopers" }, n => Resources.Load<PlayerWeaponData>("weapon/" + n)), w => w != null);
			e.emuSound = new[] { blank<AudioClip>("emu") };
			e.upperPanel = EngineHost.Build<EmuUpperPanel>("upper panel", u => {
				u.leftBall = ball("left ball", false);
				u.rightBall = ball("right ball", true);
				u.australia = Resources.Load<CountryData>("country/australia");
				u.wheatBars = new EmuUpperPanel.WheatBar[3];
				u.crosses = new UnityEngine.UI.Graphic[3];
				for (int i = 0; i < 3; i++)
				{
					u.wheatBars[i] = new EmuUpperPanel.WheatBar { barFront = EngineHost.Build<RectTransform>("wheat bar"), icon = EngineHost.Build<UnityEngine.UI.Image>("wheat icon") };
					u.crosses[i] = EngineHost.Build<UnityEngine.UI.Image>("cross");
				}
			});
			e.npcSpeak = EngineHost.Build<NpcSpeakSystem>("npc speak", n => n.bubbleSource = off<CountryOnEarthTextBubble>(n, "bubble"));
			var drag = EngineHost.Build<EventTrigger>("drag area");
			var dragC = new EventTrigger.TriggerEvent();
			dragC.AddListener(e.OnEarthDrag);
			drag.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.Drag, callback = dragC });
			e.commonLibrary = new GameController.CommonLibrary {
				dragArea = drag,
				countrySource = Resources.Load<CountryBall>("Prefabs/CountryBall"),
				pausePanel = off<PausePanel>(e, "pause"),
				gameOver = off<GameOverScreen>(e, "game over"),
				bottomWeaponPanel = EngineHost.Build<BottomWeaponPanel>("weapon bar", b => b.sourceButton = off<BottomWeaponButton>(b, "weapon button")),
			};
		});
	}

	static void gameover()
	{
	}
}
