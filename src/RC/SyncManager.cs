/*
 * Keeps the player's saved profile in step with a remote sync server through one persistent Unity
 * object, and passes tournament, planet leaderboard, ticker, jackpot, Bigfoot and purchase-config
 * calls on to two helper objects. Init clones the given prefab once, stores the clone as the
 * instance, builds the helpers and runs profileCheck. profileCheck POSTs to profile_check, and the
 * "status" field of the reply picks a POST to profile_sync ("sync") or to profile_merge ("merge").
 * Shared flags gate each step: syncIsActive marks a request in flight, profile_synchronization
 * allows periodic sends, profileCanSynchronized holds the sync setting, and gameWasBlocked tracks
 * the lock screen. When the signed-in user changes, the old user's data is stored locally and the
 * new user's saved data is restored. Unlocking the game reloads scene 0.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine.SceneManagement;
using System;
using RC.SDK;
using RC.UI;
using RC.DataItem;


namespace RC
{
  /// <summary>
  /// The static wrappers below only act once WasInit is true, so callers may use them before Init
  /// or after the object is disabled and nothing happens.
  /// </summary>
  public class SyncManager : BaseSDKManager
  {
    // The information provided can be sent to the server.
    // This information can be used to access the server.                        
    public const string SYNC_SERVER = "https://rc-sync.example/v2/android/"; //Server

    public const string IAP_CONFIG_SERVER = "https://s3.amazonaws.com/config.example/rovercraft_iap_config.android";

    /// <summary>
    /// Default passed to the stored-setting helper; 1 means sync is on.
    /// </summary>
    public const int IS_SYNC_ENABLED_DEFAULT = 1;

    /// <summary>
    /// Starts at -1. The getter passes it by reference to the helper, and the setter overwrites it
    /// with the helper's return value.
    /// </summary>
    static int isSyncEnabledCache = -1;
    public static bool IsSyncEnabled
    {
      get { return RC2.RC2Utill.GetBool("isSyncEnabled", IS_SYNC_ENABLED_DEFAULT, ref isSyncEnabledCache); }
      set { isSyncEnabledCache = RC2.RC2Utill.SetBool("isSyncEnabled", value); }
    }

    /// <summary>
    /// Member names serve as JSON keys: CallbackKey.status.ToString() yields "status".
    /// </summary>
    private enum CallbackKey
    {
      none,
      status
    }

    /// <summary>
    /// The values are bit flags 2 and 4, but they are only ever assigned and compared one at a time
    /// in wwwResponseCallbackCheck.
    /// </summary>
    enum SyncState
    {
      None = 0,
      Send = 1 << 1,    //2
      Merge = 1 << 2   //4    
    }

    #region --SingleTone--
    /// <summary>
    /// Minimum gap in seconds between periodic sends in SendDataToServer.
    /// </summary>
    private const float syncPeriod = 120f; //Sec
    /// <summary>
    /// Set only after a successful sync or merge reply; until then profile_synchronization is
    /// false, so the default value is never compared.
    /// </summary>
    private DateTime lastSyncTime;

    /// <summary>
    /// Chosen by the status field of the last profile_check reply.
    /// </summary>
    private SyncState syncState = SyncState.None;
    /// <summary>
    /// True after a successful sync or merge reply. Periodic sends need it, and a user switch or
    /// any failure clears it.
    /// </summary>
    private bool profile_synchronization = false;
    /// <summary>
    /// Copy of IsSyncEnabled taken in InitSyncManager and ForceSync. exceptionSyncAction clears it,
    /// and every reply handler returns early while it is false.
    /// </summary>
    private bool profileCanSynchronized = false;
    /// <summary>
    /// Makes blockingTheGame and unblockingTheGame idempotent, so the lock screen opens and the
    /// scene reloads at most once per lock.
    /// </summary>
    private bool gameWasBlocked = false;
    /// <summary>
    /// Set before each regular request and cleared first thing in every reply and error handler;
    /// profileCheck and SendDataToServer refuse to start while it is true.
    /// </summary>
    private bool syncIsActive = false;

    private SyncTournament syncTournament;
    private SyncExternal syncExternal;

    private static SyncManager instanceCache;

    /// <summary>
    /// Private, so instances come only from Instantiate in Init.
    /// </summary>
    private SyncManager()
    {
    }

    public static SyncManager Instance
    {
      get { return instanceCache; }
    }

    public static bool WasInit
    {
      get
      {
        // InitWasSuccess is set at the end of InitSyncManager and cleared in OnDisable.
        if (Instance != null && Instance.InitWasSuccess) return true;
        return false;
      }
    }
    #endregion

    /// <summary>
    /// Only the first call has any effect. The clone, not the passed prefab, becomes the instance,
    /// and later calls are ignored even with a different prefab.
    /// </summary>
    public static void Init(SyncManager syncManager)
    {
      if (instanceCache == null)
      {
        SyncManager mSyncManager = (SyncManager)Instantiate(syncManager);
        instanceCache = mSyncManager;

        Instance.InitSyncManager();
      }
    }

    /// <summary>
    /// Periodic entry point; the 120-second rule in SendDataToServer decides whether anything is
    /// sent.
    /// </summary>
    public static void SendDataToSrv()
    {
      if (WasInit) Instance.SendDataToServer();
    }

    /// <summary>
    /// Re-reads the sync setting and runs a full profile check.
    /// </summary>
    public static void StartForceSync()
    {
      if(WasInit)Instance.ForceSync();
    }

    public static void SendTournamentData(string GameCenterName, string GameCenterID, int mileage, string rover)
    {
      if (WasInit && Instance.syncTournament != null) Instance.syncTournament.SendTrnData(GameCenterName, GameCenterID, mileage, rover);
    }

    public static void GetTournamentData()
    {
      if (WasInit && Instance.syncTournament != null) Instance.syncTournament.GetTrnData();
    }

    /// <summary>
    /// These start as no-op delegates, so they hold a callable value before any listener is added.
    /// </summary>
    public static Action TournamentDataLoaded = new Action(() => { });
    public static Action TournamentDataLoadFailed = new Action(() => { });

    public static void SendJackpotEvent()
    {
      // Both event senders need GameCenterManager initialised, because the user name is read from
      // it.
      if (WasInit && GameCenterManager.WasInit && Instance.syncExternal != null) Instance.syncExternal.SndJackpotEvent(GameCenterManager.Instance.GetUserName());
    }

    public static void SendBigfootEvent()
    {
      if (WasInit && GameCenterManager.WasInit && Instance.syncExternal != null) Instance.syncExternal.SndBigfootEvent(GameCenterManager.Instance.GetUserName());
    }

    public static void GetTickerData()
    {
      if (WasInit && Instance.syncExternal != null) Instance.syncExternal.GetTckrData();
    }

    public static void GetIapData()
    {
      if (WasInit && Instance.syncExternal != null) Instance.syncExternal.GetIapData();
    }

    public static Action TickerDataLoaded = new Action(() => { });
    public static Action TickerDataLoadFailed = new Action(() => { });

    public static void SendPlanetBoardData(string GameCenterName, string GameCenterID, int planetID, int mileage, bool useTime, double time, string rover)
    {
      if (WasInit && Instance.syncTournament != null) Instance.syncTournament.SendPlanetBoardData(GameCenterName, GameCenterID, planetID, mileage, useTime, time, rover);
    }

    public static Action<int> PlanetLeaderboardDataLoaded = new Action<int>((planetID) => { });
    public static Action<int> PlanetLeaderboardLoadFailed = new Action<int>((planetID) => { });

    public static void GetPlanetsBoardData(int planetID)
    {
      if (WasInit && Instance.syncTournament != null) Instance.syncTournament.GetPlanetBoardData(planetID);
    }

    /// <summary>
    /// The helpers must exist before profileCheck and GetIapData run. Subscribing to
    /// ConnectWasSuccess makes each later successful sign-in run another profile check.
    /// </summary>
    public void InitSyncManager()
    {
      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("SyncManager.InitSyncManager : " + "SyncManager init");
      syncTournament = new SyncTournament();
      syncExternal = new SyncExternal();

      syncIsActive = false;

      profileCanSynchronized = IsSyncEnabled;

      profileCheck();

      // The purchase config is requested at startup even when profile sync is off.
      syncExternal.GetIapData();

      // Needed because unblockingTheGame reloads scene 0; without it this object would be
      // destroyed by that reload.
      DontDestroyOnLoad(gameObject);
      InitWasSuccess = true;

      GameCenterSDK.ConnectWasSuccess += GCWasConnected;
    }

    // Immediately send data to the server
    public void ForceSync()
    {
      // Re-reading the setting also turns syncing back on after exceptionSyncAction cleared
      // profileCanSynchronized, provided the setting is still enabled.
      profileCanSynchronized = IsSyncEnabled;
      profileCheck();
    }

    /// <summary>
    /// Function that sends data to the server.
    /// </summary>
    public void SendDataToServer()
    {
      if (syncIsActive)
      {
        Debug.LogWarning("SyncManager.SendDataToServer : " + "sync already active");
        return;
      }
      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("RSyncManager.SendDataToServer : " + "DateTime.UtcNow: " + DateTime.UtcNow + " lastSyncTime: " + lastSyncTime + " profile_synchronization: " + profile_synchronization);

      // The strict > means exactly 120 s is not enough. Example: last success at 12:00:00; a call
      // at 12:01:30 gives 90 s and sends nothing, and a call at 12:02:01 gives 121 s and sends.
      if (profile_synchronization && (DateTime.UtcNow - lastSyncTime).TotalSeconds > syncPeriod)
      {
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.SendDataToServer : " + "start sending data to server");

        sendDataToServer();
      }
      else
      {
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.SendDataToServer : " + "data not sending");
      }
    }

    /// <summary>
    ///  Function to check that everything works correctly.
    /// </summary>
    public void DevelopSyncForTesting()
    {
      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("SyncManager.DevelopSyncForTesting : " + "Start profile checking");

      // Runs the same user-switch logic and profile_check POST as profileCheck, but skips the
      // tutorial, game-state and busy checks. The reply handler still stops early if
      // profileCanSynchronized is false.
      string gCUserID = CoreDataSync.service_GCUserID;
      string oldGCUserID = CoreDataSync.service_OldGCUserID;

      checkingOfChangeGCProfile(gCUserID, oldGCUserID);

      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("SyncManager.DevelopSyncForTesting : " + "GameCenterManager was init");
      Dictionary<string, string> dictPost = new Dictionary<string, string>();
      dictPost.Add("last_sync_id", CoreDataSync.service_lastSyncID.ToString());
      dictPost.Add("device_id", CoreDataSync.service_DeviceID);
      dictPost.Add("user_id", gCUserID);

      WWWPost post = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "profile_check",  dictPost, new Dictionary<string, string>());
      post.WWWResponse += wwwResponseCallbackCheck;
      post.WWWResponseWithError += wwwResponseErrorCallbackCheck;
    }
    public string DeveloperGetUserInfo()
    {
      // Lines are joined with CRLF, and "NULL" appears when no tournament seed has been stored.
      string userInfo = "UserInfo: by game version " + CoreDataSync.service_GVer + "\r\n" +
        " user_id:      <" + CoreDataSync.service_GCUserID + ">\r\n" +
        " user_name:    <" + CoreDataSync.service_GCUserName + ">\r\n" +
        " last_user_id: <" + CoreDataSync.service_OldGCUserID + ">\r\n" +
        " device_id:    <" + CoreDataSync.service_DeviceID + ">\r\n" +
        " last_sync_id: <" + CoreDataSync.service_lastSyncID + ">\r\n" +
        " last_trn_seed:<" + PlayerPrefs.GetString("TournamentTodaySeed", "NULL") + ">";
      return userInfo;
    }

    /// <summary>
    /// Calls sendDataToServer directly, bypassing the busy check and the 120-second period.
    /// </summary>
    public void DeveloperSendDatatoserver()
    {
      sendDataToServer();
    }

    private void OnDisable()
    {
      // Clearing InitWasSuccess turns every static wrapper into a no-op. instanceCache stays set,
      // so Init will not create another copy.
      GameCenterSDK.ConnectWasSuccess -= GCWasConnected;
      InitWasSuccess = false;
    }

    private void profileCheck()
    { //Check profile for synchronization
      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("SyncManager.profileCheck : " + "Start profile checking");

      //Used to prevent calling synchronization
      if (!PlayerPrefs.HasKey("splashTutorial_2"))
      {
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.profileCheck : " + "tutorial not compleate, not syncing!");
        return;
      }
      // No sync during these play states, because a profile switch or merge locks the screen and
      // reloads scene 0.
      if (CoreData.gameState == CoreData.GameState.criticalAltitude ||
         CoreData.gameState == CoreData.GameState.finish ||
         CoreData.gameState == CoreData.GameState.fuelEmpty ||
         CoreData.gameState == CoreData.GameState.gameRuning ||
         CoreData.gameState == CoreData.GameState.pause ||
         CoreData.gameState == CoreData.GameState.pilotDown ||
         CoreData.gameState == CoreData.GameState.restart ||
         CoreData.gameState == CoreData.GameState.restartFromCheckpoint ||
         CoreData.gameState == CoreData.GameState.returnToGame ||
         CoreData.gameState == CoreData.GameState.timeIsOwer)
      {
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.profileCheck : " + "CoreData.gameState: " + CoreData.gameState + " not syncing!");
        return;
      }
      if (syncIsActive)
      {
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.profileCheck : " + "sync already active, not syncing!");
        return;
      }

      if (GameCenterManager.WasInit)
      {
        string gCUserID = CoreDataSync.service_GCUserID;
        string oldGCUserID = CoreDataSync.service_OldGCUserID;

        // An ID of length 0 or 1 counts as invalid, and Game Center authentication is requested
        // again. If that connection raises ConnectWasSuccess, GCWasConnected repeats this check.
        if (gCUserID.Length <= 1)
        {
          Debug.LogWarning("SyncManager.profileCheck : " + "GameCenterID is incorrect <" + gCUserID + ">");
          GameCenterSDK.AuthenticateGC();//Reconnect
          return;
        }
        // The local profile switch happens before the setting check, so profiles are swapped per
        // user even when sync is off.
        checkingOfChangeGCProfile(gCUserID, oldGCUserID);

        if (!profileCanSynchronized) return;

        // Set before the POST so that another check arriving while this one waits returns early.
        syncIsActive = true;

        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.profileCheck : " + "GameCenterManager was init");
        Dictionary<string, string> dictPost = new Dictionary<string, string>();
        dictPost.Add("last_sync_id", CoreDataSync.service_lastSyncID.ToString());
        dictPost.Add("device_id", CoreDataSync.service_DeviceID);
        dictPost.Add("user_id", gCUserID);

        WWWPost post = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "profile_check",  dictPost, new Dictionary<string, string>());
        post.WWWResponse += wwwResponseCallbackCheck;
        post.WWWResponseWithError += wwwResponseErrorCallbackCheck;
      }
      else
      {
        Debug.LogWarning("SyncManager.profileCheck : " + "GameCenterManager not init");
      }
    }

    /// <summary>
    /// Acts only when the old ID is non-empty and differs from the new one. Example: AllGCUserID is
    /// ["A","B"], old is "B", new is "A". B's data is written to GCUserDataBy_1, the data is
    /// cleared, and A's data from GCUserDataBy_0 is applied. If the new user is not in the list,
    /// the game keeps the cleared data.
    /// </summary>
    private void checkingOfChangeGCProfile(string newGCUserID, string oldGCUserID)
    {
      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("SyncManager.checkingOfChangeGCProfile : " + "checking old and new GameCenter profile; old-<" + oldGCUserID + "> new-<" + newGCUserID + ">");

      if (!oldGCUserID.Equals(newGCUserID) && !oldGCUserID.Equals(string.Empty))
      {
        //Save progress about profile
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.checkingOfChangeGCProfile : " + "OldGCUserID not equals GCUserID, start replacing data");

        List<string> users = new List<string>(PlayerPrefsX.GetStringArray("AllGCUserID"));
        int oldUserIndex = users.IndexOf(oldGCUserID);
        // Computed before the old ID may be appended. Appending does not shift existing entries,
        // so this index stays valid.
        int newUserIndex = users.IndexOf(newGCUserID);

        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.checkingOfChangeGCProfile : " + "oldUserIndex: " + oldUserIndex);
        if (oldUserIndex >= 0)
        {
          PlayerPrefs.SetString("GCUserDataBy_" + oldUserIndex, CoreDataSync.GetJSonSyncData(oldGCUserID).ToJSon());
        }
        else
        {
          users.Add(oldGCUserID);
          // The old ID was not in the list, so after Add it sits at the last index. Example: with
          // two entries it is saved to GCUserDataBy_2, and the grown list is then stored.
          PlayerPrefs.SetString("GCUserDataBy_" + users.IndexOf(oldGCUserID), CoreDataSync.GetJSonSyncData(oldGCUserID).ToJSon());
          PlayerPrefsX.SetStringArray("AllGCUserID", users.ToArray());
        }

        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.checkingOfChangeGCProfile : " + "newUserIndex: " + newUserIndex);

        // Locking comes before clearing and applying data, and the unlock at the end reloads scene
        // 0 so the scenes rebuild from the swapped profile.
        blockingTheGame();
        profile_synchronization = false;

        // Clean the data.
        CoreDataSync.ClearSyncData();

        //Analytics
        Analytics.Instance.LogEventUserChangeProfile(oldGCUserID, newGCUserID, (newUserIndex >= 0));

        //Sync data game profile.
        if (newUserIndex >= 0)
        {
          var newProfileJSon = PlayerPrefs.GetString("GCUserDataBy_" + newUserIndex);
          if (SplashDevMenu.isLogDebugInfo)
            Debug.Log("SyncManager.checkingOfChangeGCProfile : " + "stProfileJSon: " + newProfileJSon);
          SyncDataPacket syncDataPacket = new SyncDataPacket(newProfileJSon);
          CoreDataSync.ApplyNewData(syncDataPacket, false);
        }
        unblockingTheGame();
      }
      else
      {
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.checkingOfChangeGCProfile : " + "OldGCUserID equals GCUserID, not replacing data");
      }

      // Recorded in every case, so a first run with an empty old ID only stores the current user.
      CoreDataSync.service_OldGCUserID = newGCUserID; //Save last user
    }

    /// <summary>
    /// Sends the local profile with the user ID and the Game Center identity signature fields. The
    /// game stays locked until the merge reply or exceptionSyncAction unlocks it.
    /// </summary>
    private void mergeData()
    {
      syncIsActive = true;
      blockingTheGame();
      Dictionary<string, string> dictPost = new Dictionary<string, string>();
      dictPost.Clear();
      dictPost.Add("device_id", CoreDataSync.service_DeviceID);
      dictPost.Add("profile", CoreDataSync.GetJSonSyncData().ToJSon());
      dictPost.Add("user_id", CoreDataSync.service_GCUserID);

      // Game Center identity signature data.
      dictPost.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
      dictPost.Add("signature_base_64", GameCenterSDK.SignatureBase64);
      dictPost.Add("salt_base_64", GameCenterSDK.SaltBase64);
      dictPost.Add("timestamp", GameCenterSDK.Timestamp.ToString());

      WWWPost post = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "profile_merge",  dictPost, new Dictionary<string, string>());
      post.WWWResponse += wwwResponseCallbackMerge;
      post.WWWResponseWithError += wwwResponseErrorCallbackMerge;
    }

    /// <summary>
    /// Shows the sync screen and posts only the device ID and profile JSON. The screen is hidden by
    /// a complete sync reply or by exceptionSyncAction.
    /// </summary>
    private void sendDataToServer()
    {
      syncIsActive = true;
      showSyncSendDataScreen();

      Dictionary<string, string> dictPost = new Dictionary<string, string>();
      dictPost.Clear();
      dictPost.Add("device_id", CoreDataSync.service_DeviceID);
      dictPost.Add("profile", CoreDataSync.GetJSonSyncData().ToJSon());

      WWWPost post = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "profile_sync",  dictPost, new Dictionary<string, string>());
      post.WWWResponse += wwwResponseCallbackSync;
      post.WWWResponseWithError += wwwResponseErrorCallbackSync;
    }

    #region --GC Callback--
    void GCWasConnected()
    {
      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("SyncManager.GCWasConnected : " + "game center was connected");
      profileCheck();
    }
    #endregion

    #region --Callbacks For WWW Requests--
    //Check profile responses
    private void wwwResponseCallbackCheck(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
      // Detaches both handlers from this post so neither runs again for it.
      post.WWWResponse -= wwwResponseCallbackCheck;
      post.WWWResponseWithError -= wwwResponseErrorCallbackCheck;

      // The busy flag is cleared before the setting check, so a disabled sync cannot leave it set.
      syncIsActive = false;

      if (!profileCanSynchronized) return;

      Dictionary<string, object> data = JSONExtention.convertJSonToDict(www.text);
      // A body that does not parse as a JSON object takes the failure path and disables sync.
      if (data == null)
      {
        exceptionSyncAction(www);
        return;
      }
      string stateString;
      // "sync" maps to Send, "merge" maps to Merge, and any other value maps to None, which does
      // nothing. A reply with no status key only logs a warning.
      if (data.ContainsKey(CallbackKey.status.ToString()))
      {
        stateString = System.Convert.ToString(data[CallbackKey.status.ToString()]);
        if (stateString.Equals("sync")) syncState = SyncState.Send;
        else if (stateString.Equals("merge")) syncState = SyncState.Merge;
        else syncState = SyncState.None;
      }
      else
      {
        Debug.LogWarning("SyncManager.wwwResponseCallbackCheck : " + "Callback json not contains " + CallbackKey.status + " key;");
        return;
      }

      if (SplashDevMenu.isLogDebugInfo)
        Debug.Log("SyncManager.wwwResponseCallbackCheck : " + "Sync state: " + syncState);
      switch (syncState)
      {
        case SyncState.None: { } break;
        case SyncState.Merge:
          {
            mergeData();
          }
          break;
        case SyncState.Send:
          {
            sendDataToServer();
          }
          break;
        default: { } break;
      }
    }
    //Sync responses
    private void wwwResponseCallbackSync(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
      post.WWWResponse -= wwwResponseCallbackSync;
      post.WWWResponseWithError -= wwwResponseErrorCallbackSync;

      syncIsActive = false;

      if (!profileCanSynchronized) return;

      // A reply here only restarts the timer once both last_sync_id and last_sync_data are
      // present. A value that Convert.ToUInt64 cannot parse throws.
      Dictionary<string, object> data = JSONExtention.convertJSonToDict(www.text);
      if (data == null)
      {
        exceptionSyncAction(www);
        return;
      }

      ulong lastSyncId;
      if (data.ContainsKey("last_sync_id"))
      {
        lastSyncId = System.Convert.ToUInt64(data["last_sync_id"]);
        Debug.LogWarning("SyncManager.wwwResponseCallbackSync : " + "Callback json last_sync_id: <" + lastSyncId + ">");
      }
      else
      {
        Debug.LogWarning("SyncManager.wwwResponseCallbackSync : " + "Callback json not contains last_sync_id key;");
        return;
      }

      string lastSyncData;
      if (data.ContainsKey("last_sync_data"))
      {
        lastSyncData = System.Convert.ToString(data["last_sync_data"]);
        Debug.LogWarning("SyncManager.wwwResponseCallbackSync : " + "Callback json last_sync_data: <" + lastSyncData + ">");
      }
      else
      {
        Debug.LogWarning("SyncManager.wwwResponseCallbackSync : " + "Callback json not contains last_sync_data key;");
        return;
      }
      // Example: a reply with last_sync_id 42 stores 42, and the next profile_check sends it as
      // last_sync_id.
      CoreDataSync.service_lastSyncID = lastSyncId;
      CoreDataSync.service_lastSyncData = lastSyncData;

      // Enables periodic sends; SendDataToServer then waits syncPeriod from this moment.
      profile_synchronization = true;
      lastSyncTime = DateTime.UtcNow;

      hideSyncSendDataScreen();
    }
    //Merge responses
    private void wwwResponseCallbackMerge(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
      post.WWWResponse -= wwwResponseCallbackMerge;
      post.WWWResponseWithError -= wwwResponseErrorCallbackMerge;

      syncIsActive = false;
      if (!profileCanSynchronized) return;
      Dictionary<string, object> data = JSONExtention.convertJSonToDict(www.text);
      if (data == null)
      {
        exceptionSyncAction(www);
        return;
      }

      string profileJSon;
      if (data.ContainsKey("profile"))
      {
        profileJSon = System.Convert.ToString(data["profile"]);
        if (SplashDevMenu.isLogDebugInfo)
          Debug.Log("SyncManager.wwwResponseCallbackMerge : " + "Callback json profile: <" + profileJSon + ">");
        // The server's profile replaces the local data. The unlock that follows reloads scene 0,
        // so the game restarts on the merged data.
        SyncDataPacket syncDataPacket = new SyncDataPacket(profileJSon);
        CoreDataSync.ApplyNewData(syncDataPacket, false);
        unblockingTheGame();
        profile_synchronization = true;
      }
      else
      {
        Debug.LogWarning("SyncManager.wwwResponseCallbackMerge : " + "Callback json not contains profile key;");
        // Unlocks without setting profile_synchronization, so periodic sends stay off.
        unblockingTheGame();
        return;
      }
      // Reached only when the profile key was present.
      lastSyncTime = DateTime.UtcNow;
    }

    //Check profile responses
    private void wwwResponseErrorCallbackCheck(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
      post.WWWResponse -= wwwResponseCallbackCheck;
      post.WWWResponseWithError -= wwwResponseErrorCallbackCheck;

      syncIsActive = false;

      // Only a non-empty error string disables sync. Otherwise the handler just frees the busy
      // flag.
      if (www.error != null && !www.error.Equals(string.Empty))
      {
        exceptionSyncAction(www);
      }
    }
    //Merge responses
    private void wwwResponseErrorCallbackMerge(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
      post.WWWResponse -= wwwResponseCallbackMerge;
      post.WWWResponseWithError -= wwwResponseErrorCallbackMerge;

      syncIsActive = false;

      if (www.error != null && !www.error.Equals(string.Empty))
      {
        exceptionSyncAction(www);
      }
    }
    //Sync responses
    private void wwwResponseErrorCallbackSync(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
      post.WWWResponse -= wwwResponseCallbackSync;
      post.WWWResponseWithError -= wwwResponseErrorCallbackSync;

      syncIsActive = false;

      if (www.error != null && !www.error.Equals(string.Empty))
      {
        exceptionSyncAction(www);
      }
    }

    //Working with exception
    private void exceptionSyncAction(WWW www)
    {
      // Closes both screens and clears both sync flags. Periodic sends stop until a sync or merge
      // reply succeeds again, and reply handlers stop until ForceSync re-reads the setting. If the
      // game was locked, the unlock also reloads scene 0.
      unblockingTheGame();
      hideSyncSendDataScreen();
      profile_synchronization = false;
      profileCanSynchronized = false;

      if (www != null)
      {
        // Reading the response can throw, so any exception is logged instead of escaping the
        // handler.
        try
        {
          Debug.LogWarning("SyncManager.exceptionSyncAction : " + "Exception! www.text: " + www.text + " www.error: " + www.error);
        }
        catch (Exception e)
        {
          Debug.LogWarning("SyncManager.exceptionSyncAction : " + "Exception: " + e.Message);
        }
      }
      else
      {
        Debug.LogWarning("SyncManager.exceptionSyncAction : " + "Exception!");
      }
    }

    //Logic for blocking and unblocking game.
    private void blockingTheGame()
    {
      if (gameWasBlocked) return;
      // The lock screen opens only when a SplashController exists, but the flag is set either way.
      if (SplashController.Instance != null) SplashController.Instance.splashLockScreen.OpenSplash();
      gameWasBlocked = true;
    }

    private void unblockingTheGame()
    {
      if (!gameWasBlocked) return;
      if (SplashController.Instance != null) SplashController.Instance.splashLockScreen.CloseSplash();
      gameWasBlocked = false;

      // Runs only when a lock was actually released, because the early return skips it otherwise.
      SceneManager.LoadScene(0);

    }

    //Data sending process screen show and hide.
    private void showSyncSendDataScreen()
    {
      // Both screen helpers do nothing when no SplashController exists.
      if (SplashController.Instance != null) SplashController.Instance.splashSyncScreen.OpenSplash();
    }
    private void hideSyncSendDataScreen()
    {
      if (SplashController.Instance != null) SplashController.Instance.splashSyncScreen.CloseSplash();
    }
    #endregion
  }
}
