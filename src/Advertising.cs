/*
 * Keeps one persistent Google Mobile Ads controller alive across scenes. Awake keeps the first
 * instance and discards copies. Start builds a hidden top banner on Android or iOS, and other
 * scripts then toggle it with ShowAdvert and HideAdvert. Interstitials follow a two-step order:
 * LoadFullScreenAdvert requests one, and a later ShowFullScreenAdvert displays it only if loading
 * has finished. On any other platform neither ad object is created, so each public call falls
 * through its null check and does nothing.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Advertising : MonoBehaviour {
	
	/// <summary>
	/// Stays null on unsupported platforms and after HideAdvertAndDestroy; each method that touches
	/// it checks for null first.
	/// </summary>
	private BannerView bannerView;
	/// <summary>
	/// Replaced on each CreateFullScreenAdvert call; null before the first call and on unsupported
	/// platforms.
	/// </summary>
	private InterstitialAd fullscreenView;
	
	// Only one instance of this game object should ever be in existance
	private static Advertising instance = null;
		
	// Use this for initialization
	void Awake()
	{
		// The first instance survives scene loads. Later copies remove their own object, so
		// only one keeps driving the ads.
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
        bannerView = null;
        fullscreenView = null;
		// Only Android and iOS get a banner; the early return skips event wiring and loading and
		// leaves bannerView null.
		if(Application.platform == RuntimePlatform.Android)
		{
        	bannerView = new BannerView("YOUR_ANDROID_BANNER_AD_UNIT_ID",AdSize.Banner, AdPosition.Top);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			bannerView = new BannerView("YOUR_IOS_BANNER_AD_UNIT_ID",AdSize.Banner, AdPosition.Top);
		}
		else
		{
			return;	
		}
        // Register for ad events.
        bannerView.AdLoaded += HandleAdLoaded;
        bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        bannerView.AdOpened += HandleAdOpened;
        bannerView.AdClosing += HandleAdClosing;
        bannerView.AdClosed += HandleAdClosed;
        bannerView.AdLeftApplication += HandleAdLeftApplication;

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        // The banner keeps loading in the background but is hidden at once, so nothing appears
        // until ShowAdvert is called.
        bannerView.Hide();
    }

    // Update is called once per frame
    void Update()
    {
    }
		
	public void CreateFullScreenAdvert()
	{
        // The previous interstitial is destroyed before a new one is built, so at most one exists
        // at a time. On an unsupported platform this still clears it, and the return below leaves
        // the field null.
        if (fullscreenView != null)
        {
            fullscreenView.Destroy();
            fullscreenView = null;
        }
		if(Application.platform == RuntimePlatform.Android)
		{
			fullscreenView = new InterstitialAd("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			fullscreenView = new InterstitialAd("YOUR_IOS_INTERSTITIAL_AD_UNIT_ID");
		}
		else
		{
			return;	
		}
		// Register for ad events.
		fullscreenView.AdLoaded += HandleAdLoadedFullscreen;
		fullscreenView.AdFailedToLoad += HandleAdFailedToLoadFullscreen;
		fullscreenView.AdOpened += HandleAdOpenedFullscreen;
		fullscreenView.AdClosing += HandleAdClosingFullscreen;
		fullscreenView.AdClosed += HandleAdClosedFullscreen;
		fullscreenView.AdLeftApplication += HandleAdLeftApplicationFullscreen;
		
		AdRequest request = new AdRequest.Builder().Build();
		fullscreenView.LoadAd(request);
		print("Created fullscreen ad");
	}
		
    /// <summary>
    /// Shows the advert.
    /// </summary>
    public void ShowAdvert()
    {
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }

    /// <summary>
    /// Hides the advert.
    /// </summary>
    public void HideAdvert()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    /// <summary>
    /// Hides the advert and destroy.
    /// </summary>
    public void HideAdvertAndDestroy()
    {
        // Start runs only once and nothing else here builds a banner, so after this ShowAdvert and
        // HideAdvert do nothing.
        if (bannerView != null)
        {
            HideAdvert();
            bannerView.Destroy();
            bannerView = null;
        }
    }
	
	/// <summary>
	/// Loads the full screen advert.
	/// </summary>
	public void LoadFullScreenAdvert()
	{
		// Each call discards any interstitial that is still loading or was loaded but not shown,
		// and starts a fresh request.
		CreateFullScreenAdvert();
	}

    /// <summary>
    /// Returns true only when an interstitial exists and IsLoaded reports it ready. False covers
    /// both cases: no request was ever made, or the request has not finished loading.
    /// </summary>
    public bool ShowFullScreenAdvert() 
	{
        if (fullscreenView != null)
        {
            if (fullscreenView.IsLoaded())
            {
                fullscreenView.Show();
                print("Show fullscreen ad");
                return true;
            }
            else
            {
                print("Fullscreen ad not loaded");
                return false;
            }
        }
        return false;
	}
	
	
	/// <summary>
	/// The banner and fullscreen event handlers only print to the log, so no game logic reacts to
	/// loads, failures or clicks.
	/// </summary>
	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	
	private void HandleAdClosing(object sender, System.EventArgs args)
	{
		print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}	
	
	//Fullscreen advert
	public void HandleAdLoadedFullscreen(object sender, System.EventArgs args)
	{
		print("Fullscreen HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoadFullscreen(object sender, AdFailedToLoadEventArgs args)
	{
		print("Fullscreen HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpenedFullscreen(object sender, System.EventArgs args)
	{
		print("Fullscreen HandleAdOpened event received");
	}
	
	private void HandleAdClosingFullscreen(object sender, System.EventArgs args)
	{
		print("Fullscreen HandleAdClosing event received");
	}
	
	public void HandleAdClosedFullscreen(object sender, System.EventArgs args)
	{
		print("Fullscreen HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplicationFullscreen(object sender, System.EventArgs args)
	{
		print("Fullscreen HandleAdLeftApplication event received");
	}
}
