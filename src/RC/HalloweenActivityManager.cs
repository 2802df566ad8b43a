/*
 * Holds a single persistent instance that requests Halloween tournament data from a sync server
 * and posts a player's result. Init clones the given prefab once, keeps it across scene loads and
 * sets InitWasSuccess. The static SendData and GetTournamentData do nothing until that has
 * happened. A fetch posts the locale and, when available, the Game Center ID. The JSON reply is
 * parsed into HalloweenTournamentData, and DataLoaded is raised; a failed parse or request raises
 * DataLoadFailed instead. The response handlers detach themselves from the request on either
 * outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using RC.UI;
using RC.SDK;
using RC.Level;
using System;

namespace RC
{
    /// <summary>
    /// Менеджер активностей Halloween, контролирует все ивенты связанные с турнирами, будет накапливать в себе все активности
    /// </summary>
    public class HalloweenActivityManager : BaseSDKManager
    {
        /// <summary>
        /// These static events start as empty delegates. The null checks before invoking them only
        /// matter if a subscriber sets them to null.
        /// </summary>
        public static Action DataLoaded = () => { };
        public static Action DataLoadFailed = () => { };

        // Шаблон URL
        public const string SYNC_SERVER = "https://sync.game.example/android/";

        public HalloweenTournament HalloweenTournamentData = null;
        /// <summary>
        /// Set once by Init and never cleared in this class.
        /// </summary>
        private static HalloweenActivityManager instanceCache;

        private HalloweenActivityManager() { }

        //--------------------------------
        public static HalloweenActivityManager Instance
        {
            get
            {
                return instanceCache;
            }
        }
        //--------------------------------
        public static bool WasInit
        {
            get
            {
                // Requires both an instance and a completed InitHalloweenActivityManager.
                if (Instance != null && Instance.InitWasSuccess)
                    return true;
                return false;
            }
        }
        //--------------------------------
        public static void Init(HalloweenActivityManager activityManager)
        {
            // A second Init is ignored, even when it is given a different prefab.
            if (instanceCache == null)
            {
                // Instantiate clones the passed object, and the clone, not the argument, becomes
                // the instance.
                HalloweenActivityManager gb = (HalloweenActivityManager)UnityEngine.MonoBehaviour.Instantiate((HalloweenActivityManager)activityManager);
                instanceCache = gb;
                Instance.InitHalloweenActivityManager();
            }
        }
        //--------------------------------
        public static void SendData(int result)
        {
            if (WasInit)
            {
                Instance.SendTrnData(result);
            }
        }
        public static void GetTournamentData()
        {
            if (WasInit)
            {
                Instance.GetTrnData();
            }
        }
        //--------------------------------
        public void InitHalloweenActivityManager()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("HalloweenActivityManager.InitHalloweenActivityManager");
            
            DontDestroyOnLoad(gameObject);

            InitWasSuccess = true;            
        }
        //--------------------------------
        public void GetTrnData()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("HalloweenActivityManager.GetTrnData : GameCenterManager was init");

            Dictionary<string, string> param = new Dictionary<string, string>();
            // The locale is always sent. gc_id is added only when GameCenterManager is
            // initialized.
            param.Add("locale", CoreDataSync.service_Country);

            if (GameCenterManager.WasInit)
            {
                param.Add("gc_id", GameCenterManager.Instance.GetUserID());
            }

            // Both handlers are attached right after the request is created. Each callback
            // receives the post object and detaches both handlers from it.
            WWWPost www = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "halloween_event", param, new Dictionary<string, string>());
            www.WWWResponse += wwwResponseCallbackTournamentData;
            www.WWWResponseWithError += wwwResponseErrorCallbackTournamentData;
        }
        //--------------------------------
        public void SendTrnData(int result)
        {
            // The result is posted with the Game Center identity verification fields. gc_id and
            // user_id both come from service_GCUserID.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("locale", CoreDataSync.service_Country);
            param.Add("name", CoreDataSync.service_GCUserName);
            param.Add("gc_id", CoreDataSync.service_GCUserID);
            param.Add("result", result.ToString());

            param.Add("user_id", CoreDataSync.service_GCUserID);
            param.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
            param.Add("signature_base_64", GameCenterSDK.SignatureBase64);
            param.Add("salt_base_64", GameCenterSDK.SaltBase64);            
            param.Add("timestamp", GameCenterSDK.Timestamp.ToString());

            {
                WWWPost www = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "halloween_event_result", param, new Dictionary<string, string>());
                // Only an error handler is attached, so a successful reply is not read here.
                www.WWWResponseWithError += wwwResponseErrorSendTournamentData;
            }
        }

        //--------------------------------
        private void wwwResponseCallbackTournamentData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackTournamentData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;

            HalloweenTournament tournament = JsonConvert.DeserializeObject<HalloweenTournament>(www.text);
            // A null parse result counts as a failure and leaves the previous
            // HalloweenTournamentData in place.
            if (tournament == null)
            {
                Debug.LogWarning("HalloweenActivityManager.wwwResponseCallbackTournamentData : www.text not deserialize to HalloweenTournament");
                if (DataLoadFailed != null)
                {
                    DataLoadFailed();
                }
                return;
            }

            // The data is replaced before DataLoaded fires, so listeners can read it from the
            // instance.
            HalloweenTournamentData = tournament;

            if (DataLoaded != null)
            {
                DataLoaded();
            }
        }
        //--------------------------------
        private void wwwResponseErrorCallbackTournamentData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackTournamentData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;

            if (DataLoadFailed != null)
            {
                DataLoadFailed();
            }
        }
        //--------------------------------
        private void wwwResponseErrorSendTournamentData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            // Only detaches the handler. There is no retry and no event when sending fails.
            post.WWWResponseWithError -= wwwResponseErrorSendTournamentData;            
        }

    }
}
