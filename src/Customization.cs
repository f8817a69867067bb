/*
 * Runs the car customisation screen, where six pages (one per selection field) share one row of
 * option buttons whose meaning depends on the current page. Each button writes a number into the
 * matching field and calls setColors, which redraws the preview under car and marks the choice as
 * changed and unshared in PlayerPrefs. Picks on page 0 also feed a rolling list of colour indices,
 * and its last five, joined as a string, can switch to extra body styles. Start loads the saved
 * selections. Play and Share save them before loading another scene, and Play picks that scene
 * from the unlock and the shared/changed flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Customization : MonoBehaviour {

	/// <summary>
	/// Set in Start only when an InAppPurchase object is in the scene and reports the unlock; Play
	/// then always loads the game scene.
	/// </summary>
	public bool unlocked;

	/// <summary>
	/// Current page, 0 to 5; Next and Back keep it in that range, and Update and every button
	/// handler branch on it.
	/// </summary>
	public int page;

	/// <summary>
	/// Body choice: 1 to 8 select a body object in setColors, and any other value, including the
	/// default 0, shows white.
	/// </summary>
	public int color;
	/// <summary>
	/// For lights, boot and flares, 0 means no part and 1 to 5 map to white, silver, red, blue and
	/// yellow; flares also accepts 6 for black.
	/// </summary>
	public int lights;
	public int boot;
	public int flares;
	/// <summary>
	/// Bonnet and wing are only ever 0 (none) or 5 (black), matching the values set by button_05
	/// and button_06.
	/// </summary>
	public int bonnet;
	public int wing;

	public GameObject car;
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

	public GameObject buttonWhite;
	public GameObject buttonSilver;
	public GameObject buttonRed;
	public GameObject buttonBlue;
	public GameObject buttonYellow;
	public GameObject buttonBlack;
	public GameObject buttonNone;

	public GameObject nextButton;
	public GameObject backButton;
	public GameObject shareButton;

	/// <summary>
	/// Colour indices picked on page 0, oldest first; Update trims it to 10 entries and setCode to
	/// 5.
	/// </summary>
	public List<int> secret = new List<int>();
	public string secretCode;
	public Text secretText;

	/// <summary>
	/// Page title, rewritten every frame by Update.
	/// </summary>
	public Text heading;
	
	void Start () {

		// check if the game unlock was purchased
		InAppPurchase iap = (InAppPurchase) FindObjectOfType(typeof(InAppPurchase));
		if(iap!=null && iap.HasPurchasedGameUnlock()) {
			unlocked = true;
		}

		color = PlayerPrefs.GetInt("color");
		lights = PlayerPrefs.GetInt("lights");
		boot = PlayerPrefs.GetInt("boot");
		flares = PlayerPrefs.GetInt("flares");
		bonnet = PlayerPrefs.GetInt("bonnet");
		wing = PlayerPrefs.GetInt("wing");

		// setColors always writes shared=0 and changed=1, so the stored flags are read first and
		// written back afterwards; otherwise just opening the screen would count as an unshared
		// change.
		int shared = PlayerPrefs.GetInt("shared");
		int changed = PlayerPrefs.GetInt("changed");

		setColors();

		PlayerPrefs.SetInt("shared", shared);
		PlayerPrefs.SetInt("changed", changed);
	}
	
	void Update () {
		// Caps the list between setCode calls, since button_02 to button_04 add entries without
		// trimming.
		while(secret.Count > 10) {
			secret.RemoveAt(0);
		}

		// headings and page controls
		if(page == 0) {
			heading.text = "Colour";
			buttonWhite.SetActive(true);
			buttonSilver.SetActive(true);
			buttonRed.SetActive(true);
			buttonBlue.SetActive(true);
			buttonYellow.SetActive(true);
			buttonBlack.SetActive(false);
			buttonNone.SetActive(false);
		} else if(page == 1) {
			heading.text = "Trueno Lights";
			buttonWhite.SetActive(true);
			buttonSilver.SetActive(true);
			buttonRed.SetActive(true);
			buttonBlue.SetActive(true);
			buttonYellow.SetActive(true);
			buttonBlack.SetActive(false);
			buttonNone.SetActive(true);
		} else if(page == 2) {
			heading.text = "Coupe";
			buttonWhite.SetActive(true);
			buttonSilver.SetActive(true);
			buttonRed.SetActive(true);
			buttonBlue.SetActive(true);
			buttonYellow.SetActive(true);
			buttonBlack.SetActive(false);
			buttonNone.SetActive(true);
		} else if(page == 3) {
			heading.text = "Flares";
			buttonWhite.SetActive(true);
			buttonSilver.SetActive(true);
			buttonRed.SetActive(true);
			buttonBlue.SetActive(true);
			buttonYellow.SetActive(true);
			buttonBlack.SetActive(true);
			buttonNone.SetActive(true);
		} else if(page == 4) {
			heading.text = "Bonnet";
			buttonWhite.SetActive(false);
			buttonSilver.SetActive(false);
			buttonRed.SetActive(false);
			buttonBlue.SetActive(false);
			buttonYellow.SetActive(false);
			buttonBlack.SetActive(true);
			buttonNone.SetActive(true);
		} else if(page == 5) {
			heading.text = "Wing";
			buttonWhite.SetActive(false);
			buttonSilver.SetActive(false);
			buttonRed.SetActive(false);
			buttonBlue.SetActive(false);
			buttonYellow.SetActive(false);
			buttonBlack.SetActive(true);
			buttonNone.SetActive(true);
		}
	}

	/// <summary>
	/// Button index maps to value index on page 0 and to index+1 on pages 1 to 3 (0 stays free for
	/// "none"), so this sets colour 0 but lights, boot or flares 1.
	/// </summary>
	public void button_00() {
		if(page == 0) {
			color = 0;
			setColors();
			// Only button_00 and button_01 rebuild secretCode, so a code can only complete on a 0
			// or 1 press; for example picking colours 4, 4, 4, 1, 0 yields "44410" and switches to
			// body 6.
			secret.Add(color);
			setCode();
			if(secretCode == "44410") {
				// Special bodies reset every other part and redraw, because setColors already ran
				// with the plain colour.
				color = 6;
				lights = 0;
				boot = 0;
				flares = 0;
				bonnet = 0;
				wing = 0;
				setColors();
			} else if(secretCode == "22440") {
				color = 8;
				lights = 0;
				boot = 0;
				flares = 0;
				bonnet = 0;
				wing = 0;
				setColors();
			}

		} else if(page == 1) {
			lights = 1;
			setColors();
		} else if(page == 2) {
			boot = 1;
			setColors();
		} else if(page == 3) {
			flares = 1;
			setColors();
		}
	}

	public void button_01() {
		if(page == 0) {
			color = 1;
			setColors();
			secret.Add(color);
			setCode();
			if(secretCode == "22341") {
				color = 5;
				lights = 0;
				boot = 0;
				flares = 0;
				bonnet = 0;
				wing = 0;
				setColors();
			} else if(secretCode == "44441") {
				color = 7;
				lights = 0;
				boot = 0;
				flares = 0;
				bonnet = 0;
				wing = 0;
				setColors();
			}
		} else if(page == 1) {
			lights = 2;
			setColors();
		} else if(page == 2) {
			boot = 2;
			setColors();
		} else if(page == 3) {
			flares = 2;
			setColors();
		}
	}

	public void button_02() {
		if(page == 0) {
			color = 2;
			setColors();
			secret.Add(color);
		} else if(page == 1) {
			lights = 3;
			setColors();
		} else if(page == 2) {
			boot = 3;
			setColors();
		} else if(page == 3) {
			flares = 3;
			setColors();
		}
	}

	public void button_03() {
		if(page == 0) {
			color = 3;
			setColors();
			secret.Add(color);
		} else if(page == 1) {
			lights = 4;
			setColors();
		} else if(page == 2) {
			boot = 4;
			setColors();
		} else if(page == 3) {
			flares = 4;
			setColors();
		}
	}

	public void button_04() {
		if(page == 0) {
			color = 4;
			setColors();
			secret.Add(color);
		} else if(page == 1) {
			lights = 5;
			setColors();
		} else if(page == 2) {
			boot = 5;
			setColors();
		} else if(page == 3) {
			flares = 5;
			setColors();
		}
	}

	/// <summary>
	/// Black is 6 for flares but 5 for bonnet and wing, the values setColors checks for each.
	/// </summary>
	public void button_05() {
		if(page == 3) {
			flares = 6;
			setColors();
		} else if(page == 4) {
			bonnet = 5;
			setColors();
		} else if(page == 5) {
			wing = 5;
			setColors();
		}
	}

	/// <summary>
	/// The "none" button, clearing whichever part the page controls; page 0 has no such option.
	/// </summary>
	public void button_06() {
		if(page == 1) {
			lights = 0;
			setColors();
		} else if(page == 2) {
			boot = 0;
			setColors();
		} else if(page == 3) {
			flares = 0;
			setColors();
		} else if(page == 4) {
			bonnet = 0;
			setColors();
		} else if(page == 5) {
			wing = 0;
			setColors();
		}
	}

	public void Back() {
		// Back on page 0 leaves for the menu scene instead of going below zero.
		if(page > 0) {
			page--;
		} else {
			Application.LoadLevel("FrontEnd");
		}

		// The label reads "Menu" on page 0 because another Back press there leaves the screen.
		if(page == 0) {
			backButton.GetComponentInChildren<Text>().text = "Menu";
		} else {
			backButton.GetComponentInChildren<Text>().text = "Back";
		}

		// Hides Next on the last page, since Next never moves past 5.
		if(page == 5) {
			nextButton.SetActive(false);
		} else {
			nextButton.SetActive(true);
		}
	}

	public void Next() {
		if(page < 5) {
			page++;
		}

		if(page == 0) {
			backButton.GetComponentInChildren<Text>().text = "Menu";
		} else {
			backButton.GetComponentInChildren<Text>().text = "Back";
		}

		if(page == 5) {
			nextButton.SetActive(false);
		} else {
			nextButton.SetActive(true);
		}
	}

	public void Share() {
		PlayerPrefs.SetInt("color", color);
		PlayerPrefs.SetInt("lights", lights);
		PlayerPrefs.SetInt("boot", boot);
		PlayerPrefs.SetInt("flares", flares);
		PlayerPrefs.SetInt("bonnet", bonnet);
		PlayerPrefs.SetInt("wing", wing);
		// fbShare stays 1 only until the next setColors call, which resets it to 0.
		PlayerPrefs.SetInt("fbShare", 1);
		PlayerPrefs.Save();

		Application.LoadLevel("Share");
	}

	public void Play() {
		bool defaultCar = false;
		// The all-zero setup is the plain white car with no parts; it is free to play and is not
		// logged as a custom car.
		if(color == 0 && lights == 0 && boot == 0 && flares == 0 && bonnet == 0 && wing == 0) {
			defaultCar = true;
		}
		
		PlayerPrefs.SetInt("color", color);
		PlayerPrefs.SetInt("lights", lights);
		PlayerPrefs.SetInt("boot", boot);
		PlayerPrefs.SetInt("flares", flares);
		PlayerPrefs.SetInt("bonnet", bonnet);
		PlayerPrefs.SetInt("wing", wing);
		PlayerPrefs.Save();

		if(!defaultCar) {
			Social social = (Social) FindObjectOfType(typeof(Social));
			if(social != null) {
				social.LogEvent("Created Custom Car");
			}
		}

		// Locked players with a custom car reach the game only after the current setup has been
		// shared (setColors clears shared on every change); otherwise they go to CustomConfirm.
		if(unlocked || defaultCar) {
			Application.LoadLevel("Game");
		} else if(PlayerPrefs.GetInt("shared") == 1) {
			// The first play after a shared change clears changed and records the day of the month
			// as lastShared; later plays of the same setup skip this.
			if(PlayerPrefs.GetInt("changed") == 1) {
				PlayerPrefs.SetInt("changed", 0);
				PlayerPrefs.SetInt("lastShared", System.DateTime.Now.Day);
				PlayerPrefs.Save();
			}
			Application.LoadLevel("Game");
		} else {
			Application.LoadLevel("CustomConfirm");
		}
	}

	/// <summary>
	/// Keeps only the last five entries and joins them with no separator, so indices 2, 2, 3, 4, 1
	/// give "22341".
	/// </summary>
	void setCode() {
		secretCode = string.Empty;
		while(secret.Count > 5) {
			secret.RemoveAt(0);
		}
		for(int i = 0; i < secret.Count; i++) {
			secretCode = secretCode + secret[i];
		}
	}

	/// <summary>
	/// Redraws the preview from the six fields and marks the setup as changed, unshared and not
	/// sent for sharing.
	/// </summary>
	void setColors() {
		secretText.text = string.Empty;

		PlayerPrefs.SetInt("shared", 0);
		PlayerPrefs.SetInt("changed", 1);
		PlayerPrefs.SetInt("fbShare", 0);
		PlayerPrefs.Save();

		if(color == 5) {
			secretText.text = "IMPORTED CAR\n\nREAR WHEEL DRIVE\n\nRARELY SEEN\nIN AUSTRALIA";
		} else if(color == 6) {
			secretText.text = "IPRA - Race Car\n\n#74";
		} else if(color == 8) {
			secretText.text = "Team Driftmonkey\n\n";
		}

		// Bodies 5 and up take no lights, boot or bonnet, and body 8 also drops flares and wing;
		// the fields are cleared so the saved setup matches the preview.
		if(color >= 5) {
			lights = 0;
			boot = 0;
			bonnet = 0;
		}

		if(color == 8) {
			flares = 0;
			wing = 0;
		}

		// Hides every child of car before activating the chosen ones, so only objects parented
		// under car lose a previous choice.
		for (int i = 0; i < car.transform.childCount; i++) {
			GameObject carColor = car.transform.GetChild(i).gameObject;
			carColor.SetActive(false);
		}

		if(color == 1) {
			silver.SetActive(true);
		} else if(color == 2) {
			red.SetActive(true);
		} else if(color == 3) {
			blue.SetActive(true);
		} else if(color == 4) {
			yellow.SetActive(true);
		} else if(color == 5) {
			brown.SetActive(true);
		} else if(color == 6) {
			ralph.SetActive(true);
		} else if(color == 7) {
			ta22.SetActive(true);
		} else if(color == 8) {
			driftMonkey.SetActive(true);
		} else {
			white.SetActive(true);
		}

		if(lights == 1) {
			lightsWhite.SetActive(true);
		} else if(lights == 2) {
			lightsSilver.SetActive(true);
		} else if (lights == 3) {
			lightsRed.SetActive(true);
		} else if (lights == 4) {
			lightsBlue.SetActive(true);
		} else if (lights == 5) {
			lightsYellow.SetActive(true);
		}

		if(boot == 1) {
			bootWhite.SetActive(true);
		} else if (boot == 2) {
			bootSilver.SetActive(true);
		} else if (boot == 3) {
			bootRed.SetActive(true);
		} else if (boot == 4) {
			bootBlue.SetActive(true);
		} else if (boot == 5) {
			bootYellow.SetActive(true);
		}

		if(flares == 1) {
			flaresWhite.SetActive(true);
		} else if (flares == 2) {
			flaresSilver.SetActive(true);
		} else if (flares == 3) {
			flaresRed.SetActive(true);
		} else if (flares == 4) {
			flaresBlue.SetActive(true);
		} else if (flares == 5) {
			flaresYellow.SetActive(true);
		} else if (flares == 6) {
			flaresBlack.SetActive(true);
		}

		// Bonnet and wing have a single black option, so any value but 5 leaves them hidden.
		if(bonnet == 5) {
			bonnetBlack.SetActive(true);
		}

		if(wing == 5) {
			wingBlack.SetActive(true);
		}
	}
}
