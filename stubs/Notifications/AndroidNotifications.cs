// Stand-in for the Simple Android Notifications plug-in (Android-prefixed names): nothing is
// shown off-device; notifications are recorded in static lists a test can read (Scheduled holds
// the pending ones, a new one replacing any with the same Id; Cancelled the cancelled ids).
// Engine.Reset clears both.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidNotificationIcon
{
    Message
}

public class AndroidNotificationParams
{
    public int Id;
    public TimeSpan Delay;
    public string Title;
    public string Message;
    public string Ticker;
    public bool Sound;
    public bool Vibrate;
    public bool Light;
    public AndroidNotificationIcon SmallIcon;
    public Color SmallIconColor;
    public string LargeIcon;
}

public static class AndroidNotificationManager
{
    public static readonly List<AndroidNotificationParams> Scheduled = new List<AndroidNotificationParams>();
    public static readonly List<int> Cancelled = new List<int>();

    static AndroidNotificationManager()
    {
        Engine.Resetting += () =>
        {
            Scheduled.Clear();
            Cancelled.Clear();
        };
    }

    public static void SendCustom(AndroidNotificationParams notificationParams)
    {
        Scheduled.RemoveAll(n => n.Id == notificationParams.Id);
        Scheduled.Add(notificationParams);
        Debug.Log("AndroidNotificationManager: scheduled " + notificationParams.Id + " in " + notificationParams.Delay + ": " + notificationParams.Message);
    }

    public static void Cancel(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Cancelled.Add(id);
    }

    public static void CancelAll()
    {
        foreach (AndroidNotificationParams n in Scheduled)
        {
            Cancelled.Add(n.Id);
        }
        Scheduled.Clear();
    }
}
