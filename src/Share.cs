/*
 * Rebuilds the player's customised car from saved PlayerPrefs choices and runs the share screen
 * around it. Start reads six saved part values, switches on the matching part objects, then shows
 * either the login button or the screenshot button depending on whether the Social object reports
 * a Facebook login; Update repeats that check each frame and spins the loading icon. A share takes
 * two steps: TriggerScreenshot hides buttons and sets a flag, then a later Update calls
 * DoScreenshot and arms a 0.5 s timer that reveals the uploading text. UploadComplete and
 * UploadFailed hide that text and show a result panel, which Ok closes.
 */
using UnityEngine;
using System;

public class Share : MonoBehaviour {
	public GameObject buttonFacebookLogin;
	public GameObject buttonScreenshot;
	public GameObject buttonBack;
	public GameObject textUploading;
	public GameObject upLoading;
	/// <summary>
	/// Collects frame time for the spinner and is wound back in 0.2 s steps, so it stays small.
	/// </summary>
	public float uploadingTimer;

	public GameObject menuSuccess;
	public GameObject menuFail;

	private Social socialObject;
	/// <summary>
	/// Zero means idle; DoScreenshot sets it to 0.5 s, and when Update counts it down to zero the
	/// uploading text appears.
	/// </summary>
	private float timer;

	/// <summary>
	/// Set by TriggerScreenshot and cleared by the Update call that acts on it, so the upload runs
	/// from Update and not from the button handler.
	/// </summary>
	private bool doScreenShot;		// delays screenshot


	// backed up colors to change to
	public int color;
	public int lights;
	public int boot;
	public int flares;
	public int bonnet;
	public int wing;

	public GameObject white;
	public GameObject silver;
	public GameObject red;
	public GameObject blue;
	public GameObject yellow;
	public GameObject brown;
	public GameObject ta22;
	public GameObject ralph;
	public GameObject driftMonkey;

	public GameObject lightsWhite;
	public GameObject lightsSilver;
	public GameObject lightsRed;
	public GameObject lightsBlue;
	public GameObject lightsYellow;

	public GameObject bootWhite;
	public GameObject bootSilver;
	public GameObject bootRed;
	public GameObject bootBlue;
	public GameObject bootYellow;

	public GameObject flaresWhite;
	public GameObject flaresSilver;
	public GameObject flaresRed;
	public GameObject flaresBlue;
	public GameObject flaresYellow;
	public GameObject flaresBlack;

	public GameObject bonnetBlack;
	public GameObject wingBlack;


	// Use this for initialization
	void Start () {
		this.uploadingTimer = 0f;

		// A missing key leaves 0, the same value as the base look.
		if(PlayerPrefs.HasKey("color"))
			color = PlayerPrefs.GetInt("color");
		else
			color = 0;

		if(PlayerPrefs.HasKey("lights"))
			lights = PlayerPrefs.GetInt("lights");				
		else
			lights = 0;

		if(PlayerPrefs.HasKey("boot"))
			boot = PlayerPrefs.GetInt("boot");				
		else
			boot = 0;

		if(PlayerPrefs.HasKey("flares"))
			flares = PlayerPrefs.GetInt("flares");				
		else
			flares = 0;

		if(PlayerPrefs.HasKey("bonnet"))
			bonnet = PlayerPrefs.GetInt("bonnet");				
		else
			bonnet = 0;

		if(PlayerPrefs.HasKey("wing"))
			wing = PlayerPrefs.GetInt("wing");				
		else
			wing = 0;

		// set the car up
		setColors();

		// find ref to social
		this.socialObject = (Social)GameObject.FindObjectOfType(typeof(Social));
		// Without a Social object the two buttons keep the state they had in the scene.
		if(socialObject != null) {
			// decide whether the facebook button should be displayed
			if(socialObject.IsUserLoggedInToFacebook()) {
				this.buttonScreenshot.SetActive(true);
				this.buttonFacebookLogin.SetActive(false);
			}
			else {
				this.buttonScreenshot.SetActive(false);
				this.buttonFacebookLogin.SetActive(true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		this.uploadingTimer += Time.deltaTime;

		// spin loading icon
		if(this.uploadingTimer > 0.2f) {
			// Only one 0.2 s step is taken per frame, so a long frame turns the icon once now and
			// again on following frames. For example, 0.45 s becomes 0.25, then 0.05.
			this.uploadingTimer -= 0.2f;

			this.upLoading.transform.localEulerAngles = new Vector3(0, 0, this.upLoading.transform.localEulerAngles.z - 45);
		}

		if(this.socialObject != null) {
			// Button visibility is not refreshed on the screenshot frame. On the next frame the
			// else branch shows Back again, along with whichever of the login or screenshot
			// buttons matches the login state.
			if(this.doScreenShot) {
				this.DoScreenshot();
				this.doScreenShot = false;
			}
			else {
				// decide whether the facebook button should be displayed
				if(this.socialObject.IsUserLoggedInToFacebook()) {
					this.buttonScreenshot.SetActive(true);
					this.buttonFacebookLogin.SetActive(false);
				}
				else {
					this.buttonScreenshot.SetActive(false);
					this.buttonFacebookLogin.SetActive(true);
				}

				this.buttonBack.SetActive(true);
			}

			// handle timer for screenshot animation
			if(this.timer > 0.0f) {
				this.timer -= Time.deltaTime;
				if(this.timer <= 0.0f) {
					this.textUploading.SetActive(true);
					this.timer = 0f;
				}
			}
		}
	}

	// connect to facebook
	public void LoginToFacebook() {
		if(this.socialObject != null)
			this.socialObject.LoginToFacebook();
	}

	// initiate screenshot in circumstances where u haven't got focus
	public void TriggerScreenshot() {
		this.buttonScreenshot.SetActive(false);
		this.buttonBack.SetActive(false);
		this.doScreenShot = true;
	}

	private void DoScreenshot() {
		if(this.socialObject != null) {
			// Hands this GameObject to Social along with a title and a message.
			this.socialObject.UploadScreenshotToFacebook("Street Drift 86", 
			                                             "Check out my custom car in Street Drift 86! https://social.example/driftgame   #streetdrift86", 
			                                             this.gameObject);
			
			// want to wait a little while before capturing the screenshot (and uploading it)
			this.timer = 0.5f;
		}
	}

	// back to customise menu
	public void GoBack() {
		// A saved fbShare of 1 goes to the Custom scene. Any other value, including a missing key,
		// goes to CustomConfirm.
		if(PlayerPrefs.GetInt("fbShare") == 1)
			Application.LoadLevel("Custom");
		else
			Application.LoadLevel("CustomConfirm");
	}

	public void UploadComplete()
	{
		// display UI
		this.textUploading.SetActive(false);
		this.menuSuccess.SetActive(true);

		// Only the day of the month is compared, so lastShared 14 and today the 15th sets shared
		// to 1. The same day number in another month does not set it, and lastShared is not
		// updated here.
		if(PlayerPrefs.GetInt("lastShared") != System.DateTime.Now.Day) {
			PlayerPrefs.SetInt("shared", 1);
			PlayerPrefs.Save();
		}
	}

	public void UploadFailed() {
		// display UI
		this.textUploading.SetActive(false);
		this.menuFail.SetActive(true);
	}

	/// <summary>
	/// Closes whichever result panel is open; both are hidden either way.
	/// </summary>
	public void Ok() {
		this.menuSuccess.SetActive(false);
		this.menuFail.SetActive(false);
	}

	// switch colors
	private void setColors() {
		// body colors
		if(this.color == 1) {
			// Parts are only switched on, never off. Body values outside 1 to 8, including 0, fall
			// through to white.
			this.silver.SetActive(true);
		}
		else if(this.color == 2) {
			this.red.SetActive(true);
		}
		else if(this.color == 3) {
			this.blue.SetActive(true);
		}
		else if(this.color == 4) {
			this.yellow.SetActive(true);
		}
		else if(this.color == 5) {
			this.brown.SetActive(true);
		}
		else if(this.color == 6) {
			this.ralph.SetActive(true);
		}
		else if(this.color == 7) {
			this.ta22.SetActive(true);
		}
		else if(this.color == 8) {
			this.driftMonkey.SetActive(true);
		}
		else {
			this.white.SetActive(true);
		}

		// headlight colors
		if(this.lights == 1) {
			// Headlights, boot and rear lights turn on one part for 1 to 5 (rear lights up to 6);
			// any other value turns on none.
			this.lightsWhite.SetActive(true);
		}
		else if(this.lights == 2) {
			this.lightsSilver.SetActive(true);
		}
		else if(this.lights == 3) {
			this.lightsRed.SetActive(true);
		}
		else if(this.lights == 4) {
			this.lightsBlue.SetActive(true);
		}
		else if(this.lights == 5) {
			this.lightsYellow.SetActive(true);
		}

		// boot colors
		if(this.boot == 1) {
			this.bootWhite.SetActive(true);
		}
		else if(this.boot == 2) {
			this.bootSilver.SetActive(true);
		}
		else if(this.boot == 3) {
			this.bootRed.SetActive(true);
		}
		else if(this.boot == 4) {
			this.bootBlue.SetActive(true);
		}
		else if(this.boot == 5) {
			this.bootYellow.SetActive(true);
		}

		// rear light colors
		if(this.flares == 1) {
			this.flaresWhite.SetActive(true);
		}
		else if(this.flares == 2) {
			this.flaresSilver.SetActive(true);
		}
		else if(this.flares == 3) {
			this.flaresRed.SetActive(true);
		}
		else if(this.flares == 4) {
			this.flaresBlue.SetActive(true);
		}
		else if(this.flares == 5) {
			this.flaresYellow.SetActive(true);
		}
		else if(this.flares == 6) {
			this.flaresBlack.SetActive(true);
		}

		// bonnet colors - black only at moment
		if(this.bonnet == 5) {
			// Bonnet and wing respond only to the value 5.
			this.bonnetBlack.SetActive(true);
		}

		// wing colors - black only at moment
		if(this.wing == 5) {
			this.wingBlack.SetActive(true);
		}
	}
}
