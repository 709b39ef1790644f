/*
 * Drives the avatar page of the menu scene: openPage loads the scene, lets two frames pass, asks
 * the main menu to show the page and keeps both controllers. Input is simulated by calling the
 * page's handlers and the cells' onClick events directly, so a test sets a field's value and then
 * calls the matching handler itself. cells lists only the active buttons, so a search or page with
 * fewer entries yields fewer cells.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J13 the avatar page: pick a country and a hat, saved on leaving.
public class AvatarTests : GameTest
{
	MainMenuController hub;
	MenuAvatarController page;

	void openPage()
	{
		init();
		SceneManager.LoadScene("menu");
		frames(2);
		hub = find<MainMenuController>();
		hub.onAvatarTap();
		frames(2);
		page = hub.avatar;
	}

	MenuAvatarControllerProfile[] cells => page.buttons.Where(b => b.gameObject.activeSelf).ToArray();

	void search(string text)
	{
		page.searchField.text = text;
		page.onSearchChange(text);
	}

	[Fact]
	public void pickedCountryAndHatAreShownAndSavedOnLeaving()
	{
		var halo = Resources.Load<ObjectData>("decoration_out/halo");
		// The halo gets one model on the Top joint before the page opens; the check further down
		// looks for its instance, which Instantiate names with the "(Clone)" suffix.
		halo.additions = new[] { new ObjectData.Addition { joint = CountryBallBase.Joint.Top, model = new GameObject("halo model") } };
		openPage();
		var germany = MainData.countrySearchList["germany"];
		MainData.unlockCountry(germany);
		MainData.unlockDecoration(halo);
		search("GERM");
		cells[0].GetComponent<Button>().onClick.Invoke();
		seconds(1.5f);
		Assert.Equal(germany, page.avatar.getCountry());
		Assert.Equal("Germany", page.countrLabel.text);

		page.onModeTap();
		search("Halo");
		Assert.Equal(2, cells.Length);
		cells[1].GetComponent<Button>().onClick.Invoke();
		hub.onBackTap();
		var ball = hub.avatars[0];
		Assert.Equal(germany, ball.getCountry());
		Assert.Equal(germany.getTexture(), ball.getFlagMaterial().mainTexture);
		Assert.Single(ball.getJoint(CountryBallBase.Joint.Top).Cast<Transform>(), t => t.name == "halo model(Clone)");

		// After a second init() the country and hat that were picked are still the ones held.
		init();
		Assert.Equal(germany, MainData.avatarCountry);
		Assert.Equal(halo, MainData.avatarDecoration);
	}

	[Fact]
	public void searchMatchesTitlesAndLockedCellsHaveNoClick()
	{
		openPage();
		search("hong KONG");
		Assert.Single(cells);
		Assert.True(cells[0].lockIcon.activeSelf);
		cells[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal("poland", MainData.avatarCountry.name);

		page.lockToggle.isOn = true;
		page.onLockToggleChange(true);
		Assert.Empty(cells);
	}

	[Fact]
	public void pagingStopsAtBothEnds()
	{
		openPage();
		page.onLeftTap();
		Assert.Equal(MainData.countryList[0].getTexture(), cells[0].flag.texture);
		for (int i = 0; i < 6; i++) page.onRightTap();
		Assert.Equal(3, cells.Length);
		Assert.Equal(MainData.countryExtraList.Last().getTexture(), cells[2].flag.texture);
	}
}
