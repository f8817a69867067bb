/*
 * Enums for where a banner sits on screen and for a user's gender; AdPosition values are explicit
 * integers.
 */
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5
    }

    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
