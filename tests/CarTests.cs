/*
 * Drives the car flow's customisation, confirm and share scenes through Play, then checks which
 * scene loads, which car parts show, the texts, and the PlayerPrefs and store state left behind.
 * Each test calls Play.Start first and sets any prefs or store items before the Play.Scene call
 * that should read them. It then issues Play.Do steps such as "click Customization.Next" or "wait
 * 0.5". Values such as fbShare and colour pass from one scene to the next through PlayerPrefs, so
 * the order of steps within a test matters.
 */
using System;
using System.Linq;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarTests
{
	/// <summary>
	/// Returns the names of the active direct children of the first object named car, in child
	/// order. This is how the tests read which body, colour and light parts are on show. Inactive
	/// parts are left out, so an unchosen part never appears.
	/// </summary>
	static string[] Shown(string parent)
	{
		Transform car = Engine.All().First(go => go.name == "car").transform;
		return Enumerable.Range(0, car.childCount).Select(car.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}


	[Fact]
	public void CustomisePagesPartsAndPreview()
	{
		Play.Start();
		Play.Scene("Custom");
		Assert.Equal(new[] { "white" }, Shown("car"));
		Play.Do("click Customization.button_03");
		// Each pass moves one page on and presses button_05 there. After five passes the Wing page
		// is reached, where Next is hidden and the back button reads Back.
		for (int page = 1; page <= 5; page++) Play.Do("click Customization.Next", "click Customization.button_05");
		Assert.Equal("Wing", Play.Text("heading"));
		Assert.False(Play.Object("nextButton").activeSelf);
		Assert.Equal("Back", Play.Text("backText"));
		// Two Backs return two pages. Pressing button_06 there leaves the Flares heading.
		Play.Do("click Customization.Back", "click Customization.Back", "click Customization.button_06");
		Assert.Equal("Flares", Play.Text("heading"));
		Play.Do("click Customization.Back", "click Customization.button_01");
		// Choices made on later pages are kept when paging back, so the boot, bonnet and wing
		// parts still show beside the body.
		Assert.Equal(new[] { "blue", "bootSilver", "bonnetBlack", "wingBlack" }, Shown("car"));
		// On the first page the back label turns to Menu, and one more Back leaves for the front
		// end.
		Play.Do("click Customization.Back", "click Customization.Back");
		Assert.Equal("Menu", Play.Text("backText"));
		Play.Do("click Customization.Back");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("44410", 6, "ralph", "IPRA - Race Car\n\n#74")]
	[InlineData("22440", 8, "driftMonkey", "Team Driftmonkey\n\n")]
	[InlineData("22341", 5, "brown", "IMPORTED CAR\n\nREAR WHEEL DRIVE\n\nRARELY SEEN\nIN AUSTRALIA")]
	[InlineData("344441", 7, "ta22", "")]
	public void SecretColourCodesGiveTheLiveries(string presses, int color, string body, string text)
	{
		Play.Start();
		Play.Scene("Custom");
		Play.Do("click Customization.Next", "click Customization.button_00", "click Customization.Back");
		// Each character picks a button by its digit. For example "44410" presses button_04 three
		// times, then button_01 and button_00, which the first row expects to give colour 6, the
		// ralph body alone and the IPRA text.
		foreach (char press in presses) Play.Do("click Customization.button_0" + press);
		Customization customization = Play.Find<Customization>();
		Assert.Equal(color, customization.color);
		Assert.Equal(0, customization.lights);
		// Each secret livery leaves a single part on show. The fourth row expects an empty secret
		// text.
		Assert.Equal(new[] { body }, Shown("car"));
		Assert.Equal(text, Play.Text("secretText"));
	}

	[Fact]
	public void PlayGoesToTheGameWithTheDefaultUnlockedOrSharedCarElseToConfirm()
	{
		Play.Start();
		Play.Scene("Custom");
		// Straight after start the default car plays at once.
		Play.Do("click Customization.Play");
		Assert.Equal("Game", Application.loadedLevelName);

		Play.Scene("Custom");
		Play.Do("click Customization.button_02", "click Customization.Play");
		Assert.Equal("CustomConfirm", Application.loadedLevelName);

		// With colour 2 marked as shared, Play skips the confirm. The assertions below expect
		// today's day of the month in lastShared and changed set to 0.
		PlayerPrefs.SetInt("color", 2);
		PlayerPrefs.SetInt("shared", 1);
		Play.Scene("Custom");
		Play.Do("click Customization.Play");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("lastShared"));
		Assert.Equal(0, PlayerPrefs.GetInt("changed"));

		Play.Scene("Custom");
		Play.Do("click Customization.button_03", "click Customization.Play");
		Assert.Equal("CustomConfirm", Application.loadedLevelName);
		// Once the unlock item is in the store inventory, colour 3 plays, and the chosen colour is
		// saved.
		StoreInventory.GiveItem(InAppPurchaseAssets.GAME_UNLOCK_ITEM_ID, 1);
		Play.Scene("Custom");
		Play.Do("click Customization.button_03", "click Customization.Play");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(3, PlayerPrefs.GetInt("color"));

		Play.Scene("Custom");
		// Share from this scene writes fbShare 1. The confirm scene's Facebook share writes 2 in a
		// later test.
		Play.Do("click Customization.Share");
		Assert.Equal("Share", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("fbShare"));
	}

	[Fact]
	public void ConfirmSharesOnTwitterThenPlaysTheCarOncePerDay()
	{
		Play.Start();
		PlayerPrefs.SetInt("color", 2);
		PlayerPrefs.SetInt("lights", 3);
		Play.Scene("CustomConfirm");
		Assert.Equal(new[] { "red", "lightsRed" }, Shown("car"));
		Assert.Equal("Share\nand Play with mods", Play.Text("shareButtonText"));
		// Entering the confirm scene already writes colour 0 while the preview still shows the
		// chosen car. Only a share brings the choice back, as the (2, 3) check below shows.
		Assert.Equal(0, PlayerPrefs.GetInt("color"));
		Play.Do("click CustomShare.ShareAndPlay");
		Assert.True(Play.Object("shareMenu").activeSelf);
		Play.Do("click CustomShare.ShareTwitter");
		Assert.Contains("[profile] TWITTER story: Just built a new custom car in ", Play.Output.ToString());
		Assert.False(Play.Object("shareMenu").activeSelf);
		Assert.Equal("Play Game", Play.Text("shareButtonText"));
		Play.Do("click CustomShare.ShareAndPlay");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal((2, 3), (PlayerPrefs.GetInt("color"), PlayerPrefs.GetInt("lights")));

		// A second visit on the same day hides sharing, and RemoveAndPlay races with colour 0
		// instead.
		Play.Scene("CustomConfirm");
		Assert.False(Play.Object("shareButton").activeSelf);
		Assert.Equal("You can only share once per day", Play.Text("warningText"));
		Play.Do("click CustomShare.RemoveAndPlay");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("color"));
	}

	[Fact]
	public void ConfirmKeepsSecretCarsForTheUnlockAndUnlockAndPlayWaitsForThePurchase()
	{
		Play.Start();
		PlayerPrefs.SetInt("color", 7);
		Play.Scene("CustomConfirm");
		Assert.False(Play.Object("shareButton").activeSelf);
		Assert.Equal("Secret cars exclusive to unlocked game", Play.Text("warningText"));
		// The purchase is logged as unpaid and the scene stays. After the item is given, a 0.1
		// second wait alone moves on to the race with colour 7 kept.
		Play.Do("click CustomShare.UnlockAndPlay", "wait 1");
		Assert.Contains("[store] purchase of game_unlock not paid", Play.Output.ToString());
		Assert.Equal("CustomConfirm", Application.loadedLevelName);
		StoreInventory.GiveItem(InAppPurchaseAssets.GAME_UNLOCK_ITEM_ID, 1);
		Play.Do("wait 0.1");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(7, PlayerPrefs.GetInt("color"));

		Play.Scene("CustomConfirm");
		Play.Do("click CustomShare.ShareFacebook");
		Assert.Equal("Share", Application.loadedLevelName);
		Assert.Equal(2, PlayerPrefs.GetInt("fbShare"));
	}

	[Fact]
	public void ShareLogsInUploadsTheScreenshotAndShowsSuccess()
	{
		Play.Start();
		PlayerPrefs.SetInt("color", 3);
		PlayerPrefs.SetInt("fbShare", 1);
		Play.Scene("Share");
		Assert.Equal(new[] { "blue" }, Shown("car"));
		Assert.True(Play.Object("buttonFacebookLogin").activeSelf);
		Assert.False(Play.Object("buttonScreenshot").activeSelf);
		Play.Do("click Share.LoginToFacebook");
		Assert.True(Play.Object("buttonScreenshot").activeSelf);
		Play.Do("click Share.TriggerScreenshot");
		Assert.False(Play.Object("buttonBack").activeSelf);
		// Timing is checked in two steps. At 0.6 seconds after the screenshot the upload is
		// running, and by 1.1 seconds it has finished and set shared to 1.
		Play.Do("wait 0.6");
		Assert.True(Play.Object("textUploading").activeSelf);
		Assert.False(Play.Object("menuSuccess").activeSelf);
		Play.Do("wait 0.5");
		Assert.True(Play.Object("menuSuccess").activeSelf);
		Assert.False(Play.Object("textUploading").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("shared"));
		Play.Do("click Share.Ok", "click Share.GoBack");
		Assert.Equal("Custom", Application.loadedLevelName);
	}

	[Fact]
	public void AnUploadCutOffByLogoutShowsTheFailurePanel()
	{
		Play.Start();
		// fbShare picks where GoBack leads. With 1, as in the test above, it returns to Custom;
		// with 2 it returns to CustomConfirm.
		PlayerPrefs.SetInt("fbShare", 2);
		Play.Scene("Share");
		Play.Do("click Share.LoginToFacebook", "click Share.TriggerScreenshot", "wait 0.2");
		// Logging out 0.2 seconds into the upload makes it end on the failure panel with shared
		// left at 0.
		Play.Find<Social>().LogoutFromFacebook();
		Play.Do("wait 1.5");
		Assert.True(Play.Object("menuFail").activeSelf);
		Assert.False(Play.Object("menuSuccess").activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("shared"));
		Play.Do("click Share.GoBack");
		Assert.Equal("CustomConfirm", Application.loadedLevelName);
	}

	[Fact]
	public void TheUnlockIsReadByTheRaceCustomisingAndConfirm()
	{
		// Starts as Android with the unlock already in the store. The race then hides the ad
		// background, puts the hint at 285 and logs no banner, and UnlockAndPlay goes straight to
		// the race.
		Play.Start(RuntimePlatform.Android);
		StoreInventory.GiveItem(InAppPurchaseAssets.GAME_UNLOCK_ITEM_ID, 1);
		Play.Scene("Game");
		GameController controller = Play.Find<GameController>();
		Assert.True(controller.unlocked);
		Assert.False(controller.adBackground.activeSelf);
		Assert.Equal(285, controller.hintPosition);
		Assert.DoesNotContain("[ads] banner shown", Play.Output.ToString());
		Play.Scene("Custom");
		Assert.True(Play.Find<Customization>().unlocked);
		Play.Scene("CustomConfirm");
		Play.Do("click CustomShare.UnlockAndPlay");
		Assert.Equal("Game", Application.loadedLevelName);
	}
}
