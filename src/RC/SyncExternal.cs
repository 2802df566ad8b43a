/*
 * Sends signed Game Center events to two sync endpoints, and fetches ticker text and an
 * in-app-purchase configuration, all as POST requests created through WWWManager. Each public
 * method builds a parameter dictionary, creates the post and subscribes private handlers to its
 * response events. Every handler first unsubscribes itself, and its partner where one exists, from
 * the post. The ticker handler stores the "ticker" string in CoreDataSocial and raises
 * SyncManager's loaded or failed callback. The IAP handler decrypts the response, reads AppsFlyer
 * attribution, picks the best-ranked "iap_config" entry by country, campaign and adset, and hands
 * it to CoreDataShop.UpdatePurchases.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;
using UnityEngine.Networking;

using RC;
using RC.SDK;
using RC.UI;

using SimpleJSON;

namespace RC
{
	/// <summary>
	/// Keeps no fields. Every request reads static values from CoreDataSync, GameCenterSDK,
	/// AppsFlyerSDK and Language at the moment it is called, so one instance can issue any number
	/// of requests.
	/// </summary>
	public class SyncExternal
	{
        public SyncExternal()
	    {
	    }
        
        /// <summary>
        /// Posts the given name with the Game Center verification fields (player id, public key
        /// url, signature, salt and timestamp) to the jackpot endpoint. The GameCenterSDK values
        /// are read as they stand at call time.
        /// </summary>
        public void SndJackpotEvent( string GameCenterName )
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("name", GameCenterName);
            parameters.Add("user_id", CoreDataSync.service_GCUserID);
            parameters.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
            parameters.Add("signature_base_64", GameCenterSDK.SignatureBase64);
            parameters.Add("salt_base_64", GameCenterSDK.SaltBase64);
            parameters.Add("timestamp", GameCenterSDK.Timestamp.ToString());

            WWWPost post = WWWManager.Instance.NewPOSTRequest("https://rc-sync.example/v2/android/jackpot", parameters, new Dictionary<string, string>());

            // Only the error event is subscribed, and its handler only detaches itself, so this
            // call produces no result for the caller.
            post.WWWResponseWithError += wwwResponseErrorCallbackJeckpotData;
        }

        /// <summary>
        /// Same field set as the jackpot event, posted to the bigfoot endpoint.
        /// </summary>
        public void SndBigfootEvent( string GameCenterName )
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("name", GameCenterName);
            parameters.Add("user_id", CoreDataSync.service_GCUserID);
            parameters.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
            parameters.Add("signature_base_64", GameCenterSDK.SignatureBase64);
            parameters.Add("salt_base_64", GameCenterSDK.SaltBase64);
            parameters.Add("timestamp", GameCenterSDK.Timestamp.ToString());

            WWWPost post = WWWManager.Instance.NewPOSTRequest("https://rc-sync.example/v2/android/bigfoot", parameters, new Dictionary<string, string>());

            post.WWWResponseWithError += wwwResponseErrorCallbackbigfootData;
        }

		// Request a Ticker Data
		public void GetTckrData()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("country", CoreDataSync.service_Country);
			parameters.Add("locale", Language.CurrentLanguage().ToString());

			WWWPost post = WWWManager.Instance.NewPOSTRequest("https://rc-sync.example/v2/android/ticker_json", parameters, new Dictionary<string, string>());
			// Both events are subscribed, and whichever handler runs removes both, so neither
			// stays attached to the post.
			post.WWWResponse += wwwResponseCallbackTickerData;
			post.WWWResponseWithError += wwwResponseErrorCallbackTickerData;
		}

        // Request the IAP config
        public void GetIapData()
        {
            // Uses the overload without parameters, so nothing from this client is sent.
            WWWPost post = WWWManager.Instance.NewPOSTRequest("https://iap-config.example/rovercraft_iap_config.android");
            post.WWWResponse += wwwResponseCallbackIapData;
            post.WWWResponseWithError += wwwResponseErrorCallbackIapData;
        }

        private void wwwResponseCallbackIapData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            // Detaching first means these handlers are removed even when an early return or an
            // exception follows.
            post.WWWResponse -= wwwResponseCallbackIapData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackIapData;
            
            Dictionary<string, object> iapdata = new Dictionary<string, object>();
            try
            {
                // This return also skips the null check after the catch, so a failed download
                // changes no purchases and logs nothing.
                if (!string.IsNullOrEmpty(www.error))
                {
                    return;
                }

                // The body arrives encrypted and is decrypted with the fixed key given here before
                // it is parsed as JSON.
                string iapString = Crypt.CryptUtils.DecryptString(www.bytes, 3735928559ul);
                JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings();
	        	jsonSerializerSetting.NullValueHandling = NullValueHandling.Ignore;
                iapdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(iapString, jsonSerializerSetting);

                if( SplashDevMenu.isLogDebugInfo ) { Debug.Log("SyncExternal.wwwResponseCallbackIapData : " + iapString); }

                // "@" is the value used when attribution is missing. Absent config fields become
                // string.Empty, which never equals "@". So for an organic install only the
                // country-only rule (campaign and adset both empty) can match, unless a config
                // entry literally holds "@".
                string af_status = "@";
                string campaign = "@";
                string adset = "@";
                string country = "@";

                string campaignString = string.Empty;
                string adsetString = string.Empty;
                string countryString = string.Empty;

                Dictionary<string, object> iapCampaign = new Dictionary<string, object>();

                // Attribution is read only when AppsFlyer has stored conversion data. Otherwise
                // campaign and adset stay "@".
                if (!AppsFlyerSDK.ConversionData.Equals(string.Empty))
                {
                    Dictionary<string, object> conversionData = JsonConvert.DeserializeObject<Dictionary<string, object>>(AppsFlyerSDK.ConversionData, jsonSerializerSetting);
                    Dictionary<string, string> appsData = new Dictionary<string, string>();

                    if (conversionData.ContainsKey("conversion_data"))
                    {
                        appsData = (Dictionary<string, string>)conversionData["conversion_data"];
                    }

                    if (appsData.ContainsKey("af_status"))
                    {
                        af_status = appsData["af_status"];
                    }

                    // Campaign and adset are taken only for non-organic installs, even when the
                    // keys are present.
                    if (af_status.Equals("Non-organic"))
                    {
                        if (appsData.ContainsKey("campaign"))
                        {
                            campaign = appsData["campaign"];
                        }

                        if (appsData.ContainsKey("adset"))
                        {
                            adset = appsData["adset"];
                        }
                    }
                }

                country = CoreDataSync.service_Country;

                if( SplashDevMenu.isLogDebugInfo ) { Debug.Log("SyncExternal.wwwResponseCallbackIapData : AppsFlyer country <" + country + "> campaign <" + campaign + "> adset <" + adset + ">"); }

                // Rank of the best entry found so far: -1 none, 0 country only, 1 campaign only, 2
                // country and campaign, 3 campaign and adset, 4 all three. An entry replaces the
                // current pick only if its rank is higher.
                int index = -1;

                if (iapdata.ContainsKey("iap_config"))
                {
                    List<object> IapDataList = ((JArray)iapdata["iap_config"]).ToObject<List<object>>();

                    foreach (var iapData in IapDataList)
                    {
                        Dictionary<string, object> tempIapData = ((JObject)iapData).ToObject<Dictionary<string, object>>();

                        campaignString = tempIapData.ContainsKey("campaign") ? (string)tempIapData["campaign"] : string.Empty;
                        adsetString = tempIapData.ContainsKey("adset") ? (string)tempIapData["adset"] : string.Empty;
                        countryString = tempIapData.ContainsKey("country") ? (string)tempIapData["country"] : string.Empty;

                        if( SplashDevMenu.isLogDebugInfo ) { Debug.Log("SyncExternal.wwwResponseCallbackIapData : Config country <" + countryString + "> campaign <" + campaignString + "> adset <" + adsetString + ">"); }

                        // A full match is the top rank, so the loop stops. Lower ranks keep
                        // scanning. Example: with country "US", campaign "c1" and adset "@", the
                        // entries {campaign:"c1"} and then {country:"US", campaign:"c1"} give rank
                        // 1 and then rank 2. The second entry is kept.
                        if (countryString.Equals(country) && adsetString.Equals(adset) && campaignString.Equals(campaign) && index < 4)
                        {
                            iapCampaign = tempIapData;
                            index = 4;
                            break;
                        }
                        else if (countryString.Equals(string.Empty) && adsetString.Equals(adset) && campaignString.Equals(campaign) && index < 3)
                        {
                            iapCampaign = tempIapData;
                            index = 3;
                        }
                        else if (countryString.Equals(country) && adsetString.Equals(string.Empty) && campaignString.Equals(campaign) && index < 2)
                        {
                            iapCampaign = tempIapData;
                            index = 2;
                        }
                        else if (countryString.Equals(string.Empty) && adsetString.Equals(string.Empty) && campaignString.Equals(campaign) && index < 1)
                        {
                            iapCampaign = tempIapData;
                            index = 1;
                        }
                        else if (countryString.Equals(country) && adsetString.Equals(string.Empty) && campaignString.Equals(string.Empty) && index < 0)
                        {
                            iapCampaign = tempIapData;
                            index = 0;
                        }

                        if( SplashDevMenu.isLogDebugInfo ) { Debug.Log("SyncExternal.wwwResponseCallbackIapData : return code " + index); }
                    }
                }

                // No entry matched, so the current purchases are left unchanged.
                if (index < 0)
                {
                    return;
                }

                // The whole selected entry is passed on, including its country, campaign and adset
                // keys.
                CoreDataShop.UpdatePurchases(iapCampaign); 
            }
            catch(Exception ex)
            {
                // Any failure in decryption, parsing or the casts ends up here. It is logged and
                // then swallowed.
                Debug.LogError(ex.Message);
            }

            // iapdata is null only when deserialization returned null. The ContainsKey call after
            // it then throws, the exception is logged above, and this warning follows.
            if (iapdata != null)
            {
                return;
			}

            Debug.LogWarning("SyncTournament.wwwResponseCallbackIapData : www.text not deserialize to Dictionary");
        }

		private void wwwResponseCallbackTickerData(WWWPost post, WWW www, Dictionary<string, string> specialData)
		{
			post.WWWResponse -= wwwResponseCallbackTickerData;
			post.WWWResponseWithError -= wwwResponseErrorCallbackTickerData;

			Dictionary<string, string> tickerdata = new Dictionary<string, string>();
			try
			{
				JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings();
				jsonSerializerSetting.NullValueHandling = NullValueHandling.Ignore;
				// Expects a flat JSON object of strings. On an exception, tickerdata stays the
				// empty dictionary, which lacks "ticker" and so takes the failure path below.
				tickerdata = JsonConvert.DeserializeObject<Dictionary<string, string>>(www.text, jsonSerializerSetting);
			}
			catch(Exception ex)
			{
				Debug.LogError(ex.Message);
			}

			if (tickerdata != null && tickerdata.ContainsKey("ticker"))
			{
                CoreDataSocial.TickerData = tickerdata["ticker"];
                // The callback is checked for null because it may have no subscribers.
                if (SyncManager.TickerDataLoaded != null)
                {
                    SyncManager.TickerDataLoaded();
                }
				return;
			}

			// Reached when parsing threw, when it returned null, or when the object has no
			// "ticker" key.
			Debug.LogWarning("SyncTournament.wwwResponseCallbackTickerData : www.text not deserialize to Dictionary");
            if (SyncManager.TickerDataLoadFailed != null)
            {
                SyncManager.TickerDataLoadFailed();
            }
		}

		// Cancellation Callback
        private void wwwResponseErrorCallbackbigfootData(WWWPost post, WWW www, Dictionary<string, string> specialData)
       	{
            // A failed bigfoot post is only detached. Nothing is retried or reported.
            post.WWWResponseWithError -= wwwResponseErrorCallbackbigfootData;
       	}

        // Cancellation Callback
        private void wwwResponseErrorCallbackJeckpotData(WWWPost post, WWW www, Dictionary<string, string> specialData)
       	{
            // A failed jackpot post is likewise only detached.
            post.WWWResponseWithError -= wwwResponseErrorCallbackJeckpotData;
       	}

		// Cancellation Callback
		private void wwwResponseErrorCallbackTickerData(WWWPost post, WWW www, Dictionary<string, string> specialData)
		{
			// Only detaches. TickerDataLoadFailed is raised solely from the response handler
			// above, not from here.
			post.WWWResponse -= wwwResponseCallbackTickerData;
			post.WWWResponseWithError -= wwwResponseErrorCallbackTickerData;
		}

        // Cancellation Callback
        private void wwwResponseErrorCallbackIapData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            // Only detaches, so a failed IAP request leaves the shop configuration as it was.
            post.WWWResponse -= wwwResponseCallbackIapData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackIapData;
        }
    }
}
