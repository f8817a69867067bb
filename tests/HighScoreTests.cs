/*
 * Checks score submission, the retry of failed posts, and the high-score pages against a
 * ScoresServer on a free loopback port. Each test plants records on the server, calls Play.Start
 * and points Program.scoresUrl at the server, then races, crashes and submits, or opens
 * HighScoreMenu. It reads the results from the server's Scores list, from PlayerPrefs and from the
 * visible name rows.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HighScoreTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own server, which Dispose
	/// stops.
	/// </summary>
	readonly ScoresServer server = new ScoresServer(FreePort());

	public void Dispose() { server.Stop(); }

	/// <summary>
	/// Port 0 lets the OS pick an unused loopback port, which is read and then released. The retry
	/// test uses a second such port to get a URL that nothing listens on.
	/// </summary>
	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>
	/// Adds count identical records for game 173, level 1, dated daysAgo days before now in UTC.
	/// For example, Plant("Week", 4000, 3) falls inside the weekly page but not the daily one.
	/// </summary>
	void Plant(string name, int score, double daysAgo, int count = 1)
	{
		for (int i = 0; i < count; i++)
			server.Scores.Add(new ScoresServer.HighScore { GameId = 173, Level = 1, Name = name, ScoreInt = score, PublishDate = DateTime.UtcNow.AddDays(-daysAgo) });
	}

	static PlayerCar Race() { return Play.Race(); }

	static void Crash(PlayerCar car, int score)
	{
		car.score.score = score;
		Play.Crash(car);
	}

	/// <summary>
	/// Texts of the visible score rows in page order. activeInHierarchy leaves out rows under
	/// hidden parents.
	/// </summary>
	static string[] Rows()
	{
		return Engine.All().Where(go => go.name == "nameText" && go.activeInHierarchy).Select(go => go.GetComponent<Text>().text).ToArray();
	}

	[Fact]
	public void ASubmittedScoreShowsOnTheAllTimeWeeklyAndDailyPagesWhichWrapAround()
	{
		Play.Start();
		Program.scoresUrl = server.Url;
		Plant("Old", 5000, 10);
		Plant("Week", 4000, 3);
		PlayerCar car = Race();
		Crash(car, 300);
		Assert.True(car.highScorePanel.activeSelf);
		Play.Do("type playerNameInput Kim", "click PlayerCar.SubmitHighScore", "wait 0.1");
		Assert.Equal(car.score.score, server.Scores.Single(s => s.Name == "Kim").ScoreInt);

		Play.Scene("HighScoreMenu");
		Assert.False(Play.Object("textLoading").GetComponent<Text>().enabled);
		// All time lists all three scores, weekly drops the 10-day-old one, and daily keeps only
		// today's.
		Assert.Equal(new[] { "Old", "Week", "Kim" }, Rows());
		Play.Do("click HighScoreMenu.Next");
		Assert.Equal("Weekly", Play.Text("scoreBoardText"));
		Assert.Equal(new[] { "Week", "Kim" }, Rows());
		Play.Do("click HighScoreMenu.Next");
		Assert.Equal(new[] { "Kim" }, Rows());
		// From Daily, two Nexts land on All time, and Previous from there shows Friends, so the
		// four pages wrap both ways.
		Play.Do("click HighScoreMenu.Next", "click HighScoreMenu.Next");
		Assert.Equal("All time", Play.Text("scoreBoardText"));
		Play.Do("click HighScoreMenu.Previous");
		Assert.Equal("Friends", Play.Text("scoreBoardText"));
		Play.Do("click HighScoreMenu.MainMenu");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	[Fact]
	public void APostWithoutTheServerIsKeptAndSentAtTheNextStart()
	{
		Play.Start();
		Program.scoresUrl = "http://127.0.0.1:" + FreePort();
		PlayerCar car = Race();
		Crash(car, 300);
		Play.Do("type playerNameInput Kim", "click PlayerCar.SubmitHighScore", "wait 0.1");
		// With nothing listening, the score and name are kept in PlayerPrefs with the
		// UploadHighScore flag. A restart against the live server then sends them and clears the
		// flag.
		Assert.Equal(1, PlayerPrefs.GetInt("UploadHighScore"));
		Assert.Equal("Kim", PlayerPrefs.GetString("UploadHighScoreName"));

		Program.scoresUrl = server.Url;
		Play.Do("click GameController.GameOverRestart", "wait 0.1");
		Assert.Equal(PlayerPrefs.GetInt("UploadHighScoreScore"), server.Scores.Single(s => s.Name == "Kim").ScoreInt);
		Assert.Equal(0, PlayerPrefs.GetInt("UploadHighScore"));
	}

	[Fact]
	public void ANewLocalBestIsNamedButAFullBoardIsEnteredOnlyByAScoreThatBeatsOneOnIt()
	{
		// Fifty 1000-point scores fill the board. A 500 still becomes the local best with its name
		// but is not posted, while a 1500 brings the name panel back.
		Plant("Pro", 1000, 0, 50);
		Play.Start();
		Program.scoresUrl = server.Url;
		PlayerCar car = Race();
		Crash(car, 500);
		Assert.True(car.highScorePanel.activeSelf);
		Play.Do("type playerNameInput Kim", "click PlayerCar.SubmitHighScore", "wait 0.1");
		Assert.True(car.gameOver.activeSelf);
		Assert.Equal(car.score.score, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal("Kim", PlayerPrefs.GetString("HighScoreName"));
		Assert.DoesNotContain(server.Scores, s => s.Name == "Kim");

		Play.Do("click GameController.GameOverRestart");
		car = Race();
		Crash(car, 1500);
		Assert.True(car.highScorePanel.activeSelf);
	}

	[Fact]
	public void ThePageShowsAtMostFiftyRows()
	{
		Plant("Pro", 1000, 0, 60);
		Play.Start();
		Program.scoresUrl = server.Url;
		Play.Scene("HighScoreMenu");
		// Sixty planted scores give fifty rows.
		Assert.Equal(50, Rows().Length);
	}

	[Fact]
	public void TheFriendsPageOffersLoginThenShowsFriendsWithAvatars()
	{
		Play.Start();
		Program.scoresUrl = server.Url;
		Play.Scene("HighScoreMenu");
		Play.Do("click HighScoreMenu.Previous");
		Assert.True(Play.Object("buttonFacebookLogin").activeSelf);
		Assert.True(Play.Object("textFacebook").activeSelf);
		Play.Do("click HighScoreMenu.LoginToFacebook", "wait 0.1");
		Assert.Equal(new[] { "Jamie Lee", "Alex Kim", "Morgan Diaz" }, Rows());
		// ScoreLayoutFB(Clone) is the name Instantiate gives each copied friend row.
		Assert.All(Engine.All().Where(go => go.name == "ScoreLayoutFB(Clone)"), row => Assert.NotNull(row.GetComponent<ScoreLayoutFB>().avatarSprite.sprite));
		Assert.Equal(3, Engine.All().Count(go => go.name == "avatarSprite" && go.activeInHierarchy));
		Assert.False(Play.Object("buttonFacebookLogin").activeSelf);
	}
}
