/*
 * Exposes player settings as properties backed directly by PlayerPrefs, so every get reads and
 * every set writes the store and instances hold no state. Flags are stored as 1 or 0 and read as
 * true only for 1.
 */
using System;
using UnityEngine;

public class SettingData {
	public enum ControlType{AxisBased, PointBased, FixedAxis}
	public ControlType controlType{
		get{
			// Defaults to 1, which is PointBased in the enum order.
			return (ControlType)PlayerPrefs.GetInt ("controlType", 1);
		}
		set{
			PlayerPrefs.SetInt ("controlType", (int)value);
		}
	}
	public bool openingPlayed {
		get {
			return PlayerPrefs.GetInt ("openingPlayed") == 1;
		}
		set {
			PlayerPrefs.SetInt ("openingPlayed", value ? 1 : 0);
		}
	}

	public bool skipTutor {
		get {
			return PlayerPrefs.GetInt ("skipTutor") == 1;
		}
		set {
			PlayerPrefs.SetInt ("skipTutor", value ? 1 : 0);
		}
	}
	public bool downgradeGraphic {
		get {
			return PlayerPrefs.GetInt ("downgradeGraphic") == 1;
		}
		set {
			PlayerPrefs.SetInt ("downgradeGraphic", value ? 1 : 0);
			// Setting the flag re-applies graphics at once: a global shader LOD cap of 100 when
			// downgraded, 999 otherwise.
			initGraphic ();
		}
	}
	public void initGraphic(){
		if (downgradeGraphic) {
			Shader.globalMaximumLOD = 100;
		} else {
			Shader.globalMaximumLOD = 999;
		}
	}
	public bool everyPlayEnabled {
		get {
			// Unlike the other flags, this one defaults to on.
			return PlayerPrefs.GetInt ("everyplay", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt ("everyplay", value ? 1 : 0);
		}
	}

	public string selectedGameMode{
		get{
			return PlayerPrefs.GetString("selectedGameMode", "main");
		}
		set{
			PlayerPrefs.SetString("selectedGameMode", value);
		}
	}

	public string[] GetSelectedWeapons(string scene)
	{	
		return PlayerPrefs.GetString("selectedWeapons", "0,1,2").Split (',');
	}

	public bool disableCensorship{
		get{
			return PlayerPrefs.GetInt ("disableCensorship") == 1;
		}
		set{
			PlayerPrefs.SetInt ("disableCensorship", value ? 1 : 0);
		}
	}
}
