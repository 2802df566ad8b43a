using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using RC.DataItem;
using RC.SDK;
using RC.UI;

namespace RC
{
	/// <summary>
	/// Sends tournament and planet results to the sync server and loads the boards back into
	/// CoreDataSocial, raising SyncManager's loaded or failed events. Each handler detaches
	/// itself from its post once it runs.
	/// </summary>
	public class SyncTournament
	{
		private const string PLANET_ID = "planet_id";

		public SyncTournament()
		{
		}

		public void SendTrnData(string gcName, string gcId, int mileage, string roverJson)
		{
			Dictionary<string, string> parameters = resultParameters(gcName, gcId, roverJson);
			parameters.Add("result", mileage.ToString());

			WWWPost post = WWWManager.Instance.NewPOSTRequest(SyncManager.SYNC_SERVER + "tournament_result", parameters, new Dictionary<string, string>());
			post.WWWResponseWithError += wwwResponseErrorCallbackSendData;
		}

		public void GetTrnData()
		{
			WWWPost post = WWWManager.Instance.NewPOSTRequest(SyncManager.SYNC_SERVER + "tournament", requestParameters(), new Dictionary<string, string>());
			post.WWWResponse += wwwResponseCallbackTournamentData;
			post.WWWResponseWithError += wwwResponseErrorCallbackTournamentData;
		}

		public void SendPlanetBoardData(string gcName, string gcId, int planetID, int mileage, bool useTime, double time, string rover)
		{
			Dictionary<string, string> parameters = resultParameters(gcName, gcId, rover);
			parameters.Add(PLANET_ID, planetID.ToString());
			parameters.Add("mileage", mileage.ToString());
			// A time is only a result for a finished run; otherwise the board ranks by distance.
			parameters.Add("use_time", useTime ? "1" : "0");
			parameters.Add("time", time.ToString(CultureInfo.InvariantCulture));

			WWWPost post = WWWManager.Instance.NewPOSTRequest(SyncManager.SYNC_SERVER + "planet_board_result", parameters, new Dictionary<string, string>());
			post.WWWResponseWithError += wwwResponseErrorCallbackSendData;
		}

		public void GetPlanetBoardData(int planetID)
		{
			Dictionary<string, string> parameters = requestParameters();
			parameters.Add(PLANET_ID, planetID.ToString());

			// The planet id rides along in specialData, so the answer knows its board.
			WWWPost post = WWWManager.Instance.NewPOSTRequest(SyncManager.SYNC_SERVER + "planet_board", parameters,
				new Dictionary<string, string> { { PLANET_ID, planetID.ToString() } });
			post.WWWResponse += wwwResponseCallbackPlanetBoardData;
			post.WWWResponseWithError += wwwResponseErrorCallbackPlanetBoardData;
		}

		/// <summary>
		/// The player id the results are sent under: the Game Center id, else the device id (as
		/// the game modes send them).
		/// </summary>
		private static string playerID()
		{
			string id = GameCenterManager.WasInit ? GameCenterManager.Instance.GetUserID() : string.Empty;
			return string.IsNullOrEmpty(id) ? SystemInfo.deviceUniqueIdentifier : id;
		}

		private static Dictionary<string, string> requestParameters()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("locale", CoreDataSync.service_Country);
			// The board answers the player's own place for this id.
			parameters.Add("gc_id", playerID());
			return parameters;
		}

		private static Dictionary<string, string> resultParameters(string gcName, string gcId, string rover)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("locale", CoreDataSync.service_Country);
			parameters.Add("name", gcName);
			parameters.Add("gc_id", gcId);
			parameters.Add("user_id", gcId);
			parameters.Add("rover", rover ?? string.Empty);
			// Game Center identity proof, as the other signed reports send it.
			parameters.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
			parameters.Add("signature_base_64", GameCenterSDK.SignatureBase64);
			parameters.Add("salt_base_64", GameCenterSDK.SaltBase64);
			parameters.Add("timestamp", GameCenterSDK.Timestamp.ToString());
			return parameters;
		}

		private static T deserialize<T>(string text) where T : class
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(text, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				return null;
			}
		}

		private void wwwResponseCallbackTournamentData(WWWPost post, WWW www, Dictionary<string, string> specialData)
		{
			post.WWWResponse -= wwwResponseCallbackTournamentData;
			post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;

			TournamentData tournamentData = deserialize<TournamentData>(www.text);
			if (tournamentData == null)
			{
				Debug.LogWarning("SyncTournament.wwwResponseCallbackTournamentData : www.text not deserialize to TournamentData");
				SyncManager.TournamentDataLoadFailed();
				return;
			}

			CoreDataSocial.Tournament.tournamentData = tournamentData;
			// The alarm counts down to the server's end of the tournament, in server time.
			GlobalTimeCounter.AddNewAlarm(CoreDataSocial.Tournament.LeftTime, Mathf.Max(0f, (float)(tournamentData.EndTournamentTime - tournamentData.CurrentTime)));
			if (SplashDevMenu.isLogDebugInfo) Debug.Log("SyncTournament.wwwResponseCallbackTournamentData : seed " + tournamentData.Seed);
			SyncManager.TournamentDataLoaded();
		}

		private void wwwResponseErrorCallbackTournamentData(WWWPost post, WWW www, Dictionary<string, string> specialData)
		{
			post.WWWResponse -= wwwResponseCallbackTournamentData;
			post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;
			SyncManager.TournamentDataLoadFailed();
		}

		private void wwwResponseCallbackPlanetBoardData(WWWPost post, WWW www, Dictionary<string, string> specialData)
		{
			post.WWWResponse -= wwwResponseCallbackPlanetBoardData;
			post.WWWResponseWithError -= wwwResponseErrorCallbackPlanetBoardData;

			int planetID = Convert.ToInt32(specialData[PLANET_ID]);
			CoreDataSocial.PlanetsLeaderboard.PlanetBoardData board = deserialize<CoreDataSocial.PlanetsLeaderboard.PlanetBoardData>(www.text);
			if (board == null)
			{
				Debug.LogWarning("SyncTournament.wwwResponseCallbackPlanetBoardData : www.text not deserialize to PlanetBoardData");
				SyncManager.PlanetLeaderboardLoadFailed(planetID);
				return;
			}

			// Without an explicit winner the first of the top list, rover included, is shown as one.
			if (board.Winner == null && board.Leaders != null && board.Leaders.Count > 0)
			{
				JArray top = JObject.Parse(www.text)["top"] as JArray;
				board.Winner = top != null && top.Count > 0 ? top[0].ToObject<PositionWithRover>() : null;
			}

			CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[(Level.Level.LevelName)planetID] = board;
			SyncManager.PlanetLeaderboardDataLoaded(planetID);
		}

		private void wwwResponseErrorCallbackPlanetBoardData(WWWPost post, WWW www, Dictionary<string, string> specialData)
		{
			post.WWWResponse -= wwwResponseCallbackPlanetBoardData;
			post.WWWResponseWithError -= wwwResponseErrorCallbackPlanetBoardData;
			SyncManager.PlanetLeaderboardLoadFailed(Convert.ToInt32(specialData[PLANET_ID]));
		}

		// Cancellation Callback
		private void wwwResponseErrorCallbackSendData(WWWPost post, WWW www, Dictionary<string, string> specialData)
		{
			post.WWWResponseWithError -= wwwResponseErrorCallbackSendData;
		}
	}
}
