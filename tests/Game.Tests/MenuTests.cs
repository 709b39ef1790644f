/*
 * Menu hub tests: the hub's music and back handling, game-mode loading, settings and sliders that
 * write prefs, the escape key and the music controller's rules. openMenu boots the save, loads the
 * menu and keeps the hub in a field for each test. sources lists the audio sources on the music
 * controller, which the tests search for a given clip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// J3 hub, J4 game modes, J6-J12 settings, J100 back key, J102 music and sounds.
public class MenuTests : GameTest
{
	/// <summary>
	/// Set again by each openMenu, because every menu load makes a new hub.
	/// </summary>
	MainMenuController hub;

	void openMenu()
	{
		init();
		SceneManager.LoadScene("menu");
		// Two frames let the menu finish starting, including its music.
		frames(2);
		hub = find<MainMenuController>();
	}

	static AudioSource[] sources => MusicSoundController.instance.GetComponents<AudioSource>();

	[Fact]
	public void hubPlaysMusicAndBackCallsTheHandleWhenSet()
	{
		openMenu();
		Assert.Contains(sources, s => s.clip == hub.music && s.isPlaying);
		int backs = 0;
		// When a back handle is set, back calls it. Once the handle is cleared, back closes the
		// open panel instead.
		hub.onBackTapHandle = () => backs++;
		hub.onBackTap();
		Assert.Equal(1, backs);

		hub.onBackTapHandle = null;
		hub.onShopTap();
		Assert.True(hub.shop.gameObject.activeSelf);
		hub.onBackTap();
		Assert.False(hub.shop.gameObject.activeSelf);
	}

	[Fact]
	public void modeTapLoadsItsSceneAndPlaysAnOpeningOnce()
	{
		openMenu();
		hub.onModeTap("main");
		frames(1);
		Assert.Equal("main", activeScene);
		// The chosen mode is saved to PlayerPrefs under "selectedGameMode".
		Assert.Equal("main", PlayerPrefs.GetString("selectedGameMode", ""));

		openMenu();
		hub.onModeTap("wall");
		frames(1);
		// The first time the wall mode is chosen, its opening plays and the mode is unlocked.
		Assert.Equal("wall_opening", activeScene);
		Assert.Contains("wall", MainData.unlockedGameModes);

		openMenu();
		hub.onModeTap("wall");
		frames(1);
		// Once unlocked, the same tap goes straight to the mode.
		Assert.Equal("wall", activeScene);
		Assert.Equal("wall", MainData.settingData.selectedGameMode);
	}

	[Fact]
	public void settingsSaveTheirPrefs()
	{
		openMenu();
		hub.onSettingsTap();
		frames(1);
		var settings = hub.settings;
		// The button for the current control type is disabled, and point-based is the default.
		Assert.False(settings.buttonPointBased.interactable);
		settings.onAxisBasedTap();
		// Axis-based is saved as 0 and fixed-axis as 2.
		Assert.Equal(0, PlayerPrefs.GetInt("controlType", -1));
		Assert.False(settings.buttonAxisBased.interactable);
		Assert.True(settings.buttonPointBased.interactable);
		settings.onFixedAxisTap();
		Assert.Equal(2, PlayerPrefs.GetInt("controlType", -1));
		Assert.True(settings.buttonAxisBased.interactable);

		settings.tutorialToggle.isOn = true;
		settings.onTutorialToggle();
		settings.everyPlayToggle.isOn = true;
		settings.onEveryPlayToggle();
		settings.censorshipToggle.isOn = true;
		settings.onCensorshipToggle();
		settings.downgradeToggle.isOn = true;
		settings.onDowngradeToggle();
		Assert.Equal(1, PlayerPrefs.GetInt("skipTutor"));
		// The everyplay pref is 0 after its toggle is switched on, so the toggle and the pref are
		// opposites.
		Assert.Equal(0, PlayerPrefs.GetInt("everyplay", 1));
		Assert.Equal(1, PlayerPrefs.GetInt("disableCensorship"));
		// Downgrading caps the shader LOD at 100, and turning it off again raises the cap to 999.
		Assert.Equal(100, Shader.globalMaximumLOD);
		settings.downgradeToggle.isOn = false;
		settings.onDowngradeToggle();
		Assert.Equal(999, Shader.globalMaximumLOD);
	}

	[Fact]
	public void slidersSaveVolumesButNotTheirStartValue()
	{
		// A stored music volume of 0.5 must come back as the slider's starting value.
		PlayerPrefs.SetFloat("musicVolume", 0.5f);
		openMenu();
		hub.onSettingsTap();
		frames(1);
		var settings = hub.settings;
		Assert.Equal(0.5f, settings.musicSlider.value);
		// Setting the sliders' starting values must not save the sound volume.
		Assert.False(PlayerPrefs.HasKey("soundVolume"));

		settings.musicSlider.value = 0;
		Assert.Equal(0f, PlayerPrefs.GetFloat("musicVolume", -1));
		// At zero volume the hub's music stops playing.
		Assert.DoesNotContain(sources, s => s.clip == hub.music && s.isPlaying);
		settings.musicSlider.value = 0.8f;
		settings.soundSlider.value = 0.3f;
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("musicVolume", -1));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("soundVolume", -1));
		// Raising the volume to 0.8 plays the music again at that volume.
		Assert.Contains(sources, s => s.clip == hub.music && s.isPlaying && s.volume == 0.8f);
	}

	[Fact]
	public void escapeClicksTheBackButtonThatClosesThePanelWithItsSound()
	{
		openMenu();
		hub.onShopTap();
		EngineHost.keysDown.Add(KeyCode.Escape);
		frames(1);
		Assert.False(hub.shop.gameObject.activeSelf);
		// The back button's click sound must be playing.
		Assert.Contains(sources, s => s.clip.name == "click" && s.isPlaying);
	}

	[Fact]
	public void musicIsNotRestartedAndSoundsAreSkippedAtZeroVolume()
	{
		var clip = Scenes.blank<AudioClip>("song");
		MusicSoundController.playMusic(clip);
		// Playing the same clip a second time must not add another source.
		MusicSoundController.playMusic(clip);
		Assert.Single(sources, s => s.clip == clip);

		var sound = Scenes.blank<AudioClip>("click");
		Assert.NotNull(MusicSoundController.playSound(sound));
		MusicSoundController.soundVolume = 0;
		// At zero sound volume playSound returns null and starts nothing, so only the first play
		// left a source.
		Assert.Null(MusicSoundController.playSound(sound));
		Assert.Single(sources, s => s.clip == sound);
	}
}
