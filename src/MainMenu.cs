/*
 * Runs the front-end menu: it fades out a white overlay, quits on Escape and loads the scene for
 * each button.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
  public SpriteRenderer fade;
  public GameObject fadeLayer;
  public float fadeAlpha = 1.5f;
  public bool tutorial = true;

  // Use this for initialization
  void Start ()
  {
    // If no "Tutorial" key has been saved, it defaults to 1, so the tutorial path is used.
    tutorial = PlayerPrefs.GetInt("Tutorial", 1) == 1 ? true : false;
  }

  // Update is called once per frame
  void Update ()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      Application.Quit();
    }

    if (fadeAlpha > 0.0f)
    {
      // From 1.5, alpha drops 2 per second and reaches 0 after about 0.75 seconds.
      fadeAlpha -= Time.deltaTime * 2.0f;

      fade.color = new Color(1.0f, 1.0f, 1.0f, fadeAlpha);
    }
    else
    {
      // The fade layer is turned off once, after the fade finishes.
      if (fadeLayer.activeSelf == true)
      {
        fadeLayer.SetActive(false);
      }
    }
  }

  public void StartGame()
  {
    if (tutorial)
    {
      Application.LoadLevel("Disclaimer");
    }
    else
    {
      Application.LoadLevel("Custom"); 
    }
  }

  public void HighScoreMenu()
  {
    Application.LoadLevel("HighScoreMenu");
  }

  public void ShopMenu()
  {
    Application.LoadLevel("ShopMenu");
  }

  public void OptionsMenu()
  {
    Application.LoadLevel("OptionsMenu");
  }
}
