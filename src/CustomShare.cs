/*
 * Drives a car-preview screen that shows the player's saved body, light, boot, exhaust, bonnet and
 * wing choices and offers several ways into the game. Start copies the six part indices from
 * PlayerPrefs into fields and then zeroes the stored values. The build therefore survives only if
 * ShareAndPlay, ShareFacebook or the unlock coroutine writes the fields back; RemoveAndPlay enters
 * with all parts reset. Sharing is limited by comparing a stored day of the month with today's.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class CustomShare : MonoBehaviour {

	public bool unlocked;
	public bool shared;
	public double price;
	public Text UnlockText;
	public Text shareButtonText;
	public Text warningText;
	public GameObject shareMenu;
	public GameObject shareButton;

	public int day;

	/// <summary>
	/// Part indices read in Start. A value of 0 means the default: white body, and no extra light,
	/// boot, flares, bonnet or wing.
	/// </summary>
	public int color;
	public int lights;
	public int boot;
	public int flares;
	public int bonnet;
	public int wing;

	//car body
	public GameObject white;
	public GameObject silver;
	public GameObject red;
	public GameObject blue;
	public GameObject yellow;
	public GameObject brown;
	public GameObject ta22;
	public GameObject ralph;
	public GameObject driftMonkey;
	//headlights
	public GameObject lightsWhite;
	public GameObject lightsSilver;
	public GameObject lightsRed;
	public GameObject lightsBlue;
	public GameObject lightsYellow;
	//boot
	public GameObject bootWhite;
	public GameObject bootSilver;
	public GameObject bootRed;
	public GameObject bootBlue;
	public GameObject bootYellow;
	//exhaust
	public GameObject flaresWhite;
	public GameObject flaresSilver;
	public GameObject flaresRed;
	public GameObject flaresBlue;
	public GameObject flaresYellow;
	public GameObject flaresBlack;
	//bonnet
	public GameObject bonnetBlack;
	//wing
	public GameObject wingBlack;

	// Use this for initialization
	void Start () 
	{
		shared = false;
		// Only the day of the month is stored and compared, so any share earlier today hides the
		// button.
		if(PlayerPrefs.GetInt("lastShared") == DateTime.Now.Day)
		{
			shareButton.SetActive(false);
			warningText.text = "You can only share once per day";
		}
		else
		{
			// ShareFacebook sets fbShare to 2, and any nonzero value here turns the button into a
			// direct Play and sets shared.
			if(PlayerPrefs.GetInt("fbShare") == 0)
			{
				shareButtonText.text = "Share\nand Play with mods";
			}
			else
			{
				shareButtonText.text = "Play Game";
				shared = true;
			}
		}
		UnlockText.text = "Unlock full\nGame";
		
		color = PlayerPrefs.GetInt("color");
		lights = PlayerPrefs.GetInt("lights");
		boot = PlayerPrefs.GetInt("boot");
		flares = PlayerPrefs.GetInt("flares");
		bonnet = PlayerPrefs.GetInt("bonnet");
		wing = PlayerPrefs.GetInt("wing");
		// This check runs after the daily check, so its message replaces that one. Values 5 to 8
		// select the brown body and the three special bodies.
		if(color >= 5)
		{
			shareButton.SetActive(false);
			warningText.text = "Secret cars exclusive to unlocked game";
		}
		
		// The stored choices are cleared right after reading. They return only when a later method
		// in this class writes the fields back.
		PlayerPrefs.SetInt("color", 0);
		PlayerPrefs.SetInt("lights", 0);
		PlayerPrefs.SetInt("boot", 0);
		PlayerPrefs.SetInt("flares", 0);
		PlayerPrefs.SetInt("bonnet", 0);
		PlayerPrefs.SetInt("wing", 0);
		PlayerPrefs.Save();
		
		//body
		if(color == 1)
		{
			silver.SetActive(true); 
		}
		else if(color == 2)
		{
			red.SetActive(true); 
		}
		else if(color == 3)
		{
			blue.SetActive(true); 
		}
		else if(color == 4)
		{
			yellow.SetActive(true); 
		}
		else if(color == 5)
		{
			brown.SetActive(true); 
		}
		else if(color == 6)
		{
			ralph.SetActive(true); 
		}
		else if(color == 7)
		{
			ta22.SetActive(true); 
		}
		else if(color == 8)
		{
			driftMonkey.SetActive(true); 
		}
		else
		{
			// Any value outside 1 to 8, including 0, falls back to the white body.
			white.SetActive(true); 
		}
		//lights
		if(lights == 1)
		{
			lightsWhite.SetActive(true); 
		}
		else if(lights == 2)
		{
			lightsSilver.SetActive(true); 
		}
		else if(lights == 3)
		{
			lightsRed.SetActive(true); 
		}
		else if(lights == 4)
		{
			lightsBlue.SetActive(true); 
		}
		else if(lights == 5)
		{
			lightsYellow.SetActive(true); 
		}
		//boot
		if(boot == 1)
		{
			bootWhite.SetActive(true); 
		}
		else if(boot == 2)
		{
			bootSilver.SetActive(true); 
		}
		else if(boot == 3)
		{
			bootRed.SetActive(true); 
		}
		else if(boot == 4)
		{
			bootBlue.SetActive(true); 
		}
		else if(boot == 5)
		{
			bootYellow.SetActive(true); 
		}
		//flares
		if(flares == 1)
		{
			flaresWhite.SetActive(true); 
		}
		else if(flares == 2)
		{
			flaresSilver.SetActive(true); 
		}
		else if(flares == 3)
		{
			flaresRed.SetActive(true); 
		}
		else if(flares == 4)
		{
			flaresBlue.SetActive(true); 
		}
		else if(flares == 5)
		{
			flaresYellow.SetActive(true); 
		}
		else if(flares == 6)
		{
			flaresBlack.SetActive(true); 
		}
		//bonnet
		if(bonnet == 5)
		{
			bonnetBlack.SetActive(true); 
		}
		//wing
		if(wing == 5)
		{
			wingBlack.SetActive(true); 
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
    public void RemoveAndPlay()
    {
        PlayerPrefs.SetInt("color", 0);
        PlayerPrefs.SetInt("lights", 0);
        PlayerPrefs.SetInt("boot", 0);
        PlayerPrefs.SetInt("flares", 0);
        PlayerPrefs.SetInt("bonnet", 0);
        PlayerPrefs.SetInt("wing", 0);
        PlayerPrefs.Save();
        Application.LoadLevel("Game");
    }
    public void ShareAndPlay()
    {
        // Once shared, the build is restored and today's day is stamped to block another share,
        // then the Game scene loads. Otherwise the share menu opens only if no share happened
        // today.
        if (shared)
        {
            PlayerPrefs.SetInt("color", color);
            PlayerPrefs.SetInt("lights", lights);
            PlayerPrefs.SetInt("boot", boot);
            PlayerPrefs.SetInt("flares", flares);
            PlayerPrefs.SetInt("bonnet", bonnet);
            PlayerPrefs.SetInt("wing", wing);
            PlayerPrefs.SetInt("lastShared", DateTime.Now.Day);
            if (PlayerPrefs.GetInt("changed") == 1)
            {
                PlayerPrefs.SetInt("changed", 0);
            }
            PlayerPrefs.Save();
            Application.LoadLevel("Game");
        }
        else if (PlayerPrefs.GetInt("lastShared") != DateTime.Now.Day)
        {
            shareMenu.SetActive(true);
        }
    }
	
	public void ShareFacebook()
	{
		// The build is saved before moving to the Share scene, because the next Start of this
		// screen clears it again after reading.
		PlayerPrefs.SetInt("color", color);
		PlayerPrefs.SetInt("lights", lights);
		PlayerPrefs.SetInt("boot", boot);
		PlayerPrefs.SetInt("flares", flares);
		PlayerPrefs.SetInt("bonnet", bonnet);
		PlayerPrefs.SetInt("wing", wing);
        PlayerPrefs.SetInt("fbShare", 2);
		PlayerPrefs.Save();
		Application.LoadLevel("Share");
	}
	
	public void ShareTwitter()
	{
		string text;
		string url;
		text = "Just built a new custom car in #StreetDrift86";
		url = string.Empty;
		Social social;
		social = (Social) FindObjectOfType(typeof(Social));
		// With no Social object in the scene nothing is posted and shared stays false, but the
		// menu is still closed.
		if(social != null)
		{				
			social.PostToTwitter(text, url);
            shareButtonText.text = "Play Game";
            PlayerPrefs.SetInt("shared", 1);
            PlayerPrefs.Save();
			shared = true;
		}	
		Back();
	}
	
	public void Back()
	{
		shareMenu.SetActive(false);
	}

	private IEnumerator Unlock()
	{
		
		InAppPurchase inAppObj;
		inAppObj = (InAppPurchase) FindObjectOfType(typeof(InAppPurchase));
		inAppObj.PurchaseGameUnlock();
		
		// Polls once per frame until the purchase is reported. Only then is the build written back
		// and the Game scene loaded.
		while(!inAppObj.HasPurchasedGameUnlock())
		{
			yield return null;
		}
		PlayerPrefs.SetInt("color", color);
		PlayerPrefs.SetInt("lights", lights);
		PlayerPrefs.SetInt("boot", boot);
		PlayerPrefs.SetInt("flares", flares);
		PlayerPrefs.SetInt("bonnet", bonnet);
		PlayerPrefs.SetInt("wing", wing);
		PlayerPrefs.Save();
		Application.LoadLevel("Game");
	}
	
	public void UnlockAndPlay()
	{
		StartCoroutine(Unlock());
	}
	
	public void playGame()
	{
	}
}
