/*
 * Toggles the saved music setting and opens the other option scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
  public Text musicButtonText;

  bool musicOn = true;

  // Use this for initialization
  void Start ()
  {
    // If no "Music" key has been saved, music defaults to on.
    musicOn = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;

    UpdateText();
  }

  // Update is called once per frame
  void Update ()
  {
  }

  public void MusicButtonPressed()
  {
    musicOn = !musicOn;
    UpdateText();

    // The setting is saved right away, so it survives a scene change or quit.
    PlayerPrefs.SetInt("Music", musicOn ? 1 : 0);
    PlayerPrefs.Save();
  }

  void UpdateText()
  {
    if (musicOn)
    {
      musicButtonText.text = "On";
    }
    else
    {
      musicButtonText.text = "Off";
    }
  }

  public void Disclaimer()
  {
    Application.LoadLevel("Disclaimer");
  }

  public void Tutorial()
  {
    Application.LoadLevel("Tutorial");
  }

  public void Credits()
  {
    Social socialObject = (Social)FindObjectOfType(typeof(Social));

    if (socialObject != null)
    {
      socialObject.LogEvent("Viewed Credits");
    }

    Application.LoadLevel("Credits");
  }

  public void Rate()
  {
    Social socialObject = (Social)FindObjectOfType(typeof(Social));

    if (socialObject != null)
    {
      socialObject.Rate();
    }

    // The "Rate" flag is stored even when no Social object is found.
    PlayerPrefs.SetInt("Rate", 1);
    PlayerPrefs.Save();
  }

  public void MainMenu()
  {
    Application.LoadLevel("FrontEnd");
  }
}
