/*
 * Shows four score boards, one page at a time, and builds one row object per score inside a scroll
 * view. Start sets up the page titles and asks the Social object for Facebook friend data. Each
 * frame, Update runs the fill method for the current page. Once a page has data, that method
 * builds its rows a single time and then clears the createHighScoreObjects latch. Next and
 * Previous destroy the rows, change the page and set the latch again, so the next frame rebuilds
 * the list. Facebook rows also load their avatars through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HighScoreMenu : MonoBehaviour
{
  /// <summary>
  /// The index of each title is a page number, so the order here must match the cases of the switch
  /// in Update.
  /// </summary>
  public List<string> scoreBoardList = new List<string>();
  public Text textLoading;
  public int page;
  public Text scoreBoardText;
  public Transform scrollViewContentPanel;
  public GameObject scoreLayoutPrefab;
  public GameObject scoreLayoutPrefabFB;
  public GameObject scoreScrollBar;
  public GameObject textFacebook;
  public GameObject buttonFacebookLogin;

  bool updatingHighScores;
  /// <summary>
  /// This latch is true when the current page still needs its rows built. Without it, every frame
  /// would destroy and recreate the whole list.
  /// </summary>
  bool createHighScoreObjects;

  HighScoreAPI highScoreAPI;
  Social socialObject;

  /// <summary>
  /// This list tracks the rows that are on screen so they can be destroyed when the page changes or
  /// the list is rebuilt.
  /// </summary>
  List<GameObject> scoreLayoutObjectList;

  // Use this for initialization
  void Start ()
  {
    createHighScoreObjects = true;

    highScoreAPI = GetComponent<HighScoreAPI>();

    scoreBoardList.Add("All time");
    scoreBoardList.Add("Weekly");
    scoreBoardList.Add("Daily");
    scoreBoardList.Add("Friends");
    page = 0;

    scoreBoardText.text = scoreBoardList[page];

    scoreLayoutObjectList = new List<GameObject>();
    // A Social object must already be in the scene, because its methods are called on the next
    // lines.
    socialObject = (Social)FindObjectOfType(typeof(Social));

    // Friend scores are requested here so they may have arrived by the time the user pages to the
    // Facebook board.
    socialObject.GetFacebookFriendsScores();
    socialObject.GetFriendsOnFacebook();

    socialObject.LogEvent("Viewed Highscores");

    // The login controls start hidden, and only the Facebook page turns them back on.
    EnableFacebookControls(false);
  }
		
  // Update is called once per frame
  void Update ()
  {
    if (!highScoreAPI.IsLoading())
    {
      textLoading.enabled = false;
    }

    // The fill method for the current page is called every frame. It does nothing once the latch
    // is false.
    switch (page)
    {
    case 0:
      PopulateHighScores();
      break;
    case 1:
      PopulateHighScoresWeekly();
      break;
    case 2:
      PopulateHighScoresDaily();
      break;
    case 3:
      PopulateHighScoresFacebook();
      break;
    }
  }

  void PopulateHighScores()
  {
    int i = highScoreAPI.GetHighScoreCount();
    // When the count is 0 the latch stays true, so the page keeps retrying every frame until
    // scores arrive.
    if (i > 0 && createHighScoreObjects == true)
    {
      HighScoreAPI.HighScore[] highScores = highScoreAPI.GetHighScores();

      Scrollbar scoreScrollBarScrollbar = scoreScrollBar.GetComponent("Scrollbar") as Scrollbar;
      // The scrollbar is reset to 1, so each rebuilt list starts at the same scroll position.
      scoreScrollBarScrollbar.value = 1.0f;

      DestroyHighScoreList();
      scoreLayoutObjectList = new List<GameObject>();

      int count = 0;
      foreach (HighScoreAPI.HighScore hs in highScores)
      {
        GameObject scoreLayoutObject = (GameObject)Instantiate(scoreLayoutPrefab);

        ScoreLayout scoreLayout = scoreLayoutObject.GetComponent<ScoreLayout>();

        scoreLayout.nameText.text = hs.Name;
        scoreLayout.scoreText.text = hs.ScoreInt.ToString();

        // SetParent keeps the world transform by default, which changes local scale, so the scale
        // is put back to 1 afterwards.
        scoreLayoutObject.transform.SetParent(scrollViewContentPanel);
        scoreLayoutObject.transform.localScale = new Vector3(1,1,1);

        scoreLayoutObjectList.Add(scoreLayoutObject);

        count++;
        // The list is capped at 50 rows. For example, 80 scores give rows for the first 50 only.
        if (count >= 50)
        {
          break;
        }
      }

      createHighScoreObjects = false;
    }
  }

  /// <summary>
  /// This works like PopulateHighScores, but reads the daily count and scores.
  /// </summary>
  void PopulateHighScoresDaily()
  {
    int i = highScoreAPI.GetHighScoreDailyCount();
    if (i > 0 && createHighScoreObjects == true)
    {
      HighScoreAPI.HighScore[] highScores = highScoreAPI.GetHighScoresDaily();

      Scrollbar scoreScrollBarScrollbar = scoreScrollBar.GetComponent("Scrollbar") as Scrollbar;
      scoreScrollBarScrollbar.value = 1.0f;

      DestroyHighScoreList();
      scoreLayoutObjectList = new List<GameObject>();

      int count = 0;
      foreach (HighScoreAPI.HighScore hs in highScores)
      {
        GameObject scoreLayoutObject = (GameObject)Instantiate(scoreLayoutPrefab);

        ScoreLayout scoreLayout = scoreLayoutObject.GetComponent<ScoreLayout>();

        scoreLayout.nameText.text = hs.Name;
        scoreLayout.scoreText.text = hs.ScoreInt.ToString();

        scoreLayoutObject.transform.SetParent(scrollViewContentPanel);
        scoreLayoutObject.transform.localScale = new Vector3(1,1,1);

        scoreLayoutObjectList.Add(scoreLayoutObject);

        count++;
        if (count >= 50)
        {
          break;
        }
      }

      createHighScoreObjects = false;
    }
  }

  /// <summary>
  /// This works like PopulateHighScores, but reads the weekly count and scores.
  /// </summary>
  void PopulateHighScoresWeekly()
  {
    int i = highScoreAPI.GetHighScoreWeeklyCount();
    if (i > 0 && createHighScoreObjects == true)
    {
      HighScoreAPI.HighScore[] highScores = highScoreAPI.GetHighScoresWeekly();

      Scrollbar scoreScrollBarScrollbar = scoreScrollBar.GetComponent("Scrollbar") as Scrollbar;
      scoreScrollBarScrollbar.value = 1.0f;

      DestroyHighScoreList();
      scoreLayoutObjectList = new List<GameObject>();

      int count = 0;
      foreach (HighScoreAPI.HighScore hs in highScores)
      {
        GameObject scoreLayoutObject = (GameObject)Instantiate(scoreLayoutPrefab);

        ScoreLayout scoreLayout = scoreLayoutObject.GetComponent<ScoreLayout>();

        scoreLayout.nameText.text = hs.Name;
        scoreLayout.scoreText.text = hs.ScoreInt.ToString();

        scoreLayoutObject.transform.SetParent(scrollViewContentPanel);
        scoreLayoutObject.transform.localScale = new Vector3(1,1,1);

        scoreLayoutObjectList.Add(scoreLayoutObject);

        count++;
        if (count >= 50)
        {
          break;
        }
      }

      createHighScoreObjects = false;
    }
  }

  void PopulateHighScoresFacebook()
  {
    int i = socialObject.GetFacebookFriendsScoresCount();
    // Rows are built only once both friend scores and friends have been loaded. Until then the
    // latch stays set and this is retried.
    if (i > 0 && socialObject.GetFacebookFriendCount() > 0 && createHighScoreObjects == true)
    {
      Scrollbar scoreScrollBarScrollbar = scoreScrollBar.GetComponent("Scrollbar") as Scrollbar;
      scoreScrollBarScrollbar.value = 1.0f;

      DestroyHighScoreList();
      scoreLayoutObjectList = new List<GameObject>();

      // Friend rows have no 50-row cap.
      foreach (Social.Datum datum in socialObject.FacebookFriendsScores)
      {
        GameObject scoreLayoutObject = (GameObject)Instantiate(scoreLayoutPrefabFB);

        ScoreLayoutFB scoreLayout = scoreLayoutObject.GetComponent<ScoreLayoutFB>();

        scoreLayout.nameText.text = datum.user.name;
        scoreLayout.scoreText.text = datum.score.ToString();

        string avatarURL = socialObject.GetFacebookUserAvatar(datum.user.id);
        // The avatar download is skipped when no avatar URL is known for the user.
        if (avatarURL != string.Empty)
        {
          DownloadProfileImage(scoreLayout.avatarSprite, avatarURL);
        }

        scoreLayoutObject.transform.SetParent(scrollViewContentPanel);
        scoreLayoutObject.transform.localScale = new Vector3(1,1,1);

        scoreLayoutObjectList.Add(scoreLayoutObject);
      }

      createHighScoreObjects = false;
    }

    // This runs every frame on this page, so the login button and text appear whenever the user is
    // not logged in.
    bool enableFacebookControls = !socialObject.IsUserLoggedInToFacebook();
    EnableFacebookControls(enableFacebookControls);
  }

  void DestroyHighScoreList()
  {
    if (scoreLayoutObjectList != null)
    {
      foreach (GameObject scoreLayoutObject in scoreLayoutObjectList)
      {
        Destroy(scoreLayoutObject);
      }
      // Setting the list to null makes a second call do nothing. Callers create a new list before
      // adding rows.
      scoreLayoutObjectList = null;
    }
  }

  void PopulateHighScoresTest()
  {
    if (createHighScoreObjects == true)
    {
      for (int count = 0; count < 30; count++)
      {
        GameObject scoreLayoutObject = (GameObject)Instantiate(scoreLayoutPrefab);

        ScoreLayout scoreLayout = scoreLayoutObject.GetComponent<ScoreLayout>();

        scoreLayout.nameText.text = "Player Test " + count.ToString();
        scoreLayout.scoreText.text = "55" + count.ToString();

        scoreLayoutObject.transform.SetParent(scrollViewContentPanel);
        scoreLayoutObject.transform.localScale = new Vector3(1,1,1);
      }

      createHighScoreObjects = false;
    }
  }

  public void MainMenu()
  {
    Application.LoadLevel("FrontEnd");
  }

  public void Next()
  {
    DestroyHighScoreList();

    EnableFacebookControls(false);

    // The page wraps around. From page 3, the last of four, Next goes to 0.
    if (page < scoreBoardList.Count - 1)
    {
      page++;
    }
    else
    {
      page = 0;
    }

    scoreBoardText.text = scoreBoardList[page];

    createHighScoreObjects = true;
  }

  public void Previous()
  {
    DestroyHighScoreList();

    EnableFacebookControls(false);

    // From page 0, Previous wraps to the last page, which is 3 with four titles.
    if (page > 0)
    {
      page--;
    }
    else
    {
      page = scoreBoardList.Count - 1;
    }

    scoreBoardText.text = scoreBoardList[page];

    createHighScoreObjects = true;
  }

  public void LoginToFacebook()
  {
    if (socialObject != null)
    {
      socialObject.LoginToFacebook();
    }
  }

  void EnableFacebookControls(bool enable)
  {
    buttonFacebookLogin.SetActive(enable);
    textFacebook.SetActive(enable);
  }

  public void DownloadProfileImage(Image sprite, string url)
  {
    // The coroutine runs on this component, so it stops if the menu object is destroyed.
    StartCoroutine(LoadFromWeb(url, sprite));
  }

  IEnumerator LoadFromWeb(string url, Image sprite)
  {
    WWW imageURLWWW = new WWW(url);
    // The coroutine waits here until the request finishes.
    yield return imageURLWWW;

    Texture2D texture = imageURLWWW.texture;
    imageURLWWW.Dispose();
    // The row's image is gone when the user paged away during the download.
    if (texture != null && sprite != null)
    {
      Sprite facebookProfileImageSprite = Sprite.Create(texture, new Rect(0, 0, 50, 50), new Vector2(25, 25));

      sprite.sprite = facebookProfileImageSprite;
      sprite.gameObject.SetActive(true);
    }

    yield return null;
  }
}
