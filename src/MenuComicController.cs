/*
 * Fills the credits extras list with comic, animation and music buttons, rebuilding it from
 * scratch on each onTapIn. Comics unlock once their crisis tutorial has been shown, animations
 * once their code is in MainData.contentUnlockedList, and music is always open; locked entries get
 * a disabled button. A comic opens a panel that pages through its instruction images and routes
 * the menu's back action to close it. An animation loads a scene additively, hides disableObjects
 * and leaves a fallback delegate in MainData that shows them again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/*
 * CLASS CONTROLLER: Comic (part of credits)
 */
public class MenuComicController : MonoBehaviour
{
    public RectTransform comicRoot;
    public RectTransform animationRoot;

    [Serializable]
    public class ComicData
    {
        public string title;
        public CrisisData crisis;
    }
    public ComicData[] comics;


    [Serializable]
    public class AnimationData
    {
        public string title;
        public MainData.GameOverType gameover;
        /// <summary>
        /// Unlock code for Selfie entries; other types use their gameover name.
        /// </summary>
        [HideInInspector]
        public string id;
        public string scene;
    }
    public AnimationData[] animations;

    [Serializable]
    public class MusicData
    {
        public string title;
        public AudioClip clip;
    }
    public MusicData[] musics;

    public Button buttonSource;
    public RectTransform buttonRoot;

    /// <summary>
    /// Buttons from the last visit, destroyed and refilled on each onTapIn.
    /// </summary>
    List<MenuComicControllerButton> buttons;
    public MenuComicControllerButton menubuttonSource;


    public GameObject comicPanel;
    CrisisData current;
    /// <summary>
    /// Index into current.instructionData.images, kept in range by onLastTap and onNextTap.
    /// </summary>
    int currentImage;
    public Image image;

    public GameObject[] disableObjects;

    public MainMenuController menu;

    public bool unlockAllForTest;

    public Sprite movieIcon;
    public Sprite comicIcon;
    public Sprite musicIcon;

    public void onTapIn()
    {
        // Old buttons are destroyed first; otherwise each visit would append another set.
        if (buttons != null)
        {
            foreach (var btn in buttons)
            {
                Destroy(btn.gameObject);
            }

            buttons.Clear();
        }
        else
        {
            buttons = new List<MenuComicControllerButton>();
        }

        // The test flag takes effect only in debug builds.
        bool unlockAll = unlockAllForTest && Debug.isDebugBuild;

        foreach (var comic in comics)
        {
            var data = comic;
            // A comic unlocks once the tutorial for its crisis has been shown.
            if (unlockAll || MainData.didShowTutor(data.crisis.name))
            {
                AddButton(comicIcon, data.crisis.instructionData.title, () => {
                    current = data.crisis;
                    currentImage = 0;

                    comicPanel.SetActive(true);
                    updateDisplay();

                    // While the comic panel is open, the menu's back action closes it.
                    menu.onBackTapHandle = onBackTapComic;
                });
            }
            else
            {
                AddButton(comicIcon, data.crisis.instructionData.title, null);
            }
        }

        foreach (var ani in animations)
        {
            var data = ani;
            string code;

            // Selfie entries unlock by their own id; other entries unlock by the enum name of
            // their gameover type.
            if (data.gameover == MainData.GameOverType.Selfie)
            {
                code = ani.id;
            }
            else
            {
                code = data.gameover.ToString();
            }

            if (unlockAll || MainData.contentUnlockedList.Contains(code))
            {
                AddButton(movieIcon, data.title, () => {
                    if (data.gameover == MainData.GameOverType.Selfie)
                    {
                        // The fallback stays in MainData for whoever invokes it; it clears itself
                        // and re-enables the hidden menu objects.
                        MainData.gameoverPreview = true;
                        MainData.gameoverPreviewFallback = delegate
                        {
                            MainData.gameoverPreviewFallback = null;

                            foreach (var obj in disableObjects)
                            {
                                obj.SetActive(true);
                            }
                        };
                        // Clearing openingPlayed lets the opening scene play again in preview;
                        // only OpeningController sets it again.
                        if (ani.id == "opening")
                            MainData.settingData.openingPlayed = false;
                        StartCoroutine(loadScene(ani.scene));
                    }
                    else
                    {
                        // Non-selfie entries all play in the shared gameover scene with
                        // gameoverType chosen here; their fallback also restarts the menu music.
                        MainData.gameoverPreview = true;
                        MainData.gameoverType = data.gameover;
                        MainData.gameoverPreviewFallback = delegate
                        {
                            MainData.gameoverPreviewFallback = null;

                            foreach (var obj in disableObjects)
                            {
                                obj.SetActive(true);
                            }

                            MusicSoundController.playMusic(menu.music, true);
                            Resources.UnloadUnusedAssets();
                        };
                        StartCoroutine(loadScene("gameover"));
                    }
                });
            }
            else
            {
                AddButton(movieIcon, data.title, null);
            }
        }

        foreach (var mu in musics)
        {
            var data = mu;
            AddButton(musicIcon, data.title, () => {
                // Music entries have no lock and play their clip through MusicSoundController.
                MusicSoundController.playMusic(mu.clip, true);
            });
        }
    }

    void AddButton(Sprite icon, string title, System.Action onTap = null)
    {
        MenuComicControllerButton btn = Instantiate(menubuttonSource);
        btn.transform.SetParent(buttonRoot);
        // SetParent keeps the world position and changes the local scale to match, so both are
        // reset for placement under buttonRoot.
        btn.transform.localPosition = Vector3.zero;
        btn.transform.localScale = Vector3.one;

        btn.icon.sprite = icon;
        btn.text.text = title;

        // With an action, the lock icon is hidden; without one, the button is disabled and its
        // lock icon is left as it is.
        if (onTap != null)
        {
            btn.button.onClick.AddListener(() => {
                onTap();
            });

            btn.lockIcon.SetActive(false);
        }
        else
        {
            btn.button.interactable = false;
        }

        buttons.Add(btn);
    }

    void onBackTapComic()
    {
        onExitTap();
        Resources.UnloadUnusedAssets();
    }

    IEnumerator loadScene(string scene)
    {
        // Additive loading keeps the menu scene loaded; the menu objects are hidden only after a
        // one-frame yield, once the load has gone ahead.
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        yield return null;
        foreach (var obj in disableObjects)
        {
            obj.SetActive(false);
        }
    }

    public void updateDisplay()
    {
        // A crisis with no images shows an empty image instead of indexing into an empty array.
        if (current.instructionData.images.Length == 0)
        {
            image.sprite = null;
        }
        else
        {
            image.sprite = current.instructionData.images[currentImage];
        }
    }

    public void onLastTap()
    {
        if (currentImage > 0)
        {
            currentImage--;
        }
        updateDisplay();
    }

    public void onNextTap()
    {
        // The upper bound is the last image; with no images the bound is -1, so currentImage stays
        // 0.
        if (currentImage < current.instructionData.images.Length - 1)
        {
            currentImage++;
        }
        updateDisplay();
    }

    public void onExitTap()
    {
        comicPanel.SetActive(false);
        // Returns the back action to the menu's default handling.
        menu.onBackTapHandle = null;
    }
}
