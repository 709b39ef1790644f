/*
 * Drives the shop in the menu scene through its tap handlers and checks coins, unlocked lists and
 * saved prefs after each tap. openShop loads the menu, opens the shop and keeps both controllers
 * in fields that every test reads. Purchases are made by reflection: pay reads Purchaser's private
 * static store controller, fills get-only properties of a product and of PurchaseEventArgs through
 * their backing fields, and passes the event to ProcessPurchase. The one test that pays puts the
 * static controller back to null in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J14-J19 the shop: draws with coins, ads for coins, purchases and restore.
public class ShopTests : GameTest
{
	MainMenuController hub;
	MenuShopController shop;

	void openShop()
	{
		init();
		SceneManager.LoadScene("menu");
		// Two frames after each step let the scene load and the shop panel come up before hub and
		// shop are read.
		frames(2);
		hub = find<MainMenuController>();
		hub.onShopTap();
		frames(2);
		shop = hub.shop;
	}

	/// <summary>
	/// GetValue(null) and SetValue(null, ...) work on this field because it is static.
	/// </summary>
	static FieldInfo store => typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static);

	/// <summary>
	/// Writes a get-only auto-property through its backing field, named
	/// "&lt;Name&gt;k__BackingField"; for example, set(args, "purchasedProduct", p) fills
	/// args.purchasedProduct.
	/// </summary>
	static void set(object target, string property, object value) =>
		target.GetType().GetField("<" + property + ">k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

	// Test-only payment: the stand-in's product gets a receipt and the store hands the purchase to Purchaser.
	void pay(string id)
	{
		// Needs the store controller already held by Purchaser, so it only works once the shop has
		// set one up.
		var product = ((IStoreController)store.GetValue(null)).products.WithID(id);
		set(product, "hasReceipt", true);
		var args = new PurchaseEventArgs();
		set(args, "purchasedProduct", product);
		shop.purchaser.ProcessPurchase(args);
	}

	[Fact]
	public void countryDrawCostsHundredAndUnlocksACountryUntilNoneIsLeft()
	{
		openShop();
		shop.onCountryTap();
		// The draw appends to the unlocked list, so before the tap poland is its only entry.
		var drawn = MainData.countryUnlockedList.Last();
		Assert.Equal(new[] { "poland", drawn.name }, MainData.countryUnlockedList.Select(c => c.name));
		// The opening 300 coins less the draw's 100 leave 200.
		Assert.Equal("200", shop.coinText.text);
		seconds(2);
		var shown = UnityEngine.Object.FindObjectsOfType<CountryBallBackground>().Single(b => b.getCountry() == drawn);
		Assert.DoesNotContain(shop.GetComponents<AudioSource>(), a => a.clip == shop.drawSound && a.isPlaying);
		seconds(4.5f);
		Assert.True(shop.resultPanel.activeSelf);
		// The drawn ball has been destroyed by the time the result panel shows.
		Assert.False(shown);
		Assert.Equal(drawn.getTitle(), shop.resultCountryText.text);
		// init reloads from saved data, so the unlocked country and the coins are checked as
		// stored, not just in memory.
		init();
		Assert.Contains(drawn, MainData.countryUnlockedList);
		Assert.Equal(200, (int)MainData.coins);

		// 200 - 150 = 50, which is below the 100 a draw costs, so the tap is refused and the 50
		// stays.
		MainData.earnCoin(-150);
		shop.onCountryTap();
		Assert.Equal("Not enough money", shop.alertText.text);
		Assert.Equal(2, MainData.countryUnlockedList.Count);
		Assert.Equal(50, ObscuredPrefs.GetInt("coins"));
		seconds(4.5f);
		Assert.False(shop.alertPanel.gameObject.activeSelf);

		// 50 + 100 = 150. With every country unlocked, the draw is refused and charges nothing.
		MainData.earnCoin(100);
		MainData.unlockAllCountrys();
		shop.onCountryTap();
		Assert.Equal("You already collected all countrys", shop.alertText.text);
		Assert.Equal(150, (int)MainData.coins);
	}

	[Fact]
	public void hatDrawTakesOnlyHatsWithAnIcon()
	{
		openShop();
		var locked = MainData.decorationAllList.Take(2).ToArray();
		foreach (var hat in MainData.decorationAllList.Skip(2)) MainData.unlockDecoration(hat);
		// Without an icon the first hat cannot be drawn, so the draw has to pick locked[1].
		locked[0].icon = null;
		shop.onHatTap();
		Assert.Contains(locked[1], MainData.decorationUnlockedList);
		Assert.Equal(200, (int)MainData.coins);
		seconds(1.6f);
		Assert.Single(shop.decorationRoot.GetComponentsInChildren<Transform>(), t => t.name == "model(Clone)");
		seconds(4);
		Assert.Equal(locked[1].getTitle(), shop.resultCountryText.text);
		init();
		// Unlocked hats are saved as one comma-separated string of names.
		Assert.Contains(locked[1].name, ObscuredPrefs.GetString("unlocked_decorations").Split(','));

		shop.onHatTap();
		// locked[0] is still locked, but a hat with no icon does not count toward the draw.
		Assert.Equal("You already collected all decorations", shop.alertText.text);
		MainData.earnCoin(-150);
		shop.onHatTap();
		Assert.Equal("Not enough money", shop.alertText.text);
		Assert.Equal(50, (int)MainData.coins);
	}

	[Fact]
	public void adsPaySixtyThreeTimesADay()
	{
		openShop();
		// 300 + 3 × 60 = 480 after the three paid ads, and the fourth tap shows the wait message
		// instead of paying.
		for (int i = 0; i < 4; i++) shop.onAdTap();
		Assert.Equal("Please wait for tomorrow", shop.alertText.text);
		Assert.Equal("480", shop.coinText.text);
		// After a reload the daily count still holds, so a fifth tap pays nothing.
		init();
		shop.onAdTap();
		Assert.Equal(480, ObscuredPrefs.GetInt("coins"));
	}

	[Fact]
	public void purchaseTapsAndRestoreLeaveEverythingUnpaid()
	{
		openShop();
		shop.onTapIn();
		Assert.Equal("$0.99", shop.realMoneyLibrary.unlockText.text);
		var log = new StringWriter();
		var console = Console.Out;
		// The failure messages are read from the console, which is put back in finally even if a
		// tap throws.
		Console.SetOut(log);
		try
		{
			shop.onUnlockTap();
			shop.onBeerTap();
			shop.onRefreshTap();
		}
		finally { Console.SetOut(console); }
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'beer'", log.ToString());
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log.ToString());
		Assert.False(Purchaser.checkIfPurchased(Purchaser.ProductUnlockBasic));
		Assert.False(Purchaser.checkIfPurchased(Purchaser.ProductBeer));
		Assert.Equal(Color.white, shop.realMoneyLibrary.unlockButton.GetComponent<Graphic>().color);
	}

	[Fact]
	public void paidUnlockGreysItsButtonAndLeavesExistingCountriesOutOfTheDraw()
	{
		openShop();
		// Only the existing countries stay locked, and the paid basic unlock is expected to cover
		// them.
		foreach (var country in MainData.countryList.Concat(MainData.countryExtraList).Where(c => !c.existing)) MainData.unlockCountry(country);
		try
		{
			pay(Purchaser.ProductUnlockBasic);
			Assert.Equal(Color.gray, shop.realMoneyLibrary.unlockButton.GetComponent<Graphic>().color);
			Assert.Equal(Color.white, shop.realMoneyLibrary.beerButton.GetComponent<Graphic>().color);
			shop.onCountryTap();
			Assert.Equal("You already collected all countrys", shop.alertText.text);
			// The refused draw leaves the opening 300 coins untouched.
			Assert.Equal(300, (int)MainData.coins);
			hub.onAvatarTap();
			hub.avatar.onSearchChange("japan");
			Assert.False(hub.avatar.buttons[0].lockIcon.activeSelf);
		}
		finally { store.SetValue(null, null); }
	}
}
