using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using Soomla.Profile;

/// <summary>
/// Keeps one instance alive across scene loads and routes Soomla Profile events to queued posts,
/// friend lists and the upload notifier.
/// </summary>
public class Social : MonoBehaviour {

    /// <summary>
    /// One score entry from the scores JSON; property names must match the JSON keys for JsonReader
    /// to fill them.
    /// </summary>
    public class Datum
    {
        public User user { get; set; }
        public int score { get; set; }
        public Application application { get; set; }
    }

    public class Application
    {
        public string name { get; set; }
        public string id { get; set; }
    }

    public class User
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Top-level shape of a scores response: the entries sit under "data".
    /// </summary>
    public class RootScoreObject
    {
        public List<Datum> data { get; set; }
    }

    private static Social instance = null;

    private string facebookMessage;
    private string facebookCaption;
    private string twitterMessage;
    private string twitterCaption;

    private bool postToFacebook;
    private bool postToTwitter;
    private bool actionCompleted;

    private GameObject currentGameObject;

    private List<UserProfile> facebookUserProfiles;
    private List<Datum> facebookFriendsScores;

    private int facebookScore;

    private bool appActivated;

    private void Awake()
    {
        //Make sure this object doesn't get destroyed
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // The duplicate is destroyed with its GameObject.
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {

        // Must run before the event handlers below can receive anything and before any IsLoggedIn
        // check.
        SoomlaProfile.Initialize();

        //Register the events.
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLoginCancelled += OnLoginCancelled;

        ProfileEvents.OnSocialActionFinished += OnSocialActionFinished;
        ProfileEvents.OnSocialActionCancelled += OnSocialActionCancelled;
        ProfileEvents.OnSocialActionFailed += OnSocialActionFailed;
        ProfileEvents.OnGetContactsFinished += OnGetContactsFinished;

        postToFacebook = false;
        postToTwitter = false;
        facebookUserProfiles = new List<UserProfile>();
        facebookFriendsScores = new List<Datum>();

        // Only logged if FB is already initialised; otherwise LogEvent drops it silently.
        LogEvent("fb_mobile_activate_app");
    }
	
	// Update is called once per frame
	void Update () {
	 
	}


    public void Test1()
    {
        GetFacebookFriendsScores();
    }

    public void Test2()
    {
        MessageFriendsOnFacebook();
    }

    public void LogEvent(string eventName) 
    {
        // ActivateApp is called at most once, on the first event after FB initialises; events
        // before that are dropped, not queued.
        if (!appActivated && FB.IsInitialized)
        {
            FB.ActivateApp();
            appActivated = true;
        }

        if (appActivated)
        {
            FB.AppEvents.LogEvent(eventName);           
        }    
    }

    public bool GetActionCompleted() 
    {
        return actionCompleted;
    }

    #region Functions

    public bool IsUserLoggedInToFacebook()
    {
        return SoomlaProfile.IsLoggedIn(Provider.FACEBOOK);
    }

    //Opens external browser and rates the game on the current platform
    public void Rate()
    {
        SoomlaProfile.OpenAppRatingPage();
        LogEvent("fb_mobile_rate");
    }

    public void GetFriendsOnFacebook()
    {
        // Clears the list before the first page; OnGetContactsFinished then appends each page.
        facebookUserProfiles = new List<UserProfile>();
        SoomlaProfile.GetContacts(Provider.FACEBOOK, true);
    }

    //Posts a score to the user's Facebook timeline
    public void PostFacebookScore(int score)
    {
        // Only posts scores higher than the last one seen, e.g. with 1200 stored, 1100 is skipped
        // and 1500 is sent.
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK) && score > facebookScore)
        {
            facebookScore = score;

            Dictionary<string, string> query = new Dictionary<string, string>();
            query["score"] = score.ToString();

            // The callback parses the response and overwrites facebookScore with data[0].score if
            // the response has any entries.
            FB.API("/me/scores", Facebook.HttpMethod.POST, ScoreRequestCallback, query);
        }
    }

    //Requests the user's Facebook score
    public void GetFacebookScore()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            FB.API("/me/scores?fields=user,score", Facebook.HttpMethod.GET, ScoreRequestCallback, null);
        }
    }
    
    //Requests the current user's Facebook friends' scores
    public void GetFacebookFriendsScores()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            FB.API("/YOUR_FACEBOOK_APP_ID/scores?fields=user,application,score", Facebook.HttpMethod.GET, FriendsScoreRequestCallback, null);
            // Cleared after the request is sent; this is safe only because the callback arrives
            // later, on a later frame.
            facebookFriendsScores = new List<Datum>();
        }
    }

    //Callback method for Facebook Score Result
    private void ScoreRequestCallback(FBResult result)
    {
        print("Social.cs - Score Post Result: " + result.Text);
        //result.Text is a serialisation of type RootScoreObject
        RootScoreObject root = JsonReader.Deserialize<RootScoreObject>(result.Text);
        // An empty data list leaves facebookScore unchanged.
        if (root != null && root.data != null && root.data.Count > 0)
        {
            facebookScore = root.data[0].score;
        }

    }

    //Callback method for Facebook Friend Score Result
    private void FriendsScoreRequestCallback(FBResult result)
    {
        print("Social.cs - Score Post Result: " + result.Text);
        //result.Text is a serialisation of type RootScoreObject
        RootScoreObject root = JsonReader.Deserialize<RootScoreObject>(result.Text);
        if (root == null || root.data == null)
            return;

        // Appends to the list cleared in GetFacebookFriendsScores, so two overlapping requests can
        // add duplicates.
        foreach (Datum friend in root.data)
        {
            facebookFriendsScores.Add(friend);
        }
    }

    public void MessageFriendsOnFacebook()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            try
            {
                SoomlaProfile.Invite(Provider.FACEBOOK, "Come and drift with me!", null);
            }
            catch (System.Exception)
            {
            }                                   
        }    
    }


    void appRequestCallback(FBResult result)
    {
        if (result != null)
        {
            var responseObject = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
            object obj = 0;
            if (responseObject.TryGetValue("cancelled", out obj))
            {

            }
            else if (responseObject.TryGetValue("request", out obj))
            {
            }
        }
    }

    //Like the game on Facebook
    public void LikeOnFacebook()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            SoomlaProfile.Like(Provider.FACEBOOK, "YOUR_FACEBOOK_PAGE_ID");
        }
    }


    //Upload an image texture to Facebook
    public void UploadImageToFacebook(string message, string fileName, Texture2D texture)
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            SoomlaProfile.UploadImage(Provider.FACEBOOK, message, fileName, texture);
        }
    }

    //Upload a screenshot to users Facebook feed
    public void UploadScreenshotToFacebook(string title, string message, GameObject gameObject = null)
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            SoomlaProfile.UploadCurrentScreenShot(this, Provider.FACEBOOK, title, message);
            currentGameObject = gameObject;
        }
        LogEvent("Shared Custom Car to Facebook");
    }

    //Post the information to Facebook
    public void PostToFacebook(string message, string caption)
    {
        // The post is stored and replayed from OnLoginFinished; a second call before login
        // finishes overwrites the stored message.
        if (!SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            facebookMessage = message;
            facebookCaption = caption;
            postToFacebook = true;
            LoginToFacebook();

            return;
        }

        // Reset before posting so callers can poll GetActionCompleted until a finished, cancelled
        // or failed event sets it.
        actionCompleted = false;

        SoomlaProfile.UpdateStory(Provider.FACEBOOK, message, "Street Drift 86", caption, "Addictive and fast paced drift racing game", "https://social.example/pages/street-drift-86", "https://cdn.example/street-drift-86/share.png");

        
        LogEvent("Shared Score to Facebook");
    }

    //Posts the information to Twitter
    public void PostToTwitter(string message, string caption)
    {
        // Twitter keeps its own pending text, apart from a pending Facebook post.
        if (!SoomlaProfile.IsLoggedIn(Provider.TWITTER))
        {
            twitterMessage = message;
            twitterCaption = caption;
            postToTwitter = true;
            LoginToTwitter();

            return;
        }

        SoomlaProfile.UpdateStory(Provider.TWITTER, message, "Street Drift 86", caption, "Addictive and fast paced drift racing game", "https://social.example/pages/street-drift-86", "https://cdn.example/street-drift-86/share.png");
        
        LogEvent("Shared Score to Twitter");

    }

    //Login to Facebook from the web
    public void LoginToFacebook()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
            return;

        SoomlaProfile.Login(Provider.FACEBOOK);
    }

    //Logout from Facebook
    public void LogoutFromFacebook()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            SoomlaProfile.Logout(Provider.FACEBOOK);
        }
    }

    //Login to Twitter from the web
    public void LoginToTwitter()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.TWITTER))
            return;

        SoomlaProfile.Login(Provider.TWITTER);
    }

    //Logout from Twitter
    public void LogoutFromTwitter()
    {
        if (SoomlaProfile.IsLoggedIn(Provider.TWITTER))
        {
            SoomlaProfile.Logout(Provider.TWITTER);
        }
    }

    //On Login to social media platform we can start doing something
    //We can post to facebook was we wanted to do before logging into Facebook
    //Similar for Twitter
    public void OnLoginFinished(UserProfile userProfileJson, string payload)
    {
        // Each flag is cleared before its call, so a post whose provider is still logged out queues
        // again and waits for that provider's login.
        if (postToFacebook)
        {
            postToFacebook = false;
            PostToFacebook(facebookMessage, facebookCaption);
        }

        if (postToTwitter)
        {
            postToTwitter = false;
            PostToTwitter(twitterMessage, twitterCaption);
        }

        // Runs for any provider's login, Twitter included.
        GetFriendsOnFacebook();
        GetFacebookFriendsScores();
    }

    //User cancelled logging into social
    public void OnLoginCancelled(Provider provider, string payload)
    {
        actionCompleted = true;
    }

    //Social action finished executing, notify the waiting object of a finished image upload
    public void OnSocialActionFinished(Provider provider, SocialActionType actionType, string payload)
    {
        // Only image uploads notify the waiting object; it receives UploadComplete and is then
        // released.
        if (actionType == SocialActionType.UPLOAD_IMAGE)
        {
            if (currentGameObject != null)
            {
                currentGameObject.SendMessage("UploadComplete");
            }
            currentGameObject = null;
        }
        // Set for every action type so pollers never wait forever.
        actionCompleted = true;
    }

    //User cancelled a social action
    public void OnSocialActionCancelled(Provider provider, SocialActionType actionType, string payload)
    {
        actionCompleted = true;
    }

    //Social action failed upload image broadcast to failed to upload image, then mark the action completed
    public void OnSocialActionFailed(Provider provider, SocialActionType actionType, string payload, string extra)
    {
        if (actionType == SocialActionType.UPLOAD_IMAGE)
        {
            if (currentGameObject != null)
            {
                // The object registered by UploadScreenshotToFacebook receives UploadFailed
                // instead of UploadComplete.
                currentGameObject.SendMessage("UploadFailed");
            }
            currentGameObject = null;
        }
        actionCompleted = true;
    }

    public List<UserProfile> FacebookUserProfiles { get { return facebookUserProfiles;} }

    public int GetFacebookFriendCount()
    { 
        return facebookUserProfiles.Count;
    }

    public List<Datum> FacebookFriendsScores { get { return facebookFriendsScores; } }

    public int GetFacebookFriendsScoresCount()
    {
        return facebookFriendsScores.Count;
    }


    public void OnGetContactsFinished(Provider provider, SocialPageData<UserProfile> userProfiles, string payload)
    {
        //Add this page of Facebook Friends to the list and request the next page if there is one
        foreach (UserProfile profile in userProfiles.PageData)
        {
            facebookUserProfiles.Add(profile);
        }

        // Pages are fetched one after another; false asks for the next page instead of restarting.
        if (userProfiles.HasMore)
        {
            SoomlaProfile.GetContacts(Provider.FACEBOOK, false);
        }
    }

    //Returns the user avatar
    public string GetFacebookUserAvatar(string id)
    {
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
        {
            UserProfile current = SoomlaProfile.GetStoredUserProfile(Provider.FACEBOOK);

            // The logged-in user's own id is checked first because the contacts list holds only
            // friends.
            if (id == current.ProfileId)
            {
                return current.AvatarLink;
            }

            foreach (UserProfile user in facebookUserProfiles)
            {
                if (user.ProfileId == id)
                {
                    return user.AvatarLink;
                }
            }
        }

        // An empty string means not logged in or the id is not found.
        return string.Empty;
    }

    #endregion

}
