using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu hub: plays the menu music, dresses the avatar balls, opens one panel at a time and starts
/// the game modes.
/// </summary>
public class MainMenuController : MonoBehaviour
{
	public AudioClip music;
	public CountryBallBackground[] avatars;

	/// <summary>
	/// Set by a sub-screen to take over the back button; cleared by it when done.
	/// </summary>
	public Action onBackTapHandle;

	public MenuController settings;
	public MenuAvatarController avatar;
	public MenuShopController shop;
	public MenuComicController comic;
	public MenuCreditController credit;
	public NewsPanelV2 news;

	public string mainScene = "main";
	public string wallScene = "wall";
	public string emuScene = "emu";
	public string wallOpeningScene = "wall_opening";
	public string emuOpeningScene = "emu_opening";

	GameObject openPanel;
	Action openPanelTapOut;

	void Start()
	{
		// The mode openings replayed from the gallery come back here by a plain load.
		MainData.gameoverPreview = false;
		MusicSoundController.playMusic(music);
		// Dresses the avatar balls as the saved avatar.
		avatar.onTapOut();

		settings.gameObject.SetActive(false);
		avatar.gameObject.SetActive(false);
		shop.gameObject.SetActive(false);
		comic.gameObject.SetActive(false);
		credit.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the open panel, then shows the new one; its onTapIn is called by the tap handler.
	/// </summary>
	void openPanelWith(GameObject panel, Action tapOut = null)
	{
		closePanel();
		openPanel = panel;
		openPanelTapOut = tapOut;
		panel.SetActive(true);
	}

	void closePanel()
	{
		if (openPanel == null) return;
		if (openPanelTapOut != null) openPanelTapOut();
		openPanel.SetActive(false);
		openPanel = null;
		openPanelTapOut = null;
	}

	public void onSettingsTap()
	{
		openPanelWith(settings.gameObject);
		settings.onTapIn();
	}

	public void onAvatarTap()
	{
		openPanelWith(avatar.gameObject, avatar.onTapOut);
		avatar.onTapIn();
	}

	public void onShopTap()
	{
		openPanelWith(shop.gameObject);
		shop.onTapIn();
	}

	public void onComicTap()
	{
		openPanelWith(comic.gameObject);
		comic.onTapIn();
	}

	public void onCreditTap()
	{
		openPanelWith(credit.gameObject);
		credit.onTapIn();
	}

	public void onNewsTap()
	{
		news.tryShow();
	}

	public void onBackTap()
	{
		if (onBackTapHandle != null)
		{
			onBackTapHandle();
		}
		else
		{
			closePanel();
		}
	}

	/// <summary>
	/// Saves the mode and loads its scene; the first start of "wall" or "emu" unlocks it and plays
	/// its opening instead.
	/// </summary>
	public void onModeTap(string mode)
	{
		MainData.settingData.selectedGameMode = mode;
		if (mode != "main" && !MainData.unlockedGameModes.Contains(mode))
		{
			MainData.unlockGameMode(mode);
			SceneManager.LoadScene(mode == "wall" ? wallOpeningScene : emuOpeningScene);
			return;
		}
		SceneManager.LoadScene(mode == "wall" ? wallScene : mode == "emu" ? emuScene : mainScene);
	}
}
