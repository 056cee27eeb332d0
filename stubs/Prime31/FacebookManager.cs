// Stand-in for the Prime31 Facebook plugin's events.
using System;
using System.Collections.Generic;

/// <summary>
/// Events fire only through the internal Raise calls, and Reset drops every subscriber.
/// </summary>
public static class FacebookManager
{
    public static event Action preLoginSucceededEvent;
    public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;

    internal static void RaisePreLoginSucceeded()
    {
        if (preLoginSucceededEvent != null)
        {
            preLoginSucceededEvent();
        }
    }

    // Answers with the parameters that were shared.
    internal static void RaiseShareDialogSucceeded(Dictionary<string, object> shared)
    {
        if (shareDialogSucceededEvent != null)
        {
            shareDialogSucceededEvent(shared);
        }
    }

    internal static void Reset()
    {
        preLoginSucceededEvent = null;
        shareDialogSucceededEvent = null;
    }
}
