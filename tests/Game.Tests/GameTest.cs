using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a clean engine, a fresh save folder and a seeded Random, with the host's scene table.
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Directory.CreateTempSubdirectory("game-test").FullName;

	protected GameTest()
	{
		EngineHost.Reset();
		EngineHost.dataPath = AppContext.BaseDirectory;
		EngineHost.persistentDataPath = saveDir;
		UnityEngine.Random.InitState(1);
		Scenes.fill();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(saveDir, true);
	}

	protected static void frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++) EngineHost.Frame(deltaTime);
	}

	protected static void seconds(float time, float deltaTime = 0.1f)
	{
		frames(Mathf.CeilToInt(time / deltaTime), deltaTime);
	}

	// Boots the save as the launching scene does, outside "launching" (MainData.SelfInit).
	protected static void init()
	{
		MainData.SelfInit();
	}

	protected static string activeScene => SceneManager.GetActiveScene().name;

	protected static T find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
