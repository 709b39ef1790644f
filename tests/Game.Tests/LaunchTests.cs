/*
 * Launch and save tests. launch loads the "launching" scene and runs up to 300 frames of 0.1 s
 * until a named scene becomes active. The tests cover the defaults of a fresh save, showing the
 * opening only once, the save's unlock and wipe calls, and whether MainData's startup boot runs
 * depending on the current scene.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J1 launch, J2 opening, J85-J87 the save's public calls, J97 init outside "launching".
public class LaunchTests : GameTest
{
	static void launch(string until)
	{
		SceneManager.LoadScene("launching");
		for (int i = 0; i < 300 && activeScene != until; i++) EngineHost.Frame(0.1f);
		Assert.Equal(until, activeScene);
	}

	[Fact]
	public void freshSaveStartsWithDefaultsAndSkipsUnknownCountries()
	{
		// The stored list holds one known country and one unknown one. Only the known one must
		// survive, followed by the default country.
		ObscuredPrefs.SetString("unlocked_countrys", "germany,nowhere");
		launch("opening");
		Assert.Equal(300, (int)MainData.coins);
		Assert.Equal(new[] { "germany", "poland" }, MainData.countryUnlockedList.Select(c => c.name));
		Assert.Equal(new[] { "tap", "drone", "minigun" }, MainData.weaponSelectedList.Select(w => w.name));
		Assert.Equal("poland", MainData.avatarCountry.name);
	}

	[Fact]
	public void openingPlaysOnceThenLaunchGoesToMenu()
	{
		launch("opening");
		var speech = find<OpeningController>().speakText;
		seconds(5);
		// After 5 s the speech must show the first line of the opening text.
		Assert.Equal(TextManager.general.GetList("opening")[0], speech.text);
		for (int i = 0; i < 600 && activeScene != "menu"; i++) EngineHost.Frame(0.1f);
		Assert.Equal("menu", activeScene);
		Assert.True(MainData.settingData.openingPlayed);
		Assert.Contains("opening", MainData.contentUnlockedList);

		// The second launch keeps the same save, which now records the opening as played, so it
		// goes straight to the menu.
		EngineHost.Reset();
		Scenes.fill();
		launch("menu");
	}

	[Fact]
	public void coinsAndUnlockAllAreSavedThenWipeRestoresDefaults()
	{
		init();
		MainData.testAddCoins();
		MainData.unlockAllCountrys();
		MainData.unlockAllWeapons();
		MainData.unlockAllDecorations();
		// Booting again reloads the save, which shows that the coins and unlocks were written and
		// not only held in memory.
		init();
		// The 1000 test coins on top of the default 300 give 1300.
		Assert.Equal(1300, (int)MainData.coins);
		// Unlocking all countries covers both the regular list and the extra list.
		Assert.Equal(MainData.countryList.Count + MainData.countryExtraList.Count, MainData.countryUnlockedList.Count);
		Assert.Equal(MainData.weaponList, MainData.weaponUnlockedList);
		Assert.Equal(MainData.decorationAllList, MainData.decorationUnlockedList);

		// Wiping the prefs puts back the defaults: 300 coins, only poland unlocked and no weapons
		// unlocked.
		MainData.cleanPlayerPrefs();
		Assert.Equal(300, (int)MainData.coins);
		Assert.Equal(new[] { "poland" }, MainData.countryUnlockedList.Select(c => c.name));
		Assert.Empty(MainData.weaponUnlockedList);
	}

	[Fact]
	public void selfInitRunsOutsideLaunchingOnly()
	{
		// Replacing the launching scene with an empty builder means nothing else in that scene can
		// boot the save.
		EngineHost.scenes["launching"] = () => { };
		SceneManager.LoadScene("launching");
		frames(1);
		MainData.countryList = null;
		EngineHost.RunInitializeOnLoadMethods(typeof(MainData).Assembly);
		// While "launching" is active, the startup methods must leave the cleared country list
		// alone.
		Assert.Null(MainData.countryList);

		SceneManager.LoadScene("other");
		frames(1);
		EngineHost.RunInitializeOnLoadMethods(typeof(MainData).Assembly);
		// In any other scene the same methods boot the save and fill in the country list again.
		Assert.NotEmpty(MainData.countryList);
	}
}
