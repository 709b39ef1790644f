/*
 * Collects one play session's statistics in the static current instance, which startNew replaces
 * and clear drops. Game code raises the public counters during play; pushValueToMain then adds the
 * weapon counters to running totals in ObscuredPrefs and the time, peace, kill and crisis figures
 * to MainData's saved totals. ToString lists the fields one per line.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TempData
{
	//stat
	public float	scoreRecord;
	public int		coinRecord;

	public float	timeRecord;
	public float	worldPeaceTimeRecord;
	public int 		crisisFixedRecord;
	public int 		innocentKillRecord;
	//weapon
	public int		tapRecord;
	public int		droneRecord;
	public int		tomatoRecord;
	public int		minigunRecord;
	public int		nukeRecord;
	public int		nukeHitRecord;
	public int		taserRecord;
	public int		mcFreedomRecord;
	public int		libertyRecord;
	public int		sniperRecord;
	public int		flamethrowRecord;
	public int		boomerangRecord;
	public int		fireworkRecord;
    public int      emuKillRecord;
    public int      troopersRecord;
    public List<PlayerDepression> playerDepressRecord = new List<PlayerDepression>();
    public int investmentRecord;

	PropertyInfo[] _PropertyInfos = null;

	/// <summary>
	/// One happiness sample with the time it was taken, added by recordPlayerDepression.
	/// </summary>
	public class PlayerDepression{
		public float happiness;
		public float time;
	}

	/// <summary>
	/// Null until startNew runs and again after clear; only this class can assign it.
	/// </summary>
	public static TempData current{
		get;
		private set;
	}

	public static void startNew(){
		current = new TempData ();
	}

	public static void clear(){
		current = null;
	}

	/// <summary>
	/// Time.time counts seconds since the game started, not since the session began.
	/// </summary>
	public void recordPlayerDepression(float happiness){
		PlayerDepression depress = new PlayerDepression ();
		depress.happiness = happiness;
		depress.time = Time.time;
		playerDepressRecord.Add (depress);
	}

	/// <summary>
	/// Each call adds the full counters again, so calling it twice per session counts them twice;
	/// scoreRecord, coinRecord and the depression samples are not pushed.
	/// </summary>
	public void pushValueToMain(){
		pushValueTosave ("tapUse", tapRecord);
		pushValueTosave ("droneUse", droneRecord);
		pushValueTosave ("tomatoUse", tomatoRecord);
		pushValueTosave ("minigunUse", minigunRecord);
		pushValueTosave ("nukeUse", nukeRecord);
		pushValueTosave ("nukeHit", nukeHitRecord);
		pushValueTosave ("taserHit", taserRecord);
		pushValueTosave ("mcFreedomSold", mcFreedomRecord);
        pushValueTosave ("emuKillRecord", emuKillRecord);
        pushValueTosave ("troopersRecord", troopersRecord);
        pushValueTosave ("libertyRecord", libertyRecord);
		pushValueTosave ("sniperRecord", sniperRecord);
		pushValueTosave ("flamethrowRecord", flamethrowRecord);
		pushValueTosave ("boomerangRecord", boomerangRecord);
		pushValueTosave ("fireworkRecord", fireworkRecord);
		pushValueTosave ("investmentRecord", investmentRecord);
		// These four are read through current, so startNew must have run before this call.
		MainData.gameTime += current.timeRecord;
		MainData.worldPeaceTime += current.worldPeaceTimeRecord;
		MainData.innocentKills += current.innocentKillRecord;
		MainData.problemSolves += current.crisisFixedRecord;
	}

	/// <summary>
	/// Read, add and write back; a key not yet stored starts from 0.
	/// </summary>
	void pushValueTosave(string key, int amount){
		ObscuredPrefs.SetInt (key, ObscuredPrefs.GetInt (key, 0) + amount);
	}

	public override string ToString ()
	{
		return "scoreRecord: "+scoreRecord+"\ncoinRecord: "+coinRecord+"\ntimeRecord: "+timeRecord+"\nworldPeaceTimeRecord: "+worldPeaceTimeRecord+"\ncrisisFixedRecord: "+crisisFixedRecord+"\ninnocentKillRecord: "+innocentKillRecord+"\ntapRecord: "+tapRecord+"\ndroneRecord: "+droneRecord+"\ntomatoRecord: "+tomatoRecord+"\nminigunRecord: "+minigunRecord+"\nnukeRecord: "+nukeRecord+"\nnukeHitRecord: "+nukeHitRecord+"\ntaserRecord: "+taserRecord+"\nmcBurgerRecord: "+mcFreedomRecord+"\ntroopersRecord: "+troopersRecord+"\nlibertyRecord: "+libertyRecord+"\nsniperRecord: "+sniperRecord+"\nflamethrowRecord: "+flamethrowRecord+"\nboomerangRecord: "+boomerangRecord+"\nfireworkRecord: "+fireworkRecord+"\ninvestmentRecord: "+investmentRecord;
	}
}
