/*
 * Builds the player's car in the game scene from the six selection numbers saved in PlayerPrefs.
 * Start reads the same keys the customisation screen writes and uses the same value meanings. For
 * each part it clones only the chosen prefab at this object's position and rotation and parents
 * the clone to this object. Stored values are used as-is; clearing parts on special bodies happens
 * only in the customisation screen before saving.
 */
using UnityEngine;

public class CustomizeCar : MonoBehaviour {

	/// <summary>
	/// Not read in this class.
	/// </summary>
	public GameObject PlayerCar;

	/// <summary>
	/// Part prefabs, one per option value; after Start, the field of each chosen part holds its
	/// clone instead of the prefab.
	/// </summary>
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

	public int color;
	public int lights;
	public int boot;
	public int flares;
	public int bonnet;
	public int wing;

	void Start () {
		color = PlayerPrefs.GetInt("color");
		lights = PlayerPrefs.GetInt("lights");
		boot = PlayerPrefs.GetInt("boot");
		flares = PlayerPrefs.GetInt("flares");
		bonnet = PlayerPrefs.GetInt("bonnet");
		wing = PlayerPrefs.GetInt("wing");

		// Any colour other than 1 to 8, including 0 or a missing key, falls through to white, so a
		// body is always created.
		if(color == 1) {
			// The clone replaces the prefab reference in the field, which gives later code a
			// handle on the part in the scene; parenting makes it move with this object.
			silver = Instantiate(silver, transform.position, transform.rotation) as GameObject;
			silver.transform.parent = transform;
		} else if(color == 2) {
			red = Instantiate(red, transform.position, transform.rotation) as GameObject;
			red.transform.parent = transform;
		} else if(color == 3) {
			blue = Instantiate(blue, transform.position, transform.rotation) as GameObject;
			blue.transform.parent = transform;
		} else if(color == 4) {
			yellow = Instantiate(yellow, transform.position, transform.rotation) as GameObject;
			yellow.transform.parent = transform;
		} else if(color == 5) {
			brown = Instantiate(brown, transform.position, transform.rotation) as GameObject;
			brown.transform.parent = transform;
		} else if(color == 6) {
			ralph = Instantiate(ralph, transform.position, transform.rotation) as GameObject;
			ralph.transform.parent = transform;
		} else if(color == 7) {
			ta22 = Instantiate(ta22, transform.position, transform.rotation) as GameObject;
			ta22.transform.parent = transform;
		} else if(color == 8) {
			driftMonkey = Instantiate(driftMonkey, transform.position, transform.rotation) as GameObject;
			driftMonkey.transform.parent = transform;
		} else {
			white = Instantiate(white, transform.position, transform.rotation) as GameObject;
			white.transform.parent = transform;
		}

		// Lights 0 or anything outside 1 to 5 creates no light part, so the car can have none.
		if(lights == 1) {
			lightsWhite = Instantiate(lightsWhite, transform.position, transform.rotation) as GameObject;
			lightsWhite.transform.parent = transform;
		} else if(lights == 2) {
			lightsSilver = Instantiate(lightsSilver, transform.position, transform.rotation) as GameObject;
			lightsSilver.transform.parent = transform;
		} else if (lights == 3) {
			lightsRed = Instantiate(lightsRed, transform.position, transform.rotation) as GameObject;
			lightsRed.transform.parent = transform;
		} else if (lights == 4) {
			lightsBlue = Instantiate(lightsBlue, transform.position, transform.rotation) as GameObject;
			lightsBlue.transform.parent = transform;
		} else if (lights == 5) {
			lightsYellow = Instantiate(lightsYellow, transform.position, transform.rotation) as GameObject;
			lightsYellow.transform.parent = transform;
		}

		// Boot values follow lights: 1 to 5 are the five colours, anything else adds nothing.
		if(boot == 1) {
			bootWhite = Instantiate(bootWhite, transform.position, transform.rotation) as GameObject;
			bootWhite.transform.parent = transform;
		} else if (boot == 2) {
			bootSilver = Instantiate(bootSilver, transform.position, transform.rotation) as GameObject;
			bootSilver.transform.parent = transform;
		} else if (boot == 3) {
			bootRed = Instantiate(bootRed, transform.position, transform.rotation) as GameObject;
			bootRed.transform.parent = transform;
		} else if (boot == 4) {
			bootBlue = Instantiate(bootBlue, transform.position, transform.rotation) as GameObject;
			bootBlue.transform.parent = transform;
		} else if (boot == 5) {
			bootYellow = Instantiate(bootYellow, transform.position, transform.rotation) as GameObject;
			bootYellow.transform.parent = transform;
		}

		// Flares accept 6 for black on top of the five colours; 0 adds nothing.
		if(flares == 1) {
			flaresWhite = Instantiate(flaresWhite, transform.position, transform.rotation) as GameObject;
			flaresWhite.transform.parent = transform;
		} else if(flares == 2) {
			flaresSilver = Instantiate(flaresSilver, transform.position, transform.rotation) as GameObject;
			flaresSilver.transform.parent = transform;
		} else if(flares == 3) {
			flaresRed = Instantiate(flaresRed, transform.position, transform.rotation) as GameObject;
			flaresRed.transform.parent = transform;
		} else if(flares == 4) {
			flaresBlue = Instantiate(flaresBlue, transform.position, transform.rotation) as GameObject;	
			flaresBlue.transform.parent = transform;
		} else if(flares == 5) {
			flaresYellow = Instantiate(flaresYellow, transform.position, transform.rotation) as GameObject;
			flaresYellow.transform.parent = transform;
		} else if(flares == 6) {
			flaresBlack = Instantiate(flaresBlack, transform.position, transform.rotation) as GameObject;
			flaresBlack.transform.parent = transform;
		}

		// Bonnet and wing have only a black option, stored as 5; other values add nothing.
		if(bonnet == 5) {
			bonnetBlack = Instantiate(bonnetBlack, transform.position, transform.rotation) as GameObject;
			bonnetBlack.transform.parent = transform;
		}

		if(wing == 5) {
			wingBlack = Instantiate(wingBlack, transform.position, transform.rotation) as GameObject;
			wingBlack.transform.parent = transform;
		}
	}

	void Update () {

	}
}
