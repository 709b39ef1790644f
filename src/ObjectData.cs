using System;
using UnityEngine;

/// <summary>
/// Asset for a decoration, a tool or a whole-body object, with one model per joint it uses.
/// </summary>
public class ObjectData : ScriptableObject
{
	public enum ObjectType
	{
		Full,
		Decoration,
		Tool
	}

	[Serializable]
	public class Addition
	{
		public CountryBallBase.Joint joint;
		public GameObject model;
	}

	public ObjectType objectType;
	public Texture2D icon;
	public string funnyTitle;
	public string formalTitle;
	public Addition[] additions;

	public Addition GetAddition(CountryBallBase.Joint joint)
	{
		if (additions != null)
		{
			foreach (var addition in additions)
			{
				if (addition.joint == joint)
				{
					return addition;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The funny title, or the formal one when it is empty, then the asset name.
	/// </summary>
	public string getTitle()
	{
		if (!string.IsNullOrEmpty(funnyTitle)) return funnyTitle;
		return string.IsNullOrEmpty(formalTitle) ? name : formalTitle;
	}
}
