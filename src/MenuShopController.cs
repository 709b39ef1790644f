/*
 * Runs the menu shop: coin display, rewarded-ad coins, real-money purchases, and coin-priced draws
 * that unlock a random locked country or decoration. Start scatters depth-sorted country balls as
 * decoration and greys out bought products, and onPurchased repeats that greying whenever the
 * "purchase" event fires while the shop is enabled. A draw checks coins, picks and unlocks the
 * item, deducts the cost, swaps the music for a looping draw sound and starts an animation.
 * spawnCountry or spawnHat then stop the sound and show the prize, and showResult fills the result
 * panel and restores the menu music. Every alert reuses one panel that fadeAlert hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuShopController : MonoBehaviour
{
	public MainMenuController main;

	public Text coinText;

	/// <summary>
	/// Template avatar cloned for the background decoration; every copy gets its parent and local
	/// scale.
	/// </summary>
	public MenuAvatarControllerProfile countryBall;
	/// <summary>
	/// Half-extents of the scatter box in the template parent's local space: each axis of a clone's
	/// position is picked between -value and +value.
	/// </summary>
	public Vector3 decoSpawnArea;

	public Animation gashapon;
	public Animation tf2box;
	public Transform[] countrySpawnPoints;
	public CountryBallBackground countrySource;

	public GameObject resultPanel;
	public MenuAvatarControllerProfile resultCountrProfile;
	public Text resultCountryText;

	/// <summary>
	/// Item picked by the current draw. It is set in onCountryTap or onHatTap, read by the spawn
	/// and result steps, and set back to null once the result panel shows it.
	/// </summary>
	private CountryData selectedCountry;
	private ObjectData selectedHat;

	public AudioClip drawSound;
	private AudioSource drawSoundSource;

	/// <summary>
	/// Coins for a fully watched rewarded video; adErrorEarn is paid instead when no video is
	/// ready.
	/// </summary>
	public int adEarn = 60;
	public int adErrorEarn = 5;

	public int drawFlagCost = 100;
	public int drawHatCost = 100;

	public CanvasGroup alertPanel;
	public Text alertText;

	public Purchaser purchaser;
	[System.Serializable]
	public class RealMoneyLibrary
	{
		public Button unlockButton;
		public Text unlockText;
		public Button beerButton;
		public Text beerText;
	}
	public RealMoneyLibrary realMoneyLibrary;

	IEnumerator Start()
	{
		alertPanel.gameObject.SetActive(false);
		coinText.text = MainData.coins.ToString();

		gashapon.gameObject.SetActive(false);
		countrySource.gameObject.SetActive(false);
		resultPanel.SetActive(false);

		// country spawn
		yield return null;

		// spawn countrys
		List<CountryData> countrysList = new List<CountryData> ();
		// Both the regular and extra lists are used with no unlock filter, so any country can
		// appear in the background.
		countrysList.AddRange(MainData.countryList);
		countrysList.AddRange(MainData.countryExtraList);

		List<MenuAvatarControllerProfile> avatars = new List<MenuAvatarControllerProfile> ();
		// Spawns a fixed number of clones at random positions with random countries; Random.Range
		// on ints excludes its upper bound, so the index always stays inside the list.
		for (int i = 0; i < 42; i++) 
		{
			var e = Instantiate (countryBall);
			var rect = e.GetComponent<RectTransform> ();
			rect.SetParent (countryBall.transform.parent);
			rect.localRotation = Quaternion.identity;
			rect.localScale = countryBall.transform.localScale;
			rect.localPosition = new Vector3 (Random.Range (-decoSpawnArea.x, decoSpawnArea.x), Random.Range (-decoSpawnArea.y, decoSpawnArea.y), Random.Range (-decoSpawnArea.z, decoSpawnArea.z));

			var c = countrysList [Random.Range (0, countrysList.Count)];
			e.setCountry (c);

			// UI draws later siblings on top, so a clone that sits after an earlier one but is
			// farther away (larger z) takes that one's index and draws behind it. For example, a
			// new clone at index 5 with z 20 and an earlier one at index 3 with z -10 moves the
			// new clone to index 3.
			foreach (var a in avatars) 
			{
				if (rect.GetSiblingIndex () > a.transform.GetSiblingIndex ()) 
				{
					if (rect.localPosition.z > a.transform.localPosition.z)
					{
						rect.SetSiblingIndex (a.transform.GetSiblingIndex ());
					}
				}
			}


			avatars.Add (e);
		}

		// Greys already bought products once at startup; later purchases arrive through the
		// "purchase" event.
		onPurchased ();
	}

	public void onTapIn()
	{
		// Swaps the "$$$" placeholder in each label for the store's localized price, or for "N/A"
		// when getPrice finds no such product.
		realMoneyLibrary.unlockText.text = realMoneyLibrary.unlockText.text.Replace("$$$", purchaser.getPrice(Purchaser.ProductUnlockBasic));
		realMoneyLibrary.beerText.text = realMoneyLibrary.beerText.text.Replace("$$$", purchaser.getPrice(Purchaser.ProductBeer));
	}

	void OnEnable()
	{
		// Paired with RemoveEvent in OnDisable, so purchase callbacks reach the shop only while it
		// is enabled.
		MainEventListener.AddEvent("purchase", onPurchased);
	}

	void OnDisable()
	{
		MainEventListener.RemoveEvent("purchase", onPurchased);
	}

	void onPurchased()
	{
		// checkIfPurchased catches any lookup failure and returns false, so before the store
		// initialises the buttons keep their colour.
		if (Purchaser.checkIfPurchased(Purchaser.ProductUnlockBasic))
		{
			realMoneyLibrary.unlockButton.GetComponent<Graphic>().color = Color.gray;
		}

		if (Purchaser.checkIfPurchased(Purchaser.ProductBeer))
		{
			realMoneyLibrary.beerButton.GetComponent<Graphic>().color = Color.gray;
		}
	}

	public void onUnlockTap()
	{
		purchaser.BuyProductID(Purchaser.ProductUnlockBasic);
	}

	public void onBeerTap()
	{
		purchaser.BuyProductID(Purchaser.ProductBeer);
	}

	public void onRefreshTap()
	{
		purchaser.RestorePurchases();
	}

	public void onAdTap()
	{
		var options = new ShowOptions ();
		// The reward is decided in onHandleShowResult once the video ends.
		options.resultCallback += onHandleShowResult;

		// When RegisteradMovieTimes returns false the player is told to wait for tomorrow, and no
		// coins are given.
		if (MainData.RegisteradMovieTimes())
		{
			if (Advertisement.IsReady("rewardedVideo"))
			{
				Advertisement.Show("rewardedVideo", options);
			}
			else
			{
				// No video is ready, so a small consolation amount is paid at once and announced
				// in an alert.
				MainData.earnCoin(adErrorEarn);
				coinText.text = MainData.coins.ToString();

				// alert
				alertPanel.gameObject.SetActive(true);
				alertText.text = "Some error happens. " + adErrorEarn + " coins for you.";
				alertPanel.alpha = 1;
				// Stopping the coroutine by name first restarts the 3-second hold, so an older
				// fade cannot hide a newer alert early.
				StopCoroutine("fadeAlert");
				StartCoroutine("fadeAlert");
			}
		}
		else
		{
			// alert
			alertPanel.gameObject.SetActive(true);
			alertText.text = "Please wait for tomorrow";
			alertPanel.alpha = 1;
			StopCoroutine("fadeAlert");
			StartCoroutine("fadeAlert");
		}
	}

	public void onCountryTap()
	{
		if (MainData.coins < drawFlagCost)
		{
			// alert
			alertPanel.gameObject.SetActive(true);
			alertText.text = "Not enough money";
			alertPanel.alpha = 1;
			StopCoroutine("fadeAlert");
			StartCoroutine("fadeAlert");

			return;
		}

		// Null means no locked country remains; nothing is charged in that case.
		selectedCountry = MainData.getRandomLockedCountry();
		if (selectedCountry == null)
		{
			// alert
			alertPanel.gameObject.SetActive(true);
			alertText.text = "You already collected all countrys";
			alertPanel.alpha = 1;
			StopCoroutine("fadeAlert");
			StartCoroutine("fadeAlert");

			return;
		}

		// Unlock and charge happen before any animation, so the prize and the cost are already
		// recorded when the animation starts.
		MainData.unlockCountry(selectedCountry);
		MainData.earnCoin(-drawFlagCost);

		coinText.text = MainData.coins.ToString();
		StartCoroutine("playDraw");

		// sound
		MusicSoundController.playMusic(null);
		if (!drawSoundSource) drawSoundSource = gameObject.AddComponent<AudioSource>();
		drawSoundSource.volume = MusicSoundController.musicVolume;
		drawSoundSource.clip = drawSound;
		drawSoundSource.loop = true;
		drawSoundSource.Play();
	}

	public ObjectData testObject;
	public void onHatTap()
	{
		if (MainData.coins < drawHatCost)
		{
			// alert
			alertPanel.gameObject.SetActive(true);
			alertText.text = "Not enough money";
			alertPanel.alpha = 1;
			StopCoroutine("fadeAlert");
			StartCoroutine("fadeAlert");

			return;
		}

		// In the editor a set testObject replaces the random pick, so the same decoration is drawn
		// every time.
		if (testObject && Application.isEditor)
		{
			selectedHat = testObject;
		}
		else
		{
			selectedHat = MainData.getRandomLockedHat();
		}
		
		if (selectedHat == null)
		{
			// alert
			alertPanel.gameObject.SetActive(true);
			alertText.text = "You already collected all decorations";
			alertPanel.alpha = 1;
			StopCoroutine("fadeAlert");
			StartCoroutine("fadeAlert");

			return;
		}

		MainData.unlockDecoration(selectedHat);
		MainData.earnCoin(-drawHatCost);

		coinText.text = MainData.coins.ToString();
		StartCoroutine("playUnlock");

		// sound
		MusicSoundController.playMusic(null);
		if (!drawSoundSource) drawSoundSource = gameObject.AddComponent<AudioSource>();
		drawSoundSource.volume = MusicSoundController.musicVolume;
		drawSoundSource.clip = drawSound;
		drawSoundSource.loop = true;
		drawSoundSource.Play();
	}

	IEnumerator fadeAlert()
	{
		// Keeps the alert fully visible for 3 seconds, then lowers alpha by elapsed time so it
		// reaches 0 after about one second, and finally hides the panel.
		yield return new WaitForSeconds(3);

		float timer = 0;
		while (timer < 1)
		{
			timer += Time.deltaTime;
			alertPanel.alpha = 1 - timer;
			yield return null;
		}

		alertPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only plays the gashapon animation and waits for it to finish; the country result comes from
	/// the tweens in spawnCountry, not from here.
	/// </summary>
	IEnumerator playDraw()
	{
		gashapon.gameObject.SetActive(true);
		gashapon.Play();

		while (gashapon.isPlaying)
		{
			yield return null;
		}
	}

	IEnumerator playUnlock()
	{
		tf2box.gameObject.SetActive(true);
		tf2box.Play();
		
		while (tf2box.isPlaying)
		{
			yield return null;
		}

		// For hats the result follows directly after the box animation, through the ObjectData
		// overload of showResult.
		StartCoroutine(showResult(selectedHat));
	}

	public Transform decorationRoot;
	public CountryBallBase dummySource;
	public CountryData blankCountry;
	/// <summary>
	/// Requires onCountryTap to have run first, because it stops drawSoundSource and uses
	/// selectedCountry.
	/// </summary>
	public void spawnCountry()
	{
		drawSoundSource.Stop();

		// The clone starts at spawn point 0 with a 90-degree X tilt on top of a random tilt and
		// moves to spawn point 1. It then moves to the template's position while the extra tilt
		// eases off, and the result shows when that rotation ends.
		var country = Instantiate(countrySource);
		country.gameObject.SetActive(true);
		country.transform.position = countrySpawnPoints[0].position;
		country.transform.localScale = Vector3.one * 0.15f;
		var rot = Quaternion.Euler(Random.Range(-20f, 20f), 180, Random.Range(-60f, 60f));
		country.transform.localRotation = Quaternion.Euler(90, 0, 0) * rot;
        
		country.transform.DOMove (countrySpawnPoints [1].position, 0.5f).SetEase (Ease.InSine).OnComplete (()=>
		                                                                                                   {
			country.transform.DOMove (countrySource.transform.position, 0.5f).SetEase (Ease.InSine);
			country.transform.DOLocalRotateQuaternion (rot, 0.5f).SetEase (Ease.InSine).OnComplete (()=> {
				StartCoroutine (showResult (country));
			});
		});

		country.setCountry(selectedCountry);
		// Runs as soon as the tweens are queued, before they play, so the scale set above becomes
		// 0.15 × 0.135 ≈ 0.02.
		country.transform.localScale *= 0.135f;
	}

	public void spawnHat()
	{
		drawSoundSource.Stop();

		// A decoration with a Top-joint addition is shown as its model alone; any other is shown
		// worn by a dummy ball that has a blank country and its animation switched off.
		var hat = selectedHat.GetAddition(CountryBallBase.Joint.Top);

		if (hat != null)
		{
			var model = Instantiate(hat.model);
			model.transform.SetParent(decorationRoot);
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.transform.localScale = Vector3.one;
		}
		else
		{
			var dummy = Instantiate(dummySource);
			dummy.GetComponent<Animation>().enabled = false;
			dummy.transform.SetParent(decorationRoot);
			dummy.transform.localPosition = Vector3.zero;
			dummy.transform.localRotation = Quaternion.identity;
			dummy.transform.localScale = Vector3.one * 1.0f;
			dummy.setCountry(blankCountry);
			dummy.setObject(selectedHat);
		}
	}

	IEnumerator showResult(CountryBallBackground country)
	{
		// The prize stays on screen for 3 seconds before the result panel appears.
		yield return new WaitForSeconds(3);

		resultCountrProfile.setCountry(selectedCountry);
		resultCountryText.text = selectedCountry.getTitle();
		gashapon.gameObject.SetActive(false);
		resultPanel.SetActive(true);
		// Cleared only after its title has been read above, which ends this draw.
		selectedCountry = null;
		
		// Restores the menu music that was silenced when the draw began.
		MusicSoundController.playMusic(main.music);
		print(country);
		// Destroys the flying clone handed over by the tween callback in spawnCountry.
		Destroy(country.gameObject);
	}

	IEnumerator showResult(ObjectData decoration)
	{
		yield return new WaitForSeconds(3);

		resultCountrProfile.setTexture(decoration.icon);
		resultCountryText.text = decoration.getTitle();
		tf2box.gameObject.SetActive(false);
		resultPanel.SetActive(true);
		selectedHat = null;
		
		MusicSoundController.playMusic(main.music);
		// Removes whatever spawnHat placed under decorationRoot, whether a model or a dummy ball.
		foreach (Transform c in decorationRoot)
		{
			Destroy(c.gameObject);
		}
	}

	void onHandleShowResult(ShowResult result)
	{
		// Only a finished video pays; skipped or failed views still refresh the coin label.
		if (result == ShowResult.Finished)
		{
			MainData.earnCoin(adEarn);
		}
		
		coinText.text = MainData.coins.ToString();
	}

	public void onResultOkayTap()
	{
		resultPanel.SetActive(false);
	}
}
