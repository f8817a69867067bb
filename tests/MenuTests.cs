/*
 * Walks the splash, main menu, disclaimer, shop, options and credits scenes with Play. It checks
 * the scene each action loads, the PlayerPrefs it writes and the store and profile lines in
 * Play.Output. Each test calls Play.Start and then Play.Scene before clicking, except the last,
 * which calls the static WindowsGateway methods and delegates directly.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SplashFadesThenLoadsFrontEnd()
	{
		Play.Start();
		// The title shows after 5 seconds, the front end after 2 more, and a Social component
		// exists by then.
		Play.Do("wait 5");
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(Play.Object("background").activeSelf);
		Play.Do("wait 2");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.NotNull(Play.Find<Social>());
	}

	[Fact]
	public void MainMenuFadesAndStartGoesToDisclaimerUntilTheTutorialWasQuit()
	{
		Play.Start();
		Play.Scene("FrontEnd");
		Play.Do("wait 1");
		Assert.False(Play.Object("fadeLayer").activeSelf);
		Play.Do("click MainMenu.StartGame");
		Assert.Equal("Disclaimer", Application.loadedLevelName);

		// With Tutorial at 0, Start goes straight to Custom; before that it goes to the
		// disclaimer.
		PlayerPrefs.SetInt("Tutorial", 0);
		Play.Scene("FrontEnd");
		Play.Do("click MainMenu.StartGame");
		Assert.Equal("Custom", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenuButtonsAndEscape()
	{
		Play.Start();
		foreach (string button in new[] { "HighScoreMenu", "ShopMenu", "OptionsMenu" })
		{
			Play.Scene("FrontEnd");
			Play.Do("click MainMenu." + button);
			Assert.Equal(button, Application.loadedLevelName);
		}
		Play.Scene("FrontEnd");
		Play.Do("key escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void DisclaimerOkGoesToTutorial()
	{
		Play.Start();
		Play.Scene("Disclaimer");
		Play.Do("click Disclaimer.ok");
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}

	[Fact]
	public void ShopPurchaseIsNeverPaidAndABoughtUnlockShowsBought()
	{
		Play.Start();
		Play.Scene("ShopMenu");
		// The purchase is logged as unpaid, so nothing is bought. Restore hides its own button
		// while the purchase button stays, and the price reads 1.99.
		Play.Do("click ShopMenu.PurchaseRemoveAds", "click ShopMenu.RestoreTransactions");
		Assert.Contains("[store] purchase of game_unlock not paid", Play.Output.ToString());
		Assert.False(Play.Find<InAppPurchase>().HasPurchasedGameUnlock());
		Assert.True(Play.Object("purchaseButton").activeSelf);
		Assert.False(Play.Object("restoreButton").activeSelf);
		Assert.Equal(1.99, Play.Find<InAppPurchase>().GetGameUnlockPrice());

		// After the item is given, reloading the shop swaps the purchase button for the bought
		// text.
		StoreInventory.GiveItem(InAppPurchaseAssets.GAME_UNLOCK_ITEM_ID, 1);
		Play.Scene("ShopMenu");
		Assert.False(Play.Object("purchaseButton").activeSelf);
		Assert.True(Play.Object("purchaseText").activeSelf);
	}

	[Fact]
	public void OptionsMusicIsKeptAndButtonsLoadTheirScenes()
	{
		Play.Start();
		Play.Scene("OptionsMenu");
		Assert.Equal("On", Play.Text("musicButtonText"));
		Play.Do("click OptionsMenu.MusicButtonPressed");
		// The default of 1 means a missing key would fail, so this proves the toggle wrote 0.
		// Reloading the scene then shows Off.
		Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
		Play.Scene("OptionsMenu");
		Assert.Equal("Off", Play.Text("musicButtonText"));

		Play.Do("click OptionsMenu.Rate");
		Assert.Equal(1, PlayerPrefs.GetInt("Rate"));
		Assert.Contains("[profile] app rating page opened", Play.Output.ToString());
		// Each pair is the button pressed and the scene it should load; MainMenu leads to
		// FrontEnd.
		foreach (var (button, scene) in new[] { ("Disclaimer", "Disclaimer"), ("Tutorial", "Tutorial"), ("Credits", "Credits"), ("MainMenu", "FrontEnd") })
		{
			Play.Scene("OptionsMenu");
			Play.Do("click OptionsMenu." + button);
			Assert.Equal(scene, Application.loadedLevelName);
		}
	}

	[Fact]
	public void CreditsCardsScrollAndCycleOverTheRoad()
	{
		Play.Start();
		Play.Scene("Credits");
		Text credits = Play.Object("credits").GetComponent<Text>();
		Assert.Equal("Producer\n\nSam Carter", credits.text);
		// The second card shows 6 seconds in. By 51 seconds all 8 cards have run, the scroll speed
		// is 0 and the text sits at y 0, while the road stays between -250 and 568.
		Play.Do("wait 6");
		Assert.Equal("Design\n\nSam Carter", credits.text);
		Play.Do("wait 45");
		Credits cards = Play.Find<Credits>();
		Assert.Equal((8, 0f, 0f), (cards.count, cards.speed, credits.transform.position.y));
		float y = Play.Object("road").transform.position.y;
		Assert.InRange(y, -250, 568);
		Play.Do("click Credits.options");
		Assert.Equal("OptionsMenu", Application.loadedLevelName);
	}

	[Fact]
	public void WindowsGatewayCallsTheHostAndTheGame()
	{
		// UnlockGame calls OnActionUnlockGame once. GameUnlocked calls UnityOnActionGameUnlocked
		// only when passed true. HasPurchasedUnlock is false until a handler returning true is
		// added to hasPurchasedGameUnlock.
		int unlockAsked = 0, unlocked = 0;
		WindowsGateway.OnActionUnlockGame = () => unlockAsked++;
		WindowsGateway.UnityOnActionGameUnlocked = () => unlocked++;
		Assert.False(WindowsGateway.HasPurchasedUnlock());
		WindowsGateway.UnlockGame();
		WindowsGateway.GameUnlocked(false);
		Assert.Equal((1, 0), (unlockAsked, unlocked));
		WindowsGateway.GameUnlocked(true);
		Assert.Equal(1, unlocked);
		WindowsGateway.hasPurchasedGameUnlock += () => true;
		Assert.True(WindowsGateway.HasPurchasedUnlock());
	}
}
