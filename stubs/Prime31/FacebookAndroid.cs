// Stand-in for the Prime31 Facebook plugin's calls: a local session; login always succeeds and a
// share prints what it would post. Events come on the next frame, as from the device.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
    static bool loggedIn;

    public static void init(bool flag)
    {
        Debug.Log("FacebookAndroid: init(" + flag + ") (stand-in, local session)");
    }

    public static void loginWithReadPermissions(string[] permissions)
    {
        loggedIn = true;
        Debug.Log("FacebookAndroid: logged in with read permissions " + string.Join(", ", permissions));
        UnityEngine.Engine.nextFrame.Add(FacebookManager.RaisePreLoginSucceeded);
    }

    public static bool isSessionValid()
    {
        return loggedIn;
    }

    public static void showFacebookShareDialog(Dictionary<string, object> parameters)
    {
        List<string> parts = new List<string>();
        foreach (KeyValuePair<string, object> pair in parameters)
        {
            parts.Add(pair.Key + "=\"" + pair.Value + "\"");
        }
        Debug.Log("FacebookAndroid: would share " + string.Join(" ", parts));
        Dictionary<string, object> shared = new Dictionary<string, object>(parameters);
        UnityEngine.Engine.nextFrame.Add(() => FacebookManager.RaiseShareDialogSucceeded(shared));
    }

    internal static void Reset()
    {
        loggedIn = false;
    }
}
