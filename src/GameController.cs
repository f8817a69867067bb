/*
 * Runs one play session of a lane-based driving game. Start applies the unlock purchase, adverts,
 * music and social state, and Update spawns enemy waves across five lanes and moves one warning
 * hint per lane. Each wave marks lanes with 1 in the traffic array, then turns on the matching
 * Enemy_0n and hint_0n. A hint waits at hintPosition until its car comes near, follows the car
 * down, and is reset once below -300. The menu handlers pause, restart, rate, share and leave the
 * scene, and GameData counters decide when the rate prompt or a full-screen advert comes before a
 * reload.
 */
using UnityEngine;
using UnityEngine.UI;

using JsonFx.Json;
using System;
using System.Security.Cryptography;

public class GameController : MonoBehaviour {

	public GameObject pauseMenu;
	public GameObject rateMenu;
	public GameObject gameOverMenu;

	public GameObject twitterMenuItem;

	/// <summary>
	/// Read from the "Rate" PlayerPrefs key in Start; once true, GameOverRestart never shows the
	/// rating prompt.
	/// </summary>
	public bool rated;
	public bool unlocked;

	public GameObject adBackground;

	public bool isGameOver;
	public bool isHighScore;
	/// <summary>
	/// In Update only the roadSpeed growth checks this flag directly; other objects read it through
	/// IsGamePaused.
	/// </summary>
	public bool isGamePaused = true;

	/// <summary>
	/// Grows by 0.5 per second of unpaused play in Update and stops growing once it reaches 5000.
	/// </summary>
	public float roadSpeed = 620;

	private Vector3 newPosition;
	/// <summary>
	/// Screen y where lane hints wait: 285 when unlocked, 220 otherwise, set in Start.
	/// </summary>
	public float hintPosition;

	/// <summary>
	/// One slot per lane, where 1 means that lane gets a car in the current wave; indexes 0 to 4
	/// match Enemy_00 to Enemy_04 and hint_00 to hint_04.
	/// </summary>
	public int[] traffic;
	public bool nextWave;
	/// <summary>
	/// Update starts a new wave whenever count reaches difficulty and sets count back to 0; nothing
	/// in this class increases it.
	/// </summary>
	public int count;
	public int difficulty;
	public int wave;

	public int total;
	public int randomNumber;

	public AudioSource music;
	/// <summary>
	/// Sample position of the music, recorded when Escape pauses the game.
	/// </summary>
	public double musicTime;

	public EnemyCar Enemy_00;
	public EnemyCar Enemy_01;
	public EnemyCar Enemy_02;
	public EnemyCar Enemy_03;
	public EnemyCar Enemy_04;

	public GameObject hint_00;
	public GameObject hint_01;
	public GameObject hint_02;
	public GameObject hint_03;
	public GameObject hint_04;

	public GameObject score;
	public GameObject multiplier;
	public GameObject pause;

	public GameObject buttonFacebookShare;

	// Use this for initialization
	void Start () {
		rated = PlayerPrefs.GetInt("Rate", 0) == 1 ? true : false;

		InAppPurchase inAppPurchase = (InAppPurchase)FindObjectOfType(typeof(InAppPurchase));
		if (inAppPurchase != null) {
			if (inAppPurchase.HasPurchasedGameUnlock()) {
				unlocked = true;
			}
		}

		// Unlocked play hides the advert background, raises score, multiplier and pause by 65
		// units, and puts the hints higher.
		if (unlocked) {
			hintPosition = 285;
			
			adBackground.SetActive(false);
			
			score.transform.position = new Vector3(score.transform.position.x, score.transform.position.y+65, score.transform.position.z);
			multiplier.transform.position = new Vector3(multiplier.transform.position.x, multiplier.transform.position.y+65, multiplier.transform.position.z);
			pause.transform.position = new Vector3(pause.transform.position.x, pause.transform.position.y+65, pause.transform.position.z);	
		}
		else {
			hintPosition = 220;

			adBackground.SetActive(true);

			Advertising advertising = (Advertising)FindObjectOfType(typeof(Advertising));
			if (advertising != null) {
				advertising.ShowAdvert();
				GameData gameData = (GameData)FindObjectOfType(typeof(GameData));
				if (gameData != null) {
					// On the third restart the full-screen advert is loaded, before
					// GameOverRestart shows one at six or more restarts.
					if (gameData.restartCount == 3) {
						advertising.LoadFullScreenAdvert();
					}
				}
			}
		}

		traffic = new int[5];
		for (int lane=0; lane < traffic.Length; lane++) {
			traffic[lane] = 0;
		}

		isGamePaused = true;
		isHighScore = false;
		isGameOver = false;

		// Uses the first AudioSource found in the scene as the music player; "Music" defaults to
		// 1, so music plays unless it was turned off.
		music = (AudioSource)FindObjectOfType(typeof(AudioSource));
		if (music != null) {
			bool musicOn = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;
			if (musicOn) {
				music.Play();
			}
			else {
				music.Stop();
			}
		}

		Social social = (Social)FindObjectOfType(typeof(Social));
		if (social != null) {
			social.GetFacebookScore();
		}

		if (twitterMenuItem != null) {
			twitterMenuItem.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Escape pauses during play; when already paused, it leaves to the front end only if
		// isHighScore is set.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!isGamePaused) {
				pauseMenu.SetActive(true);
				isGamePaused = true;
				musicTime = music.timeSamples;
			}
			else {
				if (isHighScore) {
					QuitGame();
				}
			}
		}

		if (!isGamePaused) {
			if (roadSpeed < 5000) {
				roadSpeed = roadSpeed + (Time.deltaTime * 0.5f);
			}
		}

		// Wave spawning and hint tracking run only when Enemy_00 is assigned.
		if (Enemy_00 != null) {
			// If count and difficulty are both still 0, the first frame starts a wave.
			if (count >= difficulty) {
				// Below difficulty 4 a wave puts difficulty cars in distinct lanes; at 4 it fills
				// every lane but one.
				if (difficulty < 4) {
					count = 0;
					total = 0;
					
					for (int lane=0; lane < traffic.Length; lane++) {
						traffic[lane] = 0;
					}
					
					// Difficulty comes from the number of waves already started: 0 to 3 give 2
					// cars, 4 to 6 give 3, and from 7 on it becomes 4, after which this method
					// takes the else branch, since it never lowers difficulty.
					if (wave > 6) {
						difficulty = 4;
					}
					else if (wave > 3) {
						difficulty = 3;
					}
					else {
						difficulty = 2;
					}
					
					// Draws lanes until difficulty distinct lanes are set; a repeated draw sets a
					// slot that is already 1, so total grows only on new lanes. Example:
					// difficulty 3 with draws 2, 2, 4, 0 ends after four tries with lanes 0, 2 and
					// 4.
					while (total < difficulty) {
						total = 0;
						
						// Random.value lies in [0,1], so scaling by 4.9 and truncating gives an
						// index from 0 to 4.
						randomNumber = (int)(UnityEngine.Random.value * 4.9f);
						traffic[randomNumber] = 1;
						
						for (int lane=0; lane < traffic.Length; lane++) {
							total = total + traffic[lane];
						}
					}
				}
				else {
					count = 0;
					
					for (int lane=0; lane < traffic.Length; lane++) {
						traffic[lane] = 1;
					}
					
					// Leaves exactly one random lane empty; for example, randomNumber 2 gives
					// 1,1,0,1,1.
					randomNumber = (int)(UnityEngine.Random.value * 4.9f);
					traffic[randomNumber] = 0;
				}
				
				// A lane with a car activates its enemy and shows its hint at hintPosition; an
				// empty lane hides its hint. The enemy flag is only set here, never cleared.
				if (traffic[0] == 1) {
					Enemy_00.active = true;
					hint_00.SetActive(true);
					hint_00.transform.position = new Vector2(hint_00.transform.position.x, hintPosition);
				}
				else {
					hint_00.SetActive(false);
				}
				
				if (traffic[1] == 1) {
					Enemy_01.active = true;
					hint_01.SetActive(true);
					hint_01.transform.position = new Vector2(hint_01.transform.position.x, hintPosition);
				}
				else {
					hint_01.SetActive(false);
				}
				
				if (traffic[2] == 1) {
					Enemy_02.active = true;
					hint_02.SetActive(true);
					hint_02.transform.position = new Vector2(hint_02.transform.position.x, hintPosition);
				}
				else {
					hint_02.SetActive(false);
				}
				
				if (traffic[3] == 1) {
					Enemy_03.active = true;
					hint_03.SetActive(true);
					hint_03.transform.position = new Vector2(hint_03.transform.position.x, hintPosition);
				}
				else {
					hint_03.SetActive(false);
				}
				
				if (traffic[4] == 1) {
					Enemy_04.active = true;
					hint_04.SetActive(true);
					hint_04.transform.position = new Vector2(hint_04.transform.position.x, hintPosition);
				}
				else {
					hint_04.SetActive(false);
				}
				
				// Counts waves started; the difficulty choice above reads it.
				wave++;
			}
			
			// Once an enemy's newPosition drops below 25 units above the hint line, the hint
			// follows the car 25 units below it. A hint that passes below -300 goes back to
			// hintPosition and is hidden until the next wave shows it.
			if (Enemy_00.newPosition.y < hintPosition+25) {
				MoveHint(hint_00, Enemy_00.transform.position.y-25);
			}
			if (hint_00.transform.position.y < -300) {
				MoveHint (hint_00, hintPosition);
				hint_00.SetActive(false);
			}

			if (Enemy_01.newPosition.y < hintPosition+25) {
				MoveHint(hint_01, Enemy_01.transform.position.y-25);
			}
			if (hint_01.transform.position.y < -300) {
				MoveHint (hint_01, hintPosition);
				hint_01.SetActive(false);
			}
			
			if (Enemy_02.newPosition.y < hintPosition+25) {
				MoveHint(hint_02, Enemy_02.transform.position.y-25);
			}
			if (hint_02.transform.position.y < -300) {
				MoveHint (hint_02, hintPosition);
				hint_02.SetActive(false);
			}
			
			if (Enemy_03.newPosition.y < hintPosition+25) {
				MoveHint(hint_03, Enemy_03.transform.position.y-25);
			}
			if (hint_03.transform.position.y < -300) {
				MoveHint (hint_03, hintPosition);
				hint_03.SetActive(false);
			}
			
			if (Enemy_04.newPosition.y < hintPosition+25) {
				MoveHint(hint_04, Enemy_04.transform.position.y-25);
			}
			if (hint_04.transform.position.y < -300) {
				MoveHint (hint_04, hintPosition);
				hint_04.SetActive(false);
			}
		}

	}
	
	/// <summary>
	/// Changes only the y coordinate of Hint, keeping x and z, and uses the newPosition field as
	/// scratch space.
	/// </summary>
	public void MoveHint (GameObject Hint, float y)
	{
		newPosition = Hint.transform.position;
		newPosition.y = y;
		Hint.transform.position = newPosition;
	}

	/// <summary>
	/// Stops music and hides the banner advert before loading the FrontEnd scene.
	/// </summary>
	public void QuitGame() {
		if (music != null) {
			music.Stop();
		}

		Advertising advertising = (Advertising)FindObjectOfType(typeof(Advertising));
		if (advertising != null) {
			advertising.HideAdvert();
		}

		Application.LoadLevel("FrontEnd");
	}

	public void ResumeGame() {
		isGamePaused = false;
		pauseMenu.SetActive(false);
	}

	/// <summary>
	/// Reloading the current scene runs Start again and brings back this object's serialized
	/// starting values, including wave state.
	/// </summary>
	public void Restart() {
		Advertising advertising = (Advertising)FindObjectOfType(typeof(Advertising));
		if (advertising != null) {
			advertising.HideAdvert();
		}

		Application.LoadLevel( Application.loadedLevel );
	}

	/// <summary>
	/// Each restart from game over increments both GameData counters. When rateCount is exactly 23
	/// and the game is not rated, the rating prompt opens. Otherwise, at six or more restarts,
	/// music stops, the game-over menu shows and a full-screen advert is requested: restartCount
	/// resets if one is shown, and the scene reloads if not. Below six it reloads at once.
	/// </summary>
	public void GameOverRestart() {
		pauseMenu.SetActive(false);
		gameOverMenu.SetActive(false);

		GameData gameData = (GameData)FindObjectOfType(typeof(GameData));
		if (gameData != null) {
			gameData.IncrementRestartCount();
			gameData.IncrementRateCount();

			if ((gameData.rateCount == 23) && (!rated)) {
				rateMenu.SetActive(true);
			}
			else {
				if (gameData.restartCount >= 6) {
					if (music != null) {
						music.Stop();
					}

					gameOverMenu.SetActive(true);
					
					Advertising advertising = (Advertising)FindObjectOfType(typeof(Advertising));
					if (advertising != null) {
						bool adShown = advertising.ShowFullScreenAdvert();
						if (adShown) {
							gameData.restartCount = 0;
						}
						else {
							PlayGame();
						}
					}
				}
				else {
					PlayGame();
				}
			}
		}
	}

	/// <summary>
	/// Stores "Rate" as 1, so Start reads rated as true on later loads and the prompt is not shown
	/// again.
	/// </summary>
	public void Rate() {
		Social social = (Social)FindObjectOfType(typeof(Social));
		if (social != null) {
			social.Rate();
		}
		
		PlayerPrefs.SetInt("Rate", 1);
		PlayerPrefs.Save();

		PlayGame();
	}

	/// <summary>
	/// Resetting rateCount to 0 brings the prompt back after 23 more game-over restarts.
	/// </summary>
	public void DoNotRate() {	
		GameData gameData = (GameData)FindObjectOfType(typeof(GameData));
		gameData.rateCount = 0;
		
		PlayGame();
	}

	public void PlayGame() {
		Application.LoadLevel( Application.loadedLevel );
	}

	/// <summary>
	/// Writes 0 to "Tutorial", stops music, hides the banner and loads the Custom scene.
	/// </summary>
	public void QuitTutorial() {
		PlayerPrefs.SetInt("Tutorial", 0);
		PlayerPrefs.Save();

		if (music != null) {
			music.Stop();
		}

		Advertising advertising = (Advertising)FindObjectOfType(typeof(Advertising));
		if (advertising != null) {
			advertising.HideAdvert();
		}
		Application.LoadLevel("Custom");
	}

	public bool IsGamePaused() {
		return isGamePaused;
	}

	public bool IsGameOver() {
		return isGameOver;
	}

	public void Pause() {
		if (!isGamePaused) {
			pauseMenu.SetActive(true);
			isGamePaused = true;
		}
	}

	/// <summary>
	/// Runs both when the app is paused and when it resumes; either way the game ends up paused
	/// with its menu shown.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		Pause();
	}

	/// <summary>
	/// Builds the post text from the PlayerCar score; nothing is posted if no PlayerCar or Social
	/// object is found.
	/// </summary>
	public void ShareFacebook() {
		PlayerCar playerCar = (PlayerCar)FindObjectOfType(typeof(PlayerCar));
		if (playerCar != null) {
			string title         = "Just got a new score of " + playerCar.score.score + " in Street Drift 86";
			string caption       = "";
			
			Social social = (Social)FindObjectOfType(typeof(Social));
			if (social != null) {
				social.PostToFacebook(title, caption);
			}
		}
	}

	/// <summary>
	/// Hides the Twitter menu item after posting; Start shows it again on the next scene load.
	/// </summary>
	public void ShareTwitter() {
		PlayerCar playerCar = (PlayerCar)FindObjectOfType(typeof(PlayerCar));
		if (playerCar != null) {
			string title         = "Just got a new score of " + playerCar.score.score + " in #StreetDrift86";
			string caption       = "";
			
			Social social = (Social)FindObjectOfType(typeof(Social));
			if (social != null) {
				social.PostToTwitter(title, caption);

				if (twitterMenuItem != null) {
					twitterMenuItem.SetActive(false);
				}
			}
		}
	}

	public void ShareGoogle() {
	}

}
