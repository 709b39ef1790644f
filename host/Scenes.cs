using System;
using UnityEngine;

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
		go.transform.SetParent(root.transform, false);
		return go;
	}

	static MenuShopController menuShop(MainMenuController hub)
	{
		var purchaser = EngineHost.Build<Purchaser>("purchaser");
		return EngineHost.Build<MenuShopController>("shop", s => {
			s.main = hub;
			s.purchaser = purchaser;
			// Profile cells are UI, the drop runs between two points, the paid buttons have an Image to
			// grey, the hat dummy an Animation, and the price labels hold "$$$".
			part(s, "countryBall").AddComponent<RectTransform>();
			s.countrySpawnPoints = new[] { part(s, "spawn in").transform, part(s, "spawn drop").transform };
			part(s, "dummySource").AddComponent<Animation>();
			part(s, "unlockButton").AddComponent<UnityEngine.UI.Image>();
			part(s, "beerButton").AddComponent<UnityEngine.UI.Image>();
			part(s, "unlockText").AddComponent<UnityEngine.UI.Text>().text = "$$$";
			part(s, "beerText").AddComponent<UnityEngine.UI.Text>().text = "$$$";
		});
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
	}

	static void emu()
	{
	}

	static void gameover()
	{
	}
}
