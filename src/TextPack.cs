using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Named lists of lines from a text file in StreamingAssets: a line "#key" starts the list named
/// key, and every following non-blank line is one entry of it.
/// </summary>
public class TextPack
{
	Dictionary<string, List<string>> lists = new Dictionary<string, List<string>>();

	/// <summary>
	/// Reads the file at once; a missing file gives an empty pack.
	/// </summary>
	public static TextPack LoadFromStreamingFolder(string relativePath)
	{
		var pack = new TextPack();
		string path = Application.streamingAssetsPath + "/" + relativePath;
		if (!File.Exists(path))
		{
			return pack;
		}
		List<string> current = null;
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			if (line.Length == 0) continue;
			if (line.StartsWith("#"))
			{
				current = new List<string>();
				pack.lists[line.Substring(1).Trim()] = current;
			}
			else if (current != null)
			{
				current.Add(line);
			}
		}
		return pack;
	}

	/// <summary>
	/// The pack's own list; null for an unknown key.
	/// </summary>
	public List<string> GetList(string key)
	{
		List<string> list;
		return lists.TryGetValue(key, out list) ? list : null;
	}

	/// <summary>
	/// A random line of the list, or null when it is unknown or empty.
	/// </summary>
	public string GetOne(string key)
	{
		List<string> list;
		if (!lists.TryGetValue(key, out list) || list.Count == 0) return null;
		return list[Random.Range(0, list.Count)];
	}

	public bool HasList(string key)
	{
		return lists.ContainsKey(key);
	}
}
