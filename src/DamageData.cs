/*
 * Serializable damage payload where damage and depress are fractions of a country's full hp and
 * happiness.
 */
using UnityEngine;

[System.Serializable]
public class DamageData {
	[System.NonSerialized]
	public Object sender;
	public enum DamageType {
		Normal, Electric, Bounce, Burn
	}
	[Tooltip("1 = country full hp")]
	public float damage;
	public float sin;
	[Tooltip("1 = full happiness")]
	[Range(-1, 1)]
	public float depress;
	public DamageData.DamageType type;

	[System.NonSerialized]
	public Vector3 direction;

	[System.NonSerialized]
	public bool used;

	/// <summary>
	/// MemberwiseClone is shallow, so the copy shares sender but gets its own direction and used
	/// values.
	/// </summary>
	public DamageData clone () {
		return MemberwiseClone() as DamageData;
	}
}
