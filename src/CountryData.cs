using System;
using UnityEngine;

/// <summary>
/// Asset describing one country; its asset name is the key stored in saves.
/// </summary>
public class CountryData : ScriptableObject
{
	[Serializable]
	public class Equip
	{
		public ObjectData data;
		public float chance;
	}

	public string title;
	public bool existing;
	public Texture2D flag;
	public Texture2D uniqueProfile;
	public Equip[] equips;

	public Texture getTexture()
	{
		return flag;
	}

	public string getTitle()
	{
		return string.IsNullOrEmpty(title) ? name : title;
	}
}
