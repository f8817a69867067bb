/*
 * Drives whole race and tutorial scenes through Play's helpers and checks what the player sees:
 * countdown and hint texts, drift and pass scoring, touch steering, the pause menu, crash panels,
 * ads, the rate prompt, the saved car and skid-mark pooling. Every test calls Play.Start first,
 * which resets the engine, store and profile state and captures console output in Play.Output.
 * Test parallelization is disabled for the assembly, so the tests run one at a time. Assertions
 * read UI text, GameObject active flags, component fields and that captured output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Resets with the given platform before Play.Race, because Play.Race picks its countdown skip
	/// from Application.platform: space on LinuxPlayer, a touch otherwise.
	/// </summary>
	static PlayerCar Race(string scene = "Game", RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Play.Start(platform);
		return Play.Race(scene);
	}


	/// <summary>Steers back and forth so the car stays between the walls.</summary>
	static void Weave(float seconds)
	{
		// The extra half second offsets the turns from whole seconds; the loop then presses once
		// per second, e.g. Weave(3) runs t = 0, 1, 2 for three presses and 3.5 s in all.
		Play.Do("wait 0.5");
		for (float t = 0; t < seconds; t += 1) Play.Do("key space", "wait 1");
	}

	[Fact]
	public void TutorialCountsDownCyclesHintsShowsTheWallHintAndQuitGoesToCustom()
	{
		Play.Start();
		Play.Scene("Tutorial");
		Play.Do("wait 0.5");
		Assert.Equal("3", Play.Text("countDown"));
		// The score stays hidden while the countdown runs.
		Assert.False(Play.Object("score").activeSelf);
		// Space skips the rest of the countdown straight to GO.
		Play.Do("key space", "wait 0.1");
		Assert.Equal("GO", Play.Text("countDown"));
		Weave(3);
		Assert.Equal("Tutorial level\n\nTap anywhere to change direction", Play.Text("tutorial"));
		Assert.True(Play.Object("score").activeSelf);
		Weave(6);
		Assert.Equal("Tutorial level\n\nDrifting increases your drift score", Play.Text("tutorial"));
		Weave(5);
		// The pause hint follows the drift hint, and the wall hint comes two seconds later.
		Assert.Equal("Pause to exit\ntutorial", Play.Text("pause"));
		Play.Do("wait 2");
		Assert.Equal("Tutorial level\n\nIf you hit the wall you lose your multiplier and reduce your score", Play.Text("tutorial"));

		Play.Do("key escape");
		Assert.True(Play.Object("pauseMenu").activeSelf);
		Play.Do("click GameController.QuitTutorial");
		// The default of 1 means a 0 here proves QuitTutorial wrote the key.
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));
		Assert.Equal("Custom", Application.loadedLevelName);
	}

	[Fact]
	public void RaceCountsDownWithATipThenScrollsTheRoadAndWavesTraffic()
	{
		Play.Start();
		Play.Scene("Game");
		GameController controller = Play.Find<GameController>();
		// The Game scene also shows a tip in the tutorial text during its countdown.
		Assert.NotEqual("", Play.Text("tutorial"));
		Play.Do("wait 0.5");
		Assert.Equal("3", Play.Text("countDown"));
		// With no key pressed the countdown runs out by itself in about three seconds.
		Play.Do("wait 3");
		Assert.Equal("GO", Play.Text("countDown"));
		Assert.False(controller.isGamePaused);
		float road = Play.Object("Road_00").transform.position.y;
		Play.Do("wait 0.2");
		// A falling y over 0.2 s shows the road scrolls downward.
		Assert.True(Play.Object("Road_00").transform.position.y < road);
		Assert.True(controller.roadSpeed > 620);
		Assert.InRange(controller.wave, 1, 2);
		Assert.Contains(new[] { controller.Enemy_00, controller.Enemy_01, controller.Enemy_02, controller.Enemy_03, controller.Enemy_04 }, e => e.active);
		Assert.Contains(Engine.All(), go => go.name.StartsWith("hint_") && go.activeSelf);
		Assert.DoesNotContain("[exception]", Play.Output.ToString());
	}

	[Fact]
	public void DriftingBanksScoreRaisesTheMultiplierAndLightsTheFlames()
	{
		// Scene("Tutorial") is used for the drift tests; one turn plus half a second is enough to
		// bank drift score.
		PlayerCar car = Race("Tutorial");
		Play.Do("key space", "wait 0.5");
		Assert.True(car.score.driftScore > 0);
		// Keeps turning every half second until the multiplier leaves 1, capped at 40 tries (20 s)
		// so the test fails instead of looping forever.
		for (int i = 0; i < 40 && car.multiplier == 1; i++) Play.Do("key space", "wait 0.5");
		Assert.Equal(2, car.multiplier);
		Assert.Equal(2, car.scoreMultiplier.multiplier);
		Assert.True(car.flame.activeSelf);
		Assert.True(car.score.score > 0);
	}

	[Fact]
	public void HittingTheGutterCostsAPointAFrameAndResetsTheMultiplier()
	{
		PlayerCar car = Race("Tutorial");
		Play.Do("wait 2");
		// Without steering the car comes to rest at x 160 within two seconds.
		Assert.Equal(160, car.transform.position.x);
		int score = car.score.score;
		Play.Do("wait 1");
		// A point a frame over one second allows 59 to 61, about sixty frames with one frame of
		// slack.
		Assert.InRange(car.score.score, score - 61, score - 59);
		Assert.Equal(1, car.multiplier);
	}

	[Fact]
	public void PassingTrafficScoresTwentyCloseAndTenFar()
	{
		PlayerCar car = Race();
		GameController controller = Play.Find<GameController>();
		Vector3 p = car.transform.position;
		// Enemy_00 goes 50 units beside the car and Enemy_04 130 units away, both at y -99, so
		// within 0.05 s they pass the car, one close and one far.
		controller.Enemy_00.transform.position = controller.Enemy_00.newPosition = new Vector3(p.x + 50, -99, 0);
		controller.Enemy_00.active = true;
		controller.Enemy_04.transform.position = controller.Enemy_04.newPosition = new Vector3(p.x - 130, -99, 0);
		controller.Enemy_04.active = true;
		Play.Do("wait 0.05");
		Assert.Equal("20", controller.Enemy_00.passScore.text);
		Assert.Equal("10", controller.Enemy_04.passScore.text);
		Assert.True(controller.Enemy_00.pass.activeSelf);
		Assert.False(car.crashed);
	}

	[Fact]
	public void TouchSteersOnAndroidExceptInTheDeadSpot()
	{
		PlayerCar car = Race("Tutorial", RuntimePlatform.Android);
		Assert.Equal(1, car.dir.x);
		// A touch at (280, 450) lies in the dead spot and leaves the direction unchanged; the
		// touch at (160, 100) that skipped the countdown did not turn the car either.
		Play.Do("touch 280 450");
		Assert.Equal(1, car.dir.x);
		Play.Do("touch 160 100");
		Assert.Equal(-1, car.dir.x);
	}

	[Fact]
	public void PauseResumeRestartAndQuit()
	{
		PlayerCar car = Race();
		GameController controller = Play.Find<GameController>();
		Play.Do("key escape");
		Assert.True(controller.isGamePaused);
		Assert.True(controller.pauseMenu.activeSelf);
		Play.Do("click GameController.ResumeGame");
		Assert.False(controller.isGamePaused);
		// The pause command opens the same menu as the escape key.
		Play.Do("pause");
		Assert.True(controller.pauseMenu.activeSelf);
		Play.Do("click GameController.Restart");
		Assert.Equal("Game", Application.loadedLevelName);
		// Restart reloads the scene, so a new GameController replaces the old one.
		Assert.NotSame(controller, Play.Find<GameController>());
		Play.Do("click GameController.QuitGame");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	[Fact]
	public void CrashBelowTheLocalBestShowsGameOverAndSharesTheScoreAfterLogin()
	{
		PlayerCar car = Race();
		// A local best of 100000 keeps the crash score below it, so the game over panel shows
		// instead of the high score panel.
		PlayerPrefs.SetInt("HighScore", 100000);
		Play.Crash(car);
		Assert.True(car.crashed);
		// A crash clears Enemy_02's pass score text, so the hit is not also scored as a pass.
		Assert.Equal("", Play.Find<GameController>().Enemy_02.passScore.text);
		Assert.True(car.gameOver.activeSelf);
		Assert.False(car.highScorePanel.activeSelf);
		Play.Do("click GameController.ShareFacebook", "click GameController.ShareTwitter");
		Assert.Contains("[profile] FACEBOOK story: Just got a new score of", Play.Output.ToString());
		Assert.Contains("[profile] TWITTER story: Just got a new score of", Play.Output.ToString());
		Assert.False(Play.Find<GameController>().twitterMenuItem.activeSelf);
	}

	[Fact]
	public void CrashWithANewLocalBestAsksTheNameAndSavesIt()
	{
		PlayerCar car = Race();
		// 500 is meant to beat the stored best, so the name panel opens.
		car.score.score = 500;
		Play.Crash(car);
		Assert.True(car.highScorePanel.activeSelf);
		Assert.False(car.gameOver.activeSelf);
		Play.Do("type playerNameInput Kim", "click PlayerCar.SubmitHighScore");
		// The score is read after submitting, because that is the value that must have been saved.
		int best = car.score.score;
		Assert.Equal(best, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal("Kim", PlayerPrefs.GetString("HighScoreName"));
		Assert.True(car.gameOver.activeSelf);

		Play.Do("click GameController.GameOverRestart", "key space", "wait 0.1");
		// The restart destroyed the old car, so it is looked up again.
		car = Play.Find<PlayerCar>();
		Assert.Equal("High Score: " + best, car.score.highScore.text);
		Assert.Equal("Kim", car.playerNameInput.text);
		// 300 is below the saved best, so this crash goes straight to game over.
		car.score.score = 300;
		Play.Crash(car);
		Assert.True(car.gameOver.activeSelf);
	}

	[Fact]
	public void RestartsCountAcrossScenesAndDriveTheAdsAndTheRatePrompt()
	{
		Race("Game", RuntimePlatform.Android);
		Assert.Contains("[ads] banner shown", Play.Output.ToString());
		GameData data = Play.Find<GameData>();
		// GameData's restartCount rises by one on each restart across scene loads.
		for (int i = 1; i <= 5; i++)
		{
			Play.Do("click GameController.GameOverRestart");
			Assert.Equal(i, data.restartCount);
		}
		Assert.Contains("Created fullscreen ad", Play.Output.ToString());
		// The sixth restart shows the full-screen ad created after five and sets the count back to
		// 0.
		Play.Do("click GameController.GameOverRestart");
		Assert.Contains("[ads] full-screen ad shown", Play.Output.ToString());
		Assert.Equal(0, data.restartCount);
		Assert.True(Play.Find<GameController>().gameOverMenu.activeSelf);

		// A rateCount of 22 makes the next restart open the rate prompt; once Rate has stored 1,
		// the same count no longer opens it.
		data.rateCount = 22;
		Play.Do("click GameController.GameOverRestart");
		Assert.True(Play.Find<GameController>().rateMenu.activeSelf);
		Play.Do("click GameController.Rate");
		Assert.Equal(1, PlayerPrefs.GetInt("Rate"));
		data.rateCount = 22;
		Play.Do("click GameController.GameOverRestart");
		Assert.False(Play.Find<GameController>().rateMenu.activeSelf);

		Play.Do("click GameController.QuitGame");
		// Carriage returns are stripped so the check also holds with Windows line endings.
		Assert.EndsWith("[ads] banner hidden\nscene FrontEnd\n", Play.Output.ToString().Replace("\r", ""));
	}

	[Fact]
	public void TheRaceObeysTheMusicOptionAndBuildsTheSavedCar()
	{
		Play.Start();
		// These prefs are set before the scene loads, because the car and music are set up as the
		// scene starts.
		PlayerPrefs.SetInt("Music", 0);
		PlayerPrefs.SetInt("color", 8);
		PlayerPrefs.SetInt("flares", 2);
		Play.Scene("Game");
		Assert.False(Play.Find<AudioSource>().isPlaying);
		PlayerCar car = Play.Find<PlayerCar>();
		// Color 8 and flares 2 give these cloned children after the flame.
		Assert.Equal(new[] { "flame", "driftMonkey(Clone)", "flaresSilver(Clone)" }, Enumerable.Range(0, car.transform.childCount).Select(i => car.transform.GetChild(i).name));
		Assert.Equal(-64, car.flame.transform.localPosition.y);

		PlayerPrefs.SetInt("Music", 1);
		Play.Scene("Game");
		Assert.True(Play.Find<AudioSource>().isPlaying);
	}

	[Fact]
	public void SkidMarksTravelWithTheRoadAndAreReusedFromThePool()
	{
		PlayerCar car = Race("Tutorial");
		Weave(3);
		int marks = Engine.All().Count(go => go.name == "SkidMarks(Clone)");
		Assert.True(marks > 0);
		Assert.NotEmpty(car.smokePool);
		Weave(6);
		// After six more seconds the count stays within half to one and a half times the first
		// count, because marks come back from a pool.
		Assert.InRange(Engine.All().Count(go => go.name == "SkidMarks(Clone)"), marks / 2, marks * 3 / 2);
		// Active marks stay at y -300 or above as they move with the road.
		Assert.All(Engine.All().Where(go => go.name == "SkidMarks(Clone)" && go.activeSelf), go => Assert.True(go.transform.position.y >= -300));
	}
}
