// Stand-in for the KTPlay community SDK (global KTPlay, KTAccountManager and friends): the
// service is unavailable off-device, so it reports disabled and not logged in, and a login or
// nickname change calls back with an error.
using UnityEngine;

public class KTUser
{
}

public class KTError
{
    public int code;
    public string description;
}

public class KTPlayRewardsItem
{
    public string typeId;
    public long value;
}

public class KTPlayReward
{
    public System.Collections.ArrayList items = new System.Collections.ArrayList();
}

public class KTPlay
{
    public delegate void BoolDelegate(bool value);
    public delegate void VoidDelegate();
    public delegate void RewardsDelegate(KTPlayReward reward);

    private static BoolDelegate availabilityChanged;
    private static BoolDelegate activityStatusChanged;
    private static VoidDelegate viewDidAppear;
    private static VoidDelegate viewDidDisappear;
    private static VoidDelegate soundStart;
    private static VoidDelegate soundStop;
    private static RewardsDelegate didDispatchRewards;
    private static bool notificationEnabled;

    public static void SetAvailabilityChangedDelegate(BoolDelegate d)
    {
        availabilityChanged = d;
    }

    public static void SetActivityStatusChangedDelegate(BoolDelegate d)
    {
        activityStatusChanged = d;
    }

    public static void SetViewDidAppearDelegate(VoidDelegate d)
    {
        viewDidAppear = d;
    }

    public static void SetViewDidDisappearDelegate(VoidDelegate d)
    {
        viewDidDisappear = d;
    }

    public static void SetSoundStartDelegate(VoidDelegate d)
    {
        soundStart = d;
    }

    public static void SetSoundStopDelegate(VoidDelegate d)
    {
        soundStop = d;
    }

    public static void SetDidDispatchRewardsDelegate(RewardsDelegate d)
    {
        didDispatchRewards = d;
    }

    public static bool IsEnabled()
    {
        return false;
    }

    public static void Show()
    {
        Debug.Log("KTPlay: Show (not available off-device)");
    }

    public static void SetNotificationEnabled(bool enabled)
    {
        notificationEnabled = enabled;
    }
}

public class KTAccountManager
{
    public delegate void LoginStatusChangeDelegate(bool isLoggedIn, KTUser user);
    public delegate void UserDelegate(KTUser user, KTError error);

    private static LoginStatusChangeDelegate loginStatusChanged;

    public static void SetLoginStatusChangeDelegate(LoginStatusChangeDelegate d)
    {
        loginStatusChanged = d;
    }

    public static bool isLoggedIn()
    {
        return false;
    }

    public static void LoginWithGameUser(string gameUserId, UserDelegate callback)
    {
        callback(null, Unavailable());
    }

    public static void SetNickname(string nickname, UserDelegate callback)
    {
        callback(null, Unavailable());
    }

    private static KTError Unavailable()
    {
        return new KTError { code = -1, description = "KTPlay is not available off-device" };
    }
}
