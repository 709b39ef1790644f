using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine host's part: points the engine stand-in at the data and a save folder, fills the scene
// table, loads "launching" (or the scene named after the seconds, started directly as the editor does),
// runs the game's load-time methods once it has woken and runs frames in real time.
public static class Program
{
	public static void Main(string[] args)
	{
		double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.PositiveInfinity;
		EngineHost.dataPath = AppContext.BaseDirectory;
		EngineHost.persistentDataPath = Path.GetFullPath("save");
		Directory.CreateDirectory(EngineHost.persistentDataPath);
		Scenes.fill();
		// As the engine does: after the first scene's Awake and before its Start (MainData.SelfInit).
		UnityAction<Scene, LoadSceneMode> loaded = null;
		loaded = (s, mode) => {
			SceneManager.sceneLoaded -= loaded;
			EngineHost.RunInitializeOnLoadMethods(typeof(MainData).Assembly);
		};
		SceneManager.sceneLoaded += loaded;
		SceneManager.LoadScene(args.Length > 1 ? args[1] : "launching");

		var clock = Stopwatch.StartNew();
		double last = 0;
		while (clock.Elapsed.TotalSeconds < seconds)
		{
			double now = clock.Elapsed.TotalSeconds;
			EngineHost.Frame((float)(now - last));
			last = now;
			show();
			Thread.Sleep(1000 / 30);
		}
		// The run ends as when the player leaves the app: it loses focus for a last frame.
		EngineHost.ApplicationFocus(false);
		EngineHost.Frame(0);
		show();
	}

	// Nothing draws or plays here, so the screen is told in the console: the active scene, the music
	// that starts and each text shown that changed, a Text or a GUI.Label.
	static string scene;
	static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>();
	static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
	static readonly List<string> labels = new List<string>();

	static void show()
	{
		if (SceneManager.GetActiveScene().name != scene)
		{
			scene = SceneManager.GetActiveScene().name;
			Console.WriteLine("[scene] " + scene);
		}
		foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			if (source.loop && source.isPlaying && source.clip != null && playing.Add(source))
				Console.WriteLine("[music] " + source.clip.name);
		}
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (string.IsNullOrEmpty(text.text) || (shown.TryGetValue(text, out var last) && last == text.text)) continue;
			shown[text] = text.text;
			Console.WriteLine("[text] " + text.name + ": " + text.text);
		}
		for (int i = 0; i < EngineHost.labels.Count; i++)
		{
			string label = EngineHost.labels[i];
			if (string.IsNullOrEmpty(label) || (i < labels.Count && labels[i] == label)) continue;
			Console.WriteLine("[text] GUI.Label: " + label);
		}
		labels.Clear();
		labels.AddRange(EngineHost.labels);
	}
}
