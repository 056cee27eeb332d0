// Stand-in for the Prime31 Twitter plugin's events.
using System;

/// <summary>
/// Both events fire only from the internal Raise calls; Reset clears all handlers.
/// </summary>
public static class TwitterManager
{
    public static event Action<string> loginSucceededEvent;
    public static event Action<bool> tweetSheetCompletedEvent;

    internal static void RaiseLoginSucceeded(string userName)
    {
        if (loginSucceededEvent != null)
        {
            loginSucceededEvent(userName);
        }
    }

    internal static void RaiseTweetSheetCompleted(bool succeeded)
    {
        if (tweetSheetCompletedEvent != null)
        {
            tweetSheetCompletedEvent(succeeded);
        }
    }

    internal static void Reset()
    {
        loginSucceededEvent = null;
        tweetSheetCompletedEvent = null;
    }
}
