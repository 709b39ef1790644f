/*
 * Asset holding one crisis's settings: category, icon, source object, instruction panel data,
 * spawn and censor flags, hit points, per-second reduction, happiness reward, score and level.
 */
using UnityEngine;

public class CrisisData : ScriptableObject
{
	public Sprite icon;
	public enum CrisisType
	{
		CountryAction,
		Character,
		Event,
		Other

	}
	public CrisisType crisisType;
	public Object source;
	public float scoreMatch;
	public InfoComicPanel.Data instructionData;
	public bool bigBoss;
	public bool preventSpawning;
	public bool iosCensor;

	[Range(0, 1)]
	public float reducePerSecond = 0.01f;

	public float hp = 1;

	[Range(0, 1)]
	public float happinessEarn = 0.01f;

	public int score = 10;
	public float level = 1;
}
