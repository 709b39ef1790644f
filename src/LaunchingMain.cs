/*
 * Loading screen that advances the main data initialisation one step per frame. Afterwards it
 * loads the menu if the opening has already been played, or the opening otherwise, while cycling a
 * loading icon back and forth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LaunchingMain : MonoBehaviour
{
	public string menuScene = "menu";

	public string openingScene = "opening";

	int frame = 0;

	float timer = 0.0f;

	public Sprite[] animationSprites;

	public Image loadingSymbol;
	public Text loadingText;

    IEnumerator Start()
    {
        yield return null;
        
        IEnumerator process = MainData.initProcess();

        // Whatever each step yields is discarded, so every step takes exactly one frame.
        while (process.MoveNext())
        {
            yield return null;
        }

        if (MainData.settingData.openingPlayed)
        {
            SceneManager.LoadSceneAsync(menuScene);
        }
        else
        {
            SceneManager.LoadSceneAsync(openingScene);
        }

		yield break;
	}

	void Update ()
	{
		timer += Time.deltaTime;

		// Advances at most one frame per Update once more than 0.25 s has built up, and drops the
		// leftover time.
		while (timer > 0.25f)
		{
			timer = 0.0f;
			frame++;
		}

        // For N sprites the frames run from 0 to 2N-2, playing forward and then back. With 4
        // sprites, frames 4, 5 and 6 show sprites 2, 1 and 0.
        while(frame > animationSprites.Length * 2 - 2)
		{
			frame -= animationSprites.Length * 2 - 2;
		}

		if (frame >= animationSprites.Length)
			loadingSymbol.sprite = animationSprites [animationSprites.Length - (frame - animationSprites.Length) - 2];
		else
			loadingSymbol.sprite = animationSprites [frame];
	}
}
