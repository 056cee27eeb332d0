// Stand-in for the Prime31 Twitter plugin's calls: a local session; login always succeeds and a
// status update prints what it would tweet. Events come on the next frame, as from the device.
using System;
using UnityEngine;

public static class TwitterAndroid
{
    static bool loggedIn;

    public static void init(string consumerKey, string consumerSecret)
    {
        Debug.Log("TwitterAndroid: init (stand-in, local session)");
    }

    public static void showLoginDialog()
    {
        loggedIn = true;
        Debug.Log("TwitterAndroid: logged in");
        // The local session has no account name.
        UnityEngine.Engine.nextFrame.Add(() => TwitterManager.RaiseLoginSucceeded(""));
    }

    public static bool isLoggedIn()
    {
        return loggedIn;
    }

    public static void postStatusUpdate(string status)
    {
        Debug.Log("TwitterAndroid: would tweet \"" + status + "\"");
        UnityEngine.Engine.nextFrame.Add(() => TwitterManager.RaiseTweetSheetCompleted(true));
    }

    internal static void Reset()
    {
        loggedIn = false;
    }
}
