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
}
