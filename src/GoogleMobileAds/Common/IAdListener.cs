/*
 * Interface for raising ad lifecycle notifications: load success or failure, opening, closing,
 * closed, and leaving the app.
 */
using GoogleMobileAds.Api;
 
namespace GoogleMobileAds.Common
{
    internal interface IAdListener
    {
        void FireAdLoaded();

        void FireAdFailedToLoad(string message);

        void FireAdOpened();

        void FireAdClosing();

        void FireAdClosed();

        void FireAdLeftApplication();
    }
}
