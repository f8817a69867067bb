using UnityEngine;
using System;


//The class used to communicate between the Unity runtime and the UAP host application
public static class WindowsGateway
{
    //Actions that can be invoked by Unity in UAP
    public static Action OnActionShowAdvert = () =>
    {

    };
    public static Action OnActionHideAdvert = () =>
    {

    };
    public static Action OnActionShowAdvertFullscreen = () =>
    {

    };
    public static Action OnActionLoadAdvertFullscreen = () =>
    {

    };
    public static Action OnActionGameUnlocked = () =>
    {

    };
    public static Action OnActionUnlockGame = () =>
    {

    };

    //Actions that can be invoked by UAP in Unity
    public static Action UnityOnActionUnlockGame = () =>
    {

    };
    public static Action UnityOnActionGameUnlocked = () =>
    {

    };
    public static Action OnActionRate = () =>
    {

    };
    public static Action OnActionLoginToFacebook = () =>
    {

    };

    /// <summary>
    /// Provided by the host application; with no subscriber the unlock counts as not purchased.
    /// </summary>
    public static event System.Func<bool> hasPurchasedGameUnlock;

    public static bool HasPurchasedUnlock()
    {
        if (hasPurchasedGameUnlock != null) return hasPurchasedGameUnlock();
        return false;
    }

    //Methods to retreive results after running the actions in UAP
    //The windows store wants to keep the offline functionality of the application in place that's why we're doing the below

    public static void UnlockGame()
    {
        // This calls only the host's handler; the result comes back through GameUnlocked.
        OnActionUnlockGame();
    }

    public static void GameUnlocked(bool unlocked)
    {
        // A false result is ignored, so no callback fires for a failed or cancelled unlock.
        if (unlocked)
        {
            UnityOnActionGameUnlocked();
        }
    }
}
