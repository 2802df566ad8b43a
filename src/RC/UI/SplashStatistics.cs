using System.Text;
using RC.DataItem;
using RC.RoverPart;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Player statistics from the settings menu: a column of names and a column of values, in
	/// three blocks (game, rover, daily challenges), summed over every level's saved counters.
	/// </summary>
	public class SplashStatistics : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh namesText;
		[SerializeField]
		private tk2dTextMesh valuesText;
		[SerializeField]
		private SimpleBtn btnClose;

		private readonly StringBuilder names = new StringBuilder();
		private readonly StringBuilder values = new StringBuilder();

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnClose.OnButtonClick += btnCloseClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnClose.OnButtonClick -= btnCloseClick;
		}

		public void OpenAndSetContent()
		{
			setContent();
			OpenSplash();
		}

		private void setContent()
		{
			// Counters are summed over every level in CoreData.AllLevel.
			int starts = 0, finishes = 0, energyFails = 0, pilotFails = 0, breakFails = 0, coins = 0, jerrycans = 0, skullFrames = 0;
			float flyTime = 0f, distance = 0f;
			foreach (LevelData level in CoreData.AllLevel.Values)
			{
				starts += level.TotalRaceStarts;
				finishes += level.TotalFinishLevelCount;
				energyFails += level.TotalDeathsByGazoline;
				pilotFails += level.TotalDeathsByPilotDown;
				breakFails += level.TotalPartsWereBrake;
				coins += level.TotalCoinsCollected;
				jerrycans += level.TotalJerrycansCollected;
				skullFrames += level.TotalDeliveredSkullFrame;
				flyTime += level.TotalFlyTime;
				distance += level.TotalDistanceTravelled;
			}

			int partsBought = 0, upgrades = 0, clothes = 0, cockpits = 0;
			// Counts are summed, so several copies of one part each count as bought.
			foreach (int count in GamePartData.UserParts.Values)
			{
				partsBought += count;
			}
			// Parts start at level 1.
			foreach (int level in GamePartData.PartsLevels.Values)
			{
				// Example: a part at level 3 counts 2 upgrades; levels 1 and below count none.
				upgrades += Mathf.Max(0, level - 1);
			}
			foreach (int id in CoreDataShop.ListPurchasedEquipmentId)
			{
				EquipmentData equipment;
				// Purchased ids missing from the catalogue are skipped. Cockpit packs count as
				// cockpits and every other pack type as clothes.
				if (!CoreDataShop.AllEquipComplect.TryGetValue(id, out equipment)) continue;
				if (equipment.PackType == CoreDataShop.EquipmentPackType.cockpit) cockpits++;
				else clothes++;
			}

			// The builders are reused, so they are emptied before each fill.
			names.Length = 0;
			values.Length = 0;
			header(TextPresets.Statistics_Game);
			line(TextPresets.Statistics_Total_gametime, TextFormatter.FormatTimeHhmmss(CoreData.MainData.TotalGameTime));
			line(TextPresets.Statistics_Races_started, starts);
			line(TextPresets.Statistics_Races_completed, finishes);
			line(TextPresets.Statistics_End_of_energy_fails, energyFails);
			line(TextPresets.Statistics_Pilot_Down_fails, pilotFails);
			line(TextPresets.Statistics_Rover_breakdown_fails, breakFails);
			line(TextPresets.Statistics_Coins_collected, coins);
			line(TextPresets.Statistics_Energy_collected, jerrycans);
			line(TextPresets.Statistics_Total_airtime, TextFormatter.FormatTimeHhmmss(flyTime));
			// Distance is shown in whole metres, e.g. 1234.6 becomes 1235.
			line(TextPresets.Statistics_Total_distance, TextFormatter.FormatNumber(Mathf.RoundToInt(distance)) + " m");
			line(TextPresets.Statistics_SkullFrames_delivered, skullFrames);

			header(TextPresets.Statistics_Rover);
			line(TextPresets.Statistics_Different_rovers_built, CoreData.MainData.GetCountOfDifferentRovers);
			line(TextPresets.Statistics_Parts_bought, partsBought);
			line(TextPresets.Statistics_Upgrades_done, upgrades);
			line(TextPresets.Statistics_Clothes_obtained, clothes);
			line(TextPresets.Statistics_Cockpits_obtained, cockpits);

			header(TextPresets.Statistics_Daily_challenges);
			line(TextPresets.Statistics_Completed, CoreData.GameModes.DailyChallenges.countOfFinish);
			// Without try data, fails show 0 and the hardest challenge shows "-".
			bool hasTries = ChallengeData.TotalCountOfTry != null && ChallengeData.TotalCountOfTry.Length > 0;
			line(TextPresets.Statistics_Fails, hasTries ? CoreData.GameModes.Moon.ChallengeData.FailsOnDaily : 0);
			line(TextPresets.Statistics_The_hardest_challenge, hasTries
				? TextPresets.Get(TextPresets.CHALLENGE_N).Replace(TextPresets.NUM, ChallengeData.HardestDailyIndex.ToString())
				: "-");

			titleText.setText(TextPresets.Get(TextPresets.TOOLTIP_STATISTICS));
			namesText.text = names.ToString();
			// Commit applies the new text at once.
			namesText.Commit();
			valuesText.text = values.ToString();
			valuesText.Commit();
		}

		private void header(string key)
		{
			// The header name is coloured and the colour reset after it. The values column gets an
			// empty line so both columns stay aligned row for row.
			names.Append("^CFFE702FF").Append(TextPresets.Get(key)).Append("^CFFFFFFFF\n");
			values.Append('\n');
		}

		private void line(string key, int value)
		{
			// Integers get the shared number format.
			line(key, TextFormatter.FormatNumber(value));
		}

		private void line(string key, string value)
		{
			names.Append(TextPresets.Get(key)).Append('\n');
			values.Append(value).Append('\n');
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
