/*
 * Gallery and credits tests driven through the menu scene as a player would use them. Each test
 * loads the menu through menu(), then taps gallery entries by their visible title with tap(),
 * which reopens the gallery on every call. The tests check the locked and unlocked states of
 * comics, movies and music entries, and how the movie previews hand control back to the hub. The
 * credits test sets the clock through a replaced local time zone, and Dispose clears that zone
 * again before the shared teardown.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J20-J22 the gallery (comics, movies, music), J23 the credits.
public class GalleryTests : GameTest, IDisposable
{
	/// <summary>
	/// Boots the save first, because the menu's buttons read it when the scene builds; one frame
	/// then lets the scene finish starting.
	/// </summary>
	MainMenuController menu()
	{
		init();
		SceneManager.LoadScene("menu");
		frames(1);
		return find<MainMenuController>();
	}

	// Opens the gallery afresh and taps the entry with that title as a player would.
	static MenuComicControllerButton tap(MainMenuController hub, string title)
	{
		// Reopening the gallery on every tap rebuilds its buttons from the current unlocks, so an
		// entry unlocked since the last tap shows its new state.
		hub.onComicTap();
		frames(1);
		// Single throws if no entry or more than one entry has this title, so a misspelt or
		// duplicated title fails the test at once.
		var btn = hub.comic.buttonRoot.GetComponentsInChildren<MenuComicControllerButton>().Single(b => b.text.text == title);
		// The click goes through the button itself, so a button that is not interactable is
		// expected to do nothing.
		btn.button.OnPointerClick(null);
		return btn;
	}

	[Fact]
	public void comicUnlocksWithItsTutorAndPagesClamped()
	{
		var hub = menu();
		// Sprite has no public constructor, so the true argument lets Activator call the
		// non-public one to make two blank pages.
		var pages = new[] { (Sprite)Activator.CreateInstance(typeof(Sprite), true), (Sprite)Activator.CreateInstance(typeof(Sprite), true) };
		var crisis = new CrisisData { name = "kaiju", instructionData = new InfoComicPanel.Data { title = "Kaiju", images = pages } };
		hub.comic.comics = new[] { new MenuComicController.ComicData { crisis = crisis } };
		// No tutor has been marked for "kaiju" yet, so the entry stays locked and the comic panel
		// must not open.
		var locked = tap(hub, "Kaiju");
		Assert.False(locked.button.interactable);
		Assert.True(locked.lockIcon.activeSelf);
		Assert.False(hub.comic.comicPanel.activeSelf);

		MainData.markShownTutor("kaiju");
		tap(hub, "Kaiju");
		Assert.True(hub.comic.comicPanel.activeSelf);
		Assert.Same(pages[0], hub.comic.image.sprite);
		// Paging is clamped at both ends. Going back from page 0 stays on page 0, and two steps
		// forward through two pages stop at page 1.
		hub.comic.onLastTap();
		Assert.Same(pages[0], hub.comic.image.sprite);
		hub.comic.onNextTap();
		hub.comic.onNextTap();
		Assert.Same(pages[1], hub.comic.image.sprite);
		// Back closes only the open comic and leaves the gallery itself shown.
		hub.onBackTap();
		Assert.False(hub.comic.comicPanel.activeSelf);
		Assert.True(hub.comic.gameObject.activeSelf);
	}

	[Fact]
	public void movieReplaysOpeningThenEndingInPreview()
	{
		var hub = menu();
		MainData.unlockContent("opening");
		tap(hub, "Opening");
		frames(1);
		Assert.True(SceneManager.GetSceneByName("opening").isLoaded);
		Assert.False(hub.gameObject.activeSelf);
		// Each frame is half a second, so the loop allows up to 100 s for the opening to unload
		// itself.
		for (int i = 0; i < 200 && SceneManager.GetSceneByName("opening").isLoaded; i++) EngineHost.Frame(0.5f);
		Assert.False(SceneManager.GetSceneByName("opening").isLoaded);
		Assert.Equal("menu", activeScene);
		Assert.True(hub.gameObject.activeSelf);
		Assert.False(MainData.gameoverPreview);

		MainData.unlockContent("wall");
		tap(hub, "Wall opening");
		frames(1);
		Assert.True(SceneManager.GetSceneByName("wall_opening").isLoaded);
		// Loading the menu here stands in for the end of the wall opening, which is what marks the
		// opening as played.
		SceneManager.LoadScene("menu"); // as the mode openings end
		frames(1);
		Assert.False(MainData.gameoverPreview);
		Assert.True(MainData.settingData.openingPlayed);

		// The menu was loaded again, so the old hub object is gone and a fresh one must be found.
		hub = find<MainMenuController>();
		// Tapping while WallDestroy is locked must leave the preview flag unset.
		Assert.False(tap(hub, "No wall").button.interactable);
		Assert.False(MainData.gameoverPreview);
		MainData.unlockContent("WallDestroy");
		tap(hub, "No wall");
		Assert.True(MainData.gameoverPreview);
		Assert.Equal(MainData.GameOverType.WallDestroy, MainData.gameoverType);
		frames(1);
		Assert.True(SceneManager.GetSceneByName("gameover").isLoaded);
		// The ending is loaded on top of the menu without becoming the active scene, while the hub
		// is hidden until the preview hands back.
		Assert.Equal("menu", activeScene);
		Assert.False(hub.gameObject.activeSelf);
		for (int i = 0; i < 600 && !hub.gameObject.activeSelf; i++) frames(1);
		frames(1);
		Assert.False(SceneManager.GetSceneByName("gameover").isLoaded);
		// After the preview the menu's own music must be the newest clip on the music controller.
		Assert.Same(hub.music, MusicSoundController.instance.GetComponents<AudioSource>().Last().clip);
	}

	[Fact]
	public void musicEntryPlaysItsClip()
	{
		var hub = menu();
		tap(hub, "Opening theme");
		var clip = hub.comic.musics.Single(m => m.title == "Opening theme").clip;
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip == clip && s.isPlaying);
	}

	[Fact]
	public void creditsMascotIsBritishOnFirstJulyOnly()
	{
		// Day 1 must give the other mascot country and day 2 the usual one, so both sides of the
		// check run in one test.
		foreach (var day in new[] { 1, 2 })
		{
			today(new DateTime(2026, 7, day, 12, 0, 0));
			var hub = menu();
			hub.onCreditTap();
			frames(1);
			Assert.Equal(day == 1 ? "britishHongKong" : "hongkong", hub.credit.hongkong.getCountry().name);
		}
		var credit = find<MenuCreditController>();
		// Twenty-one taps on the secret spot are what the test expects to switch on develop mode.
		for (int i = 0; i < 21; i++) credit.onSecretTap();
		Assert.True(MainData.developMode);
	}

	// DateTime.Now reads the local time zone: a zone whose offset lands on that date stands in for it.
	static void today(DateTime date)
	{
		// The custom zone starts with a zero offset, and its private base offset is then replaced
		// by reflection.
		var zone = TimeZoneInfo.CreateCustomTimeZone("test", TimeSpan.Zero, "test", "test");
		// The offset is the target date minus the current UTC time, so local now equals UTC now
		// plus this offset, which is noon on the target day.
		typeof(TimeZoneInfo).GetField("_baseUtcOffset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(zone, date - DateTime.UtcNow);
		var cache = typeof(TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// Replacing the cached local zone makes DateTime.Now use the custom zone. The lock is
		// taken on the cache object around the write.
		lock (cache) cache.GetType().GetField("_localTimeZone", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cache, zone);
	}

	/// <summary>
	/// The class re-implements IDisposable, so xUnit calls this method rather than the base one. It
	/// drops the patched zone first and then runs the shared teardown.
	/// </summary>
	public new void Dispose()
	{
		TimeZoneInfo.ClearCachedData();
		base.Dispose();
	}
}
