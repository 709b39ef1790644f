/*
 * Keeps the game's progress in static state: initProcess loads asset catalogues from Resources,
 * restores unlocked countries, weapons, decorations, content, modes, coins and the avatar from
 * PlayerPrefs and ObscuredPrefs, then runs the text setup. The unlock, save, random-pick and coin
 * methods read and write those lists, so initProcess must have run first. Unlocked sets are saved
 * as comma-joined asset names and looked up by name on load, while game modes and ad dates use '#'
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using bririnor;

public class MainData : MonoBehaviour {
	public enum GameOverType{
		Unknown,
		NotEnoughPopulation,
		TooDepressive,
		PlayerDamageTooMuch,
		Obesity,
        Emu,
        WallDestroy,
        YouKillUS,
        Normal,
        Selfie,
	}
	public static float talkSpeed = 5f;
	public static List<string> unlockedGameModes;
	public static List<CountryData> countryList;
	public static List<CountryData> countryExtraList;
	public static List<CountryData> countryUnlockedList;
	public static List<ObjectData> decorationUnlockedList;
	public static List<PlayerWeaponData> weaponList;
	public static List<PlayerWeaponData> weaponUnlockedList;
	public static List<PlayerWeaponData> weaponSelectedList;
	public static Dictionary<string, List<PlayerWeaponData>> weaponSelectedDict;
	/// <summary>
	/// Maps asset name to country across both country folders; built in initProcess, where a name
	/// appearing twice would make Dictionary.Add throw.
	/// </summary>
	public static Dictionary<string, CountryData> countrySearchList;
	public static List<ObjectData> decorationList; //buttonuse list
	public static List<ObjectData> equipmentList; //can be attached
    public static List<ObjectData> decorationAllList; //check owned

	public static CountryData avatarCountry;
	public static ObjectData avatarDecoration;
	public static List<string> contentUnlockedList;
    /// <summary>
    /// Dates recorded by RegisteradMovieTimes, trimmed to the last three and saved '#'-joined.
    /// </summary>
    public static List<DateTime> adMovieTimes;
	//Save Values
    public static ObscuredInt coins;	

	public static GameOverType gameoverType = GameOverType.Unknown;
	public static bool gameoverPreview;
	public static Action gameoverPreviewFallback;

	/// <summary>
	/// Saved as year-month-day with no time part and parsed back with the device culture; a fixed
	/// fallback date is returned until one is set.
	/// </summary>
	public static DateTime newsNotificationDate{
		get{
			return DateTime.Parse(ObscuredPrefs.GetString("newsNotificationDate", "1990-01-01"));
		}
		set{
			ObscuredPrefs.SetString("newsNotificationDate", value.ToString("yyyy-M-d"));
		}
	}

    public static SettingData settingData;

	/// <summary>
	/// This and the three totals below read and write ObscuredPrefs on every access;
	/// TempData.pushValueToMain adds each session's figures to them.
	/// </summary>
	public static float gameTime{
		get{
			return ObscuredPrefs.GetFloat("gameTime");
		}
		set{
			ObscuredPrefs.SetFloat("gameTime", value);
		}
	}

	public static float worldPeaceTime{
		get{
			return ObscuredPrefs.GetFloat("worldPeaceTime");
		}
		set{
			ObscuredPrefs.SetFloat("worldPeaceTime", value);
		}
	}

	public static int problemSolves{
		get{
			return ObscuredPrefs.GetInt("problemSolves");
		}
		set{
			ObscuredPrefs.SetInt("problemSolves", value);
		}
	}

	public static int innocentKills{
		get{
			return ObscuredPrefs.GetInt("innocentKills");
		}
		set{
			ObscuredPrefs.SetInt("innocentKills", value);
		}
	}

	public static bool developMode{
		get{
			return ObscuredPrefs.GetBool("developMode");
		}
		set{
			ObscuredPrefs.SetBool("developMode", value);
		}
	}

	public static string[] GetSelectedWeapons(string scene)
	{	
		return PlayerPrefs.GetString("selectedWeapons", "0,1,2").Split (',');
	}

	/// <summary>
	/// Needs countrySearchList and decorationAllList built first; an avatar name that is not a key
	/// makes the indexer throw, while an unmatched or empty decoration name leaves avatarDecoration
	/// null.
	/// </summary>
	public static void loadSelectedAvatar(){
		string key = PlayerPrefs.GetString("avatarCountry", "poland");
		avatarCountry = countrySearchList[key];
		key = PlayerPrefs.GetString("avatarDecoration", string.Empty);
		avatarDecoration = decorationAllList.Find(obj=>key==obj.name);
	}

	public static void saveSelectedAvatar(){
		// Unity's object-to-bool test is false for null or destroyed assets, which then save as
		// the defaults.
		PlayerPrefs.SetString("avatarCountry", avatarCountry?avatarCountry.name:"poland");
		PlayerPrefs.SetString("avatarDecoration", avatarDecoration?avatarDecoration.name:string.Empty);
	}

	/// <summary>
	/// Pools both country lists, then drops unlocked ones and, once ProductUnlockBasic is bought,
	/// those flagged existing. Decrementing i after RemoveAt keeps the next element from being
	/// skipped. Returns null when nothing is left; Range with ints excludes the upper bound, so
	/// every index from 0 to Count-1 can be picked.
	/// </summary>
	public static CountryData getRandomLockedCountry(){
		List<CountryData> list = new List<CountryData> ();
		list.AddRange (countryList);
		list.AddRange (countryExtraList);
		print (countryUnlockedList);
		bool poisonCure = Purchaser.checkIfPurchased (Purchaser.ProductUnlockBasic);
		//remove unlocked country
		for (int i = 0; i < list.Count; i++) {
			if (countryUnlockedList.Contains (list [i])||(poisonCure&&list[i].existing)) {
				list.RemoveAt (i--);
			}
		}
		if (list.Count == 0) {
			return null;
		}
		return list [UnityEngine.Random.Range (0, list.Count)];
	}
	/// <summary>
	/// Only decorations not yet unlocked and having an icon qualify; returns null when none do.
	/// </summary>
	public static ObjectData getRandomLockedHat(){
		List<ObjectData> list = new List<ObjectData> ();
        foreach (var item in decorationAllList) {
            if ((!decorationUnlockedList.Contains(item))&&item.icon) {
                list.Add(item);
            }
        }

		if (list.Count == 0) {
			return null;
		}
		return list [UnityEngine.Random.Range (0, list.Count)];
	}

	/// <summary>
	/// Does nothing before initProcess has created the list; a new entry rewrites the whole
	/// comma-joined list.
	/// </summary>
	public static void unlockContent(string content){
		if (contentUnlockedList == null) {
			return;
		}
		if (!contentUnlockedList.Contains (content)) {
			contentUnlockedList.Add (content);
			List<string> list = new List<string> ();
			foreach (var item in contentUnlockedList) {
				list.Add(item);
			}
			string save = string.Join (",", list.ToArray ());
			ObscuredPrefs.SetString ("unlocked_contents", save);
		}
	}

	/// <summary>
	/// Each unlock adds the asset only if absent and then re-saves the full list, so repeated
	/// unlocks change nothing.
	/// </summary>
	public static void unlockDecoration(ObjectData decoration){
		if (!decorationUnlockedList.Contains (decoration)) {
			decorationUnlockedList.Add (decoration);
			saveUnlockDecoration ();
		}
	}

	public static void unlockCountry(CountryData country){
		if (!countryUnlockedList.Contains (country)) {
			countryUnlockedList.Add (country);
			saveUnlockCountry ();
		}
	}

	public static void unlockWeapon(PlayerWeaponData weapon){
		if (!weaponUnlockedList.Contains (weapon)) {
			weaponUnlockedList.Add (weapon);
			saveUnlockWeapon ();
		}
	}

	/// <summary>
	/// Names are joined with commas and split on commas when loaded, so a name containing a comma
	/// would not round-trip.
	/// </summary>
	public static void saveUnlockWeapon(){
		List<string> list = new List<string> ();
		foreach (var item in weaponUnlockedList) {
			list.Add(item.name);
		}
		string save = string.Join (",", list.ToArray ());
		print (save);
		ObscuredPrefs.SetString ("unlocked_weapons", save);
	}

	public static void saveUnlockCountry(){
		List<string> list = new List<string> ();
		foreach (var item in countryUnlockedList) {
			list.Add(item.name);
		}
		string save = string.Join (",", list.ToArray ());
		ObscuredPrefs.SetString ("unlocked_countrys", save);
	}

	public static void saveUnlockDecoration(){
		List<string> list = new List<string> ();
		foreach (var item in decorationUnlockedList) {
			list.Add(item.name);
		}
		string save = string.Join (",", list.ToArray ());
		ObscuredPrefs.SetString ("unlocked_decorations", save);
	}

	public static void saveSelectedWeapons(){
		List<string> list = new List<string> ();
		foreach (var item in weaponSelectedList) {
			list.Add(item.name);
		}
		string save = string.Join (",", list.ToArray ());
		ObscuredPrefs.SetString ("selected_weapons", save);
	}

	/// <summary>
	/// Unity calls this once after the first scene loads; in the scene named launching it returns
	/// without loading. Draining the enumerator runs every step of initProcess at once, ignoring
	/// its yields.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	public static void SelfInit(){
		if (SceneManager.GetActiveScene ().name == "launching") {
			return;
		}
		var e = initProcess ();
		while (e.MoveNext()) {
			
		}
	}

	public static IEnumerator initProcess(){
		
		// Each dotted part is weighted by 0.01 per position: 1.2.3 gives 1 + 0.02 + 0.0003 =
		// 1.0203. The result is only printed, and a non-numeric part makes float.Parse throw.
		string versionLast = PlayerPrefs.GetString("version", "0");
		string versionCurrent = Application.version;
		{
			string[] arrayLast = versionLast.Split('.');
			string[] arrayCurrent = versionCurrent.Split('.');
			float numLast = 0f;
			for (int i = 0; i < arrayLast.Length; i++) {
				numLast += float.Parse (arrayLast [i])*Mathf.Pow (0.1f, i * 2f);
			}
			float numCurrent = 0f;
			for (int i = 0; i < arrayCurrent.Length; i++) {
				numCurrent += float.Parse (arrayCurrent [i])*Mathf.Pow (0.1f, i * 2f);
			}
			print("version compare: "+numLast+"->"+numCurrent);
		}

		PlayerPrefs.SetString("version", versionCurrent);
		yield return null;

		settingData = new SettingData ();
        settingData.initGraphic();
		yield return null;

		unlockedGameModes = new List<string> ();
		// Modes are '#'-separated with main as the default; an empty stored string leaves no modes
		// at all.
		if (!string.IsNullOrEmpty (ObscuredPrefs.GetString ("unlockedGameModes",  "main"))) {
			string[] stringParse = ObscuredPrefs.GetString ("unlockedGameModes", "main").Split ('#');
			for (int i = 0; i < stringParse.Length; i++) {
				unlockedGameModes.Add (stringParse [i]);
			}
		}
		countryList = new List<CountryData>();
		// Each LoadAll takes every asset of that type under the named Resources folder; the yields
		// spread the loading over frames when run as a coroutine.
		countryList.AddRange(Resources.LoadAll<CountryData>("country"));
		yield return null;
		countryExtraList = new List<CountryData>();
		countryExtraList.AddRange(Resources.LoadAll<CountryData>("country_out"));
		yield return null;
		weaponList = new List<PlayerWeaponData>();
		weaponList.AddRange(Resources.LoadAll<PlayerWeaponData>("weapon"));
		yield return null;
		decorationList = new List<ObjectData>();
		decorationList.AddRange(Resources.LoadAll<ObjectData>("decoration"));
        yield return null;
        // Ownership and avatar lookups search this combined list, not decorationList alone.
        decorationAllList = new List<ObjectData>();
        decorationAllList.AddRange(decorationList);
        decorationAllList.AddRange(Resources.LoadAll<ObjectData>("decoration_out"));
        yield return null;
        equipmentList = new List<ObjectData>();
		equipmentList.AddRange(Resources.LoadAll<ObjectData>("equipment"));
		yield return null;

      

        adMovieTimes = new List<DateTime>();
        // Dates go through ToString and DateTime.Parse, both culture-dependent, so saving and
        // loading expect the same device culture.
        if (!string.IsNullOrEmpty (ObscuredPrefs.GetString ("adMovieTimes", string.Empty))) {
			string[] stringParse = ObscuredPrefs.GetString ("adMovieTimes", string.Empty).Split ('#');
			for (int i = 0; i < stringParse.Length; i++) {
				adMovieTimes.Add(DateTime.Parse(stringParse [i]));
			}
		}

		coins = ObscuredPrefs.GetInt("coins", 300);
		yield return null;
		// Unlocked weapons come out in weaponList order; stored names with no matching asset are
		// dropped.
		string[] unlockedWeapons = ObscuredPrefs.GetString ("unlocked_weapons").Split(',');
		weaponUnlockedList = new List<PlayerWeaponData> ();
		foreach (var item in weaponList) {
			foreach (var weaponName in unlockedWeapons) {
				if (weaponName == item.name) {
					weaponUnlockedList.Add (item);
					break;
				}
			}
		}
		yield return null;
		// A stored name matching no weapon still adds a null entry, so the list keeps one slot per
		// stored name.
		string[] selectedWeapons = ObscuredPrefs.GetString ("selected_weapons", "tap,drone,minigun").Split (',');
		weaponSelectedList = new List<PlayerWeaponData> ();
		foreach (var item in selectedWeapons) {
			weaponSelectedList.Add (weaponList.Find (obj=>obj.name==item));
		}
		yield return null;
		// Must be built before loadSelectedAvatar and the unlocked-country parse, which both look
		// up names here.
		countrySearchList = new Dictionary<string, CountryData> ();
		foreach (var item in countryList) {
			countrySearchList.Add (item.name, item);
		}
		foreach (var item in countryExtraList) {
			countrySearchList.Add (item.name, item);
		}
		loadSelectedAvatar ();
		yield return null;
		countryUnlockedList = new List<CountryData> ();
		string[] unlockedCountrys = ObscuredPrefs.GetString ("unlocked_countrys").Split (',');
		foreach (var item in unlockedCountrys) {
			CountryData data;
			countrySearchList.TryGetValue (item, out data);
			if (data != null) {
				countryUnlockedList.Add (data);
			}
		}
		// The poland country is always unlocked and is also the avatar default; if no such asset
		// exists the indexer throws.
		if (!countryUnlockedList.Contains (countrySearchList ["poland"])) {
			countryUnlockedList.Add (countrySearchList ["poland"]);
		}
		yield return null;
		decorationUnlockedList = new List<ObjectData> ();
		string[] unlockedDecorations = ObscuredPrefs.GetString ("unlocked_decorations").Split (',');
		foreach (var item in unlockedDecorations) {
			ObjectData data = decorationAllList.Find (decoration => decoration.name == item);
			if (data!=null) {
				decorationUnlockedList.Add (data);
			}
		}
		yield return null;
		contentUnlockedList = new List<string> ();
		// Every comma piece is kept as is, including empty pieces.
		contentUnlockedList.AddRange (ObscuredPrefs.GetString ("unlocked_contents").Split (','));
		Debug.Log ("load flags: " + countryList.Count);
		yield return null;

		// Steps through the text setup yielding once per step, so the same frame spreading applies
		// to it.
		var e = TextManager.initProcess ();
		while (e.MoveNext()) {
			yield return null;
		}
	}

	/// <summary>
	/// Wipes both stores, then rebuilds all static state from defaults through SelfInit.
	/// </summary>
	public static void cleanPlayerPrefs(){
		PlayerPrefs.DeleteAll ();
		ObscuredPrefs.DeleteAll ();
		SelfInit ();
	}

	public static void testAddCoins(){
		earnCoin (1000);
	}

	/// <summary>
	/// Clearing first avoids duplicates; the list is then filled from both catalogues and saved.
	/// </summary>
	public static void unlockAllCountrys(){
		if (countryUnlockedList != null) {
			countryUnlockedList.Clear ();
		} else {
			countryUnlockedList = new List<CountryData>();
		}
		foreach (var item in countryList) {
			countryUnlockedList.Add (item);
		}
		foreach (var item in countryExtraList) {
			countryUnlockedList.Add (item);
		}
		saveUnlockCountry ();
	}

	public static void unlockAllWeapons(){
		if (weaponUnlockedList != null) {
			weaponUnlockedList.Clear ();
		} else {
			weaponUnlockedList = new List<PlayerWeaponData>();
		}
		foreach (var item in weaponList) {
			weaponUnlockedList.Add (item);
		}
		saveUnlockWeapon ();
	}

	public static void unlockAllDecorations(){
		if (decorationUnlockedList != null) {
			decorationUnlockedList.Clear ();
		} else {
			decorationUnlockedList = new List<ObjectData>();
		}
		foreach (var item in decorationAllList) {
			decorationUnlockedList.Add (item);
		}
		saveUnlockDecoration ();
	}

	/// <summary>
	/// Saved '#'-joined to match the parse in initProcess; an id already present is ignored.
	/// </summary>
	public static void unlockGameMode(string id){
		if (unlockedGameModes.Contains (id)) {
			return;
		}
		unlockedGameModes.Add (id);
		string save = string.Join ("#", unlockedGameModes.ToArray ());
		ObscuredPrefs.SetString ("unlockedGameModes", save);
	}

	public static bool didShowTutor(string id){
		return PlayerPrefs.GetInt ("didShowTutor_" + id, 0) == 1;
	}

	public static void markShownTutor(string id){
		PlayerPrefs.SetInt ("didShowTutor_" + id, 1);
	}

	/// <summary>
	/// A negative value subtracts; the new total is saved at once.
	/// </summary>
	public static void earnCoin(int addValue){
		coins = coins + addValue;
		ObscuredPrefs.SetInt ("coins", coins);
	}

	public static void earnCoin(){
		coins = coins + 1;
		ObscuredPrefs.SetInt ("coins", coins);
	}

	/// <summary>
	/// Reads a bool stored under the given key itself, not countryUnlockedList.
	/// </summary>
	public static bool hasCountry(string key){
		return ObscuredPrefs.GetBool(key);
	}

	/// <summary>
	/// Allows three registrations per calendar day: entries equal to today's midnight count, and at
	/// three it returns false. Otherwise today is added, only the newest three are kept, and the
	/// list is saved. For example [yesterday, today] becomes [yesterday, today, today] and returns
	/// true.
	/// </summary>
	public static bool RegisteradMovieTimes(){
        DateTime currentDate = DateTime.Now.Date;
        int acceessCount = 0;
        for (int i = 0; i < adMovieTimes.Count; i++) {
			if ((currentDate - adMovieTimes[i]).Days==0) {
                acceessCount++;
            }
        }
        if (acceessCount>=3) {
            return false;
        }

        adMovieTimes.Add(currentDate);
        while (adMovieTimes.Count>3) {
            adMovieTimes.RemoveAt(0);
        }
        string[] array = new string[adMovieTimes.Count];
        for (int i = 0; i < adMovieTimes.Count; i++) {
            array[i] = adMovieTimes[i].ToString();
        }
        string save = string.Join("#", array);
        ObscuredPrefs.SetString("adMovieTimes", save);
        return true;
	}

    /// <summary>
    /// Every decoration starts with weight 1, then each of the country's equips is passed to Set
    /// with weight 3 to the power of its chance: chance 2 gives 9, chance 0 gives 1.
    /// </summary>
    public static void setRandomDecorationOnCountry(CountryBallBase ball) {
        CountryData country = ball.getCountry();
        WeightedRandom<ObjectData> wr = new WeightedRandom<ObjectData>();
        wr.AddRange(decorationList, objData=>1f);
        if (country.equips != null) {
            foreach (var item in country.equips) {
                wr.Set(item.data, Mathf.Pow(3f, item.chance));
            }
        }
        
        ball.setObject(wr.GetRandom());
    }

    /// <summary>
    /// Same weighting as the decoration picker, over equipmentList.
    /// </summary>
    public static void setRandomEquipmentOnCountry(CountryBallBase ball) {
        CountryData country = ball.getCountry();
        WeightedRandom<ObjectData> wr = new WeightedRandom<ObjectData>();
        wr.AddRange(equipmentList, objData=>1f);

        foreach (var item in country.equips) {
            wr.Set(item.data, Mathf.Pow(3f, item.chance));
        }
        ball.setObject(wr.GetRandom());
    }
}
