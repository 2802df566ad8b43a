/// <summary>
/// Names for analytics events. The strings are what gets sent, so renaming a value splits its data
/// from the data already recorded under the old name.
/// </summary>
public static class AppEventName
{
    /// <summary>
    /// This event is triggered when the user open the application after receiving a small update.
    /// </summary>
    public static readonly string EventInstall = "Install";
    /// <summary>
    /// Event when user buy section upgrade item.
    /// </summary>
    public static readonly string EventBuyUpgradeItem = "BuyUpgradeItem";
    /// <summary>
    /// This event is triggered when the user launches a new level.
    /// </summary>
    public static readonly string EventStartLevel = "StartLevel";
    /// <summary>
    /// This event is triggered when the user complete a level including his result.
    /// (Star count, result for current and nex star)
    /// </summary>
    public static readonly string EventFinishLevel = "FinishLevel";
    /// <summary>
    /// This event is triggered when the user launches a new weekly challenge.
    /// </summary>
    public static readonly string EventStartChallenge = "StartChallenge";
    /// <summary>
    /// This event is triggered when the user complete a weekly challenge race including his result.
    /// </summary>
    public static readonly string EventFinishChallenge = "FinishChallenge";
    /// <summary>
    /// This event is triggered when the user launches a new weekly tournament.
    /// </summary>
    public static readonly string EventStartTournament = "StartTournament";
    /// <summary>
    /// This event is triggered when the user complete a weekly tournament race including his result.
    /// </summary>
    public static readonly string EventFinishTournament = "FinishTournament";
    /// <summary>
    /// This event is triggered when the user buys an in-app purchase, including all the information about the item.
    /// </summary>
    public static readonly string EventBuyIAP = "BuyIAP";
    /// <summary>
    /// This event is triggered when the user starts watching an ad.
    /// </summary>
    public static readonly string EventStartWatchAd = "StartWatchAd";
    /// <summary>
    /// This event is triggered when the user completed watching an ad.
    /// </summary>
    public static readonly string EventFinishWatchAd = "FinishWatchAd";
    /// <summary>
    /// This event is triggered when user wont rewarded by daily bonus
    /// </summary>
    public static readonly string EventUseSpin = "UseSpin";
    /// <summary>
    /// This event is triggered when user open some window. For eg Shop window, Car shop window etc...
    /// </summary>
    public static readonly string EventOpenSomeWindow = "OpenSomeWindow";
    /// <summary>
    /// This event is triggered when user buy motor slot in market.
    /// </summary>
    public static readonly string EventBuyGarageSlot = "BuyGarageSlot";
    /// <summary>
    /// This event is triggered when user set new section item in garage.
    /// </summary>
    public static readonly string EventUseGarage = "UseGarage";
    /// <summary>
    /// Sent with user details.
    /// </summary>
    public static readonly string EventUserInfo = "UserInfo";
    /// <summary>
    /// This event is triggered when user complete watch replay.
    /// </summary>
    public static readonly string EventWatchReplay = "WatchReplay";
    /// <summary>
    /// This event is triggered when user change player profile via ChangeProfileWindow.
    /// </summary>
    public static readonly string EventUserChangeProfile = "UserChangeProfile";
    /// <summary>
    /// This event is triggered when we load user data from cloud save.
    /// last start time/ last finsish level date/ coins/ crystals
    /// </summary>
    public static readonly string EventApplyNewSyncData = "ApplyNewSyncData";
    /// <summary>
    /// This event is triggered when we get data from AppsFlyer.
    /// </summary>
    public static readonly string EventAppsFlyer = "AppsFlyer";
    /// <summary>
    /// This event is triggered when user use chaeckpoint.
    /// </summary>
    public static readonly string EventCheckpointUse = "CheckpointUse";
    /// <summary>
    /// This event is triggered when balance of the coins changed.
    /// </summary>
    public static readonly string EventBalanceChange = "BalanceChange";
    /// <summary>
    /// This event is triggered when balance of the crystals changed.
    /// </summary>
    public static readonly string EventBalanceTokensChange = "BalanceTokensChange";
    /// <summary>
    /// This event is triggered when balance of the tickets changed.
    /// </summary>
    public static readonly string EventBalanceTicketChange = "BalanceTicketChange";
    /// <summary>
    /// This event is triggered when user set/change/remove device notifications.
    /// </summary>
    public static readonly string EventNotification = "Notification";
    /// <summary>
    /// This event is triggered when user unlock achievement.
    /// </summary>
    public static readonly string EventAchievement = "Achievement";
    /// <summary>
    /// This event is triggered when balance of the candies changed.
    /// </summary>
    public static readonly string EventBalanceCandies = "BalanceCandies";
    /// <summary>
    /// This event is triggered when user open chest.
    /// </summary>
    public static readonly string EventChestOpen = "ChestOpen";
    /// <summary>
    /// This event is triggered when player xp changed.
    /// </summary>
    public static readonly string EventXPChange = "XPChange";
    /// <summary>
    /// This event is triggered when user use tiket to win price.
    /// </summary>
    public static readonly string EventUseTiket = "UseTiket";
    /// <summary>
    /// Unlike the other names, this value keeps the "Event" prefix inside the string itself.
    /// </summary>
    public static readonly string EventGDPR = "EventGDPR";
}
