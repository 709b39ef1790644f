/*
 * Asset that groups normal and urgent music with a few effect sound clips.
 */
using UnityEngine;

public class GlobalSoundData : ScriptableObject
{

	[Header("game")]
	public AudioClip musicNormal;
	public AudioClip musicUrgent;
	public AudioClip switchAttack;
	public AudioClip coins;
	public AudioClip failTap;

}
