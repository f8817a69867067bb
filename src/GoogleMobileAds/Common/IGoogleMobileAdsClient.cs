/*
 * Two interfaces for platform ad clients. The banner client is created with a unit id, size and
 * position, then loaded, shown, hidden and destroyed. The interstitial client is created with a
 * unit id, then loaded, checked with IsLoaded, shown and destroyed.
 */
using GoogleMobileAds.Api;
 
namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        void LoadAd(AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }

    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        bool IsLoaded(); 

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
