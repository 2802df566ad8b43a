/*
 * Shows the level-up splash and grants the level rewards when it closes. The last acknowledged
 * player level is kept in PlayerPrefs under SplashLevelUpPrevLevel (default 1), with an in-memory
 * cache, and CanOpenSplash is true while the current level is above it. On enable, rewards and
 * unlocked content are gathered for levels prevLevel + 1 through the current level. CloseSplash
 * adds the summed rewards and stores the current level, so the same levels are not rewarded again.
 */
namespace RC.UI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	using Currency;
	using Level;
	using RC.SDK;

	public class SplashLevelUp : SplashBase
	{
		#region Inspector
		[SerializeField] private ShadowTextMesh levelText;
		[SerializeField] private ShadowTextMesh infoText;
		[SerializeField] private ShadowTextMesh unlockedContentText;
		#endregion

		private const int REWARD = 2;

		private List<string> unlockedContent = new List<string>();
		private Dictionary<CurrencyType, CurrencyItem> reward = new Dictionary<CurrencyType, CurrencyItem>();
		/// <summary>
		/// -1 marks the cache as not yet read; the getter loads it from PlayerPrefs on first use.
		/// </summary>
		private int prevLevelCache = -1;
		private int prevLevel
		{
			get
			{
				if (prevLevelCache == -1)
				{
					prevLevelCache = PlayerPrefs.GetInt("SplashLevelUpPrevLevel", 1);
				}
				return prevLevelCache;
			}
			set
			{
				prevLevelCache = value;
				PlayerPrefs.SetInt("SplashLevelUpPrevLevel", prevLevel);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			prevLevelCache = PlayerPrefs.GetInt("SplashLevelUpPrevLevel", 1);
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			levelText.setText(ExperienceManager.Level.ToString());
			updateRewardText();
			updateUnlockedContentText();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			prevLevelCache = -1;
		}

		/// <summary>
		/// Rewards are granted on close, after base.CloseSplash. prevLevel is updated afterwards,
		/// so CanOpenSplash stays false until the level rises again.
		/// </summary>
		public override void CloseSplash()
		{
			base.CloseSplash();

			foreach (var r in reward)
			{
				CurrencyManager.AddMoney(r.Value, CurrencyManager.REASON_OF_CHANGE.level_up);
			}
			reward.Clear();
			prevLevel = ExperienceManager.Level;
		}

		public bool CanOpenSplash()
		{
			return ExperienceManager.Level > prevLevel;
		}

		private void updateRewardText()
		{
			calculateReward();
			string[] rewardArray = new string[reward.Count];
			int i = 0;

			foreach (var r in reward)
			{
				rewardArray[i++] = r.Value.FormattedValue;
			}

			infoText.setText(TextPresets.GetFormat("{0} " + String.Join(", ", rewardArray), TextPresets.REWARD));
		}

		/// <summary>
		/// Sums the rewards per currency over the gained levels. Going from prevLevel 3 to level 5,
		/// coin rewards of 100 and 200 for levels 4 and 5 give one COINS entry of 300. The first
		/// item for a currency is stored, and later amounts are added to its Money. If the level
		/// did not rise, the loop is empty and no reward is listed.
		/// </summary>
		private void calculateReward()
		{
			reward.Clear();
			int currentLevel = ExperienceManager.Level;

			for (int level = prevLevel + 1; level <= currentLevel; level++)
			{
				CurrencyItem currencyItem = ExperienceManager.GetRewardForLevel(level);

				if (reward.ContainsKey(currencyItem.CurrencyType))
				{
					reward[currencyItem.CurrencyType].Money += currencyItem.Money;
				}
				else
				{
					reward.Add(currencyItem.CurrencyType, currencyItem);
				}
			}
		}

		private void updateUnlockedContentText()
		{
			findAllUnlockedContent();

			if (unlockedContent.Count > 0)
			{
				unlockedContentText.gameObject.SetActive(true);
				unlockedContentText.setText(TextPresets.Get(TextPresets.ContentUnlocked)
					.Replace(TextPresets.TEXT, String.Join(", ", unlockedContent.ToArray())));
			}
			else
			{
				unlockedContentText.gameObject.SetActive(false);
			}
		}

		private void findAllUnlockedContent()
		{
			unlockedContent.Clear();

			int currentLevel = ExperienceManager.Level;
			int prevLevel = this.prevLevel;

			//Level name
			Level.LevelName[] levels = new Level.LevelName[]
			{
				Level.LevelName.Tournament,
				Level.LevelName.Earth,
				Level.LevelName.Mars,
				Level.LevelName.PSO318,
				Level.LevelName.Charon,
				Level.LevelName.Cyber931,
				Level.LevelName.Mercury,
				Level.LevelName.Pandora,
				Level.LevelName.Venus,
				Level.LevelName.Moon,
				Level.LevelName.Uranus,
				Level.LevelName.Neptune,
				Level.LevelName.Polaris,
				Level.LevelName.Steamcraft,
				Level.LevelName.Enceladus,
				Level.LevelName.Comet
			};

			foreach (Level.LevelName levelName in levels)
			{
				if (!CoreDataShop.AllLevelsInfo.ContainsKey(levelName))
				{
					continue;
				}

				LevelInfo levelInfo = CoreDataShop.AllLevelsInfo[levelName];

				// A level counts when its unlock level lies in (prevLevel, currentLevel]: going
				// from 4 to 6, unlock levels 5 and 6 qualify and 4 does not. Levels missing from
				// AllLevelsInfo are skipped, and the array order sets the display order.
				if (levelInfo.UserLevelUnlocked <= currentLevel &&
					levelInfo.UserLevelUnlocked > prevLevel)
				{
					unlockedContent.Add(levelName.ToString());
				}
			}

			//Challenge tier
			int countTiersToCheck = GameModeChallenges.LevelToUnlockTierCount;

			// Tiers are numbered from 1 and use the same half-open range test as the levels.
			for (int i = 1; i <= countTiersToCheck; i++)
			{
				int levelToUnlockTier = GameModeChallenges.GetLevelToUnlockTier(i);

				if (levelToUnlockTier > prevLevel && levelToUnlockTier <= currentLevel)
				{
					unlockedContent.Add(TextPresets.GetFormat("{0} " + i, TextPresets.Tier));
				}
			}
		}

		protected override void menuUIItemClick()
		{
			// Closing is ignored while the opening tween is still running.
			if (tweenManager.IsOpening)
			{
				return;
			}
			base.menuUIItemClick();
		}
	}
}
