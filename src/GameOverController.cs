/*
 * Runs the game-over scene. On start, a real finish banks the run into saved data and pays coins,
 * then unlocks content for the game-over type. It then loads the matching ending, which receives
 * this controller through startAnimation, and for a real finish it also loads a share-image setup
 * for the selected game mode. With no ending, showResult runs at once. showResult either closes a
 * preview and runs its fallback, or fills the result panel from TempData.current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;

public class GameOverController : MonoBehaviour
{
    [System.Serializable]
    public class ResultPanel
    {
        public GameObject root;
        public Text score;
        public Text solved;
        public Text timer;
        public Text coin;
        public Text extraCoin;
        public Button movieButton;
    }

    [System.Serializable]
    public class SoundLibrary
    {
        public AudioClip talk;
        public AudioClip music;
    }


    public ResultPanel resultPanel;

    /// <summary>
    /// Flat coin bonus paid on each real finish, on top of the run's coins and one coin per full
    /// 100 points.
    /// </summary>
    public int extraCoin = 20;

    public SoundLibrary soundLibrary;

    Coroutine current;

    public EndingBase endingTest;

    public ResultShareSetUp shareSetUp;

    int scoreCache;

    public Texture2D test;

    protected virtual void Start()
    {
        print("GameOverController.Start");

        resultPanel.root.SetActive(false);
        
        // A preview only shows the ending, so it banks nothing and earns no coins; the same holds
        // when there is no run data.
        if (!MainData.gameoverPreview && TempData.current != null)
        {
            TempData.current.pushValueToMain();

            // Coins earned are the run's coins, plus extraCoin, plus score / 100 rounded down. For
            // example, 35 coins and a score of 1,250 with the default bonus earn 35 + 20 + 12 =
            // 67.
            MainData.earnCoin(TempData.current.coinRecord + extraCoin + Mathf.FloorToInt(TempData.current.scoreRecord / 100));

            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add("time", TempData.current.timeRecord);
            data.Add("score", TempData.current.scoreRecord);
        }
        else
        {
            resultPanel.movieButton.interactable = false;
        }

        if (!MainData.settingData.everyPlayEnabled)
        {
            resultPanel.movieButton.interactable = false;
        }

        if (!MainData.gameoverPreview)
            Resources.UnloadUnusedAssets();

        MainData.unlockContent(MainData.gameoverType.ToString());

        string endingKey = string.Empty;

        string gameMode = MainData.settingData.selectedGameMode;

        print("gameoverType: " + MainData.gameoverType);

        // Maps the game-over type to an ending prefab under Resources/gameover; types not listed
        // leave the key empty, and with no ending the result shows at once.
        switch (MainData.gameoverType)
        {
            case MainData.GameOverType.NotEnoughPopulation:
                endingKey = "vault";
                break;
            case MainData.GameOverType.PlayerDamageTooMuch:
                endingKey = "unCourt";
                break;
            case MainData.GameOverType.TooDepressive:
                endingKey = "burn";
                break;
            case MainData.GameOverType.Obesity:
                endingKey = "obesity";
                break;
            case MainData.GameOverType.Emu:
                endingKey = "emuwar";
                break;
            case MainData.GameOverType.WallDestroy:
                endingKey = "noWall";
                break;
            case MainData.GameOverType.YouKillUS:
                endingKey = "killusa";
                break;
            default:
                break;
        }

        print("endingKey: " + endingKey);

        EndingBase ending = null;

        // The scene's test ending is used only in the editor and only for the Normal type.
        // Otherwise it is destroyed and the ending is loaded from Resources.
        if(MainData.gameoverType == MainData.GameOverType.Normal && endingTest && Application.isEditor)
        {
            print("endingTest");
            ending = Instantiate(endingTest);
        }
        else
        {
            if (endingTest)
            {
                Destroy(endingTest.gameObject);
            }

            ending = Resources.Load<EndingBase>("gameover/" + endingKey);

            print("endingReal");
            print("ending: " + ending);
            
            // When Resources.Load finds nothing, ending stays null and the result panel is shown
            // directly further down.
            if (ending)
                ending = Instantiate(ending);
        }
        
        // The ending is moved into the gameover scene, so it goes away when the preview path of
        // showResult unloads that scene.
        if (ending)
            SceneManager.MoveGameObjectToScene(ending.gameObject, SceneManager.GetSceneByName("gameover"));

        if (!MainData.gameoverPreview)
        {
            // In the editor, a share setup assigned in the inspector is kept. Elsewhere, or when
            // none is set, the mode's setup is loaded from gameover/<mode>_share and instantiated.
            if (shareSetUp == null || !Application.isEditor)
            {
                print("gameover/" + gameMode + "_share");
                shareSetUp = Resources.Load<ResultShareSetUp>("gameover/" + gameMode + "_share");

                print(shareSetUp);

                shareSetUp = Instantiate(shareSetUp);
            }
        }

        if (ending)
            ending.startAnimation(this);
        else
            showResult();

        // The score is cached as a whole number for the share image rendered in onShareButtonTap.
        if(TempData.current != null)
            scoreCache = Mathf.RoundToInt(TempData.current.scoreRecord);
    }

    void Update ()
    {
        // Escape skips to the result when a coroutine is held in current; otherwise it returns to
        // the menu.
        if (Input.GetKeyDown (KeyCode.Escape))
        {
            if (current != null)
            {
                StopCoroutine (current);
                showResult ();
                current = null;
            }
            else
            {
                onBackButtonTap ();
            }
        }

        // Space renders a share image with a fixed score of 123, writes it to test.png and keeps
        // it in test.
        if (Input.GetKeyDown (KeyCode.Space))
        {
            if(shareSetUp)
                shareSetUp.Render(123, (Texture2D texture) =>
                {
                    System.IO.File.WriteAllBytes("test.png", texture.EncodeToPNG());
                    test = texture;
                });
        }
    }

    public virtual void showResult ()
    {
        // A preview ends by unloading the gameover scene and handing control back through the
        // fallback, if one is set.
        if(MainData.gameoverPreview)
        {
            MainData.gameoverPreview = false;
            Application.UnloadLevel("gameover");

            if (MainData.gameoverPreviewFallback != null)
                MainData.gameoverPreviewFallback();
        }
        else
        {
            if (UnityEngine.Random.value < 0.4f)
            {
            }

            resultPanel.root.SetActive(true);

            if (TempData.current != null)
            {
                resultPanel.score.text = TempData.current.scoreRecord.ToString();
                resultPanel.timer.text = Mathf.RoundToInt(TempData.current.timeRecord) + "sec";
                resultPanel.solved.text = TempData.current.crisisFixedRecord.ToString();
                resultPanel.coin.text = TempData.current.coinRecord.ToString();
                // The extraCoin label's own text is the format template: {0} gets the flat bonus
                // and {1} the score bonus, for example 20 and 12 for a score of 1,250. The
                // template is overwritten, so only the first call fills it.
                resultPanel.extraCoin.text = string.Format(resultPanel.extraCoin.text, extraCoin.ToString(), Mathf.Floor(TempData.current.scoreRecord / 100).ToString());
            }
        }
    }

    public void onMovieButtonTap()
    {
    }

    public void onBackButtonTap()
    {
        SceneTransition.LoadSceneWithTransition("menu");
    }

    public void onShareButtonTap()
    {
        shareSetUp.Render(scoreCache, (Texture2D texture) => 
        {
            print("test");
            
                SPShareUtility.ShareMedia("Polandball Not Safe For World", "#polandballNSFWorld", texture);
        });
    }

    /// <summary>
    /// Destroys whatever share setup is held, including one instantiated in Start.
    /// </summary>
    void OnDestroy()
    {
        if(shareSetUp)
        {
            Destroy(shareSetUp.gameObject);
        }
    }
}
