/*
 * Keeps a registry from SplashNames to splash instances assigned in the Inspector, plus a stack of
 * the splashes now open, whose top is the one on display. Awake fills the registry through init,
 * and other code reaches the controller through the lazily found Instance. Opening a splash pushes
 * it and shows it, first hiding every stacked splash when its hidePrevious flag is set. Closing
 * pops or removes splashes, then shows the uncovered ones again down to the next splash that hid
 * those beneath it. While a lock or update screen is on top, nothing else can be opened over it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RC;
using RC.UI;

public class SplashController : MonoBehaviour
{
	/// <summary>
	/// Cached by Instance after the first successful lookup.
	/// </summary>
	private static SplashController _instance;
	public RC.UI.SplashCoinsShop splashCoinsShop;
	public RC.UI.SplashEquipmentShop splashEquipmentShop;
	public RC.UI.SplashGiveGift splashGiveGift;
	public RC.UI.SplashLevelEnded splashLevelEnded;
	public RC.UI.SplashPartsShop splashPartShop;
	public RC.UI.SplashPause splashPause;
	public RC.UI.SplashCategoryShop splashCategoryShop;
	public RC.UI.SplashStarterPack splashStarterPack;
	public RC.UI.SplashSpecialEventInfo splashSpecialEventInfo;
	public RC.UI.SplashStatistics splashStatistics;
	public RC.UI.SplashHelpshiftInfo splashHelpShiftInfo;
	public RC.UI.SplashLockScreen splashLockScreen;
	public RC.UI.SplashUpdateScreen splashUpdateScreen;
	public RC.UI.SplashSyncScreen splashSyncScreen;
	public RC.SplashCouponReward splashCouponReward;
	public RC.UI.MessageBox splashMessageBox;
	public RC.UI.YesNoMessageBox splashYesNoMessageBox;
	public RC.UI.RateMe splashRateMe;
	public RC.UI.NoDailyLivesMessage splashNoDailyLivesMessage;
	public RC.UI.TrophyTskNotification trophyTskNotification;
    public RC.SplashTrophiesComplete splashTrophiesComplete;
	public RC.UI.TutorialMenuSplash splashTutorial_1;
	public RC.UI.TutorialMenuSplash splashTutorial_2;
	public RC.UI.TutorialMenuSplash splashTutorial_3;
	public RC.UI.TutorialMenuSplash splashTutorial_4;
	public RC.UI.TutorialMenuSplash splashTutorial_5;
	public RC.UI.SplashHelp splashHelp;
	public RC.UI.SplashCarbonPartDlg splashCarbonPartDlg;
	public RC.UI.SplashCarbonPack splashCarbonPack;
	public RC.UI.SplashADSMessage splashADSMessage;
	public RC.UI.SplashSpecialEventInfo splashGameEventInfo;
	public RC.UI.SplashSwitchLanguage splashSwitchLanguage;
	public RC.UI.SplashDevMenu splashDevMenu;
	public RC.UI.SplashGarage splashGarage;
	public RC.SplashTrophies splashTrophies;
	public RC.UI.StopADSOffer stopADSOffer;
	public RC.UI.BigfootOffer bigfootOffer;
	public RC.UI.DailyChallengeOffer dailyChallengeOffer;
	public RC.UI.XmasEventOffer xmasEventOffer;
	public SplashGift splashGift;
	public RC.UI.XmasIsOverOffer xmasIsOverOffer;
	public RC.UI.GetTokensOffer getTokensOffer;
	public SplashLotteryPrize splashLotteryPrize;
	public RC.UI.SplashLevelUp splashLevelUp;
    public RC.SplashPrivacy splashPrivacy;
	public RC.SplashWithdrawConsent splashWithdrawConsent;

	/// <summary>
	/// Filled by init from the fields above. A field left empty in the Inspector still gets its
	/// key, holding null.
	/// </summary>
	Dictionary<SplashNames, SplashBase> AllSplashes = new Dictionary<SplashNames, SplashBase>();
	/// <summary>
	/// The top is the splash on display. Enumeration runs from top to bottom, and the hide and show
	/// loops depend on that order.
	/// </summary>
	Stack<SplashBase> SplashesStack = new Stack<SplashBase>();

	/// <summary>
	/// While one of these is on top, both RegisterOpenedSplash overloads return without opening
	/// anything. CloseSplash does not check this list.
	/// </summary>
	List<SplashNames> noClosedSplashes = new List<SplashNames>
	{
		SplashNames.SplashLockScreen,
		SplashNames.SplashUpdateScreen
	};

	#region Properties
	public static SplashController Instance
	{
		get
		{
			// Searches the scene again on each access until an instance is found, and returns null
			// if no active one exists.
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<SplashController>();
			}
			return _instance;
		}
	}
	#endregion Properties
	#region MonoBehaviour

	void Awake()
	{
		init();
	}

	#endregion MonoBehaviour

	void init()
	{
		// Clearing first lets a second run rebuild the registry. Because add uses Dictionary.Add,
		// a name listed twice throws ArgumentException.
		AllSplashes.Clear();
		add(SplashNames.SplashCoinShop, splashCoinsShop);
		add(SplashNames.SplashEquipmentShop, splashEquipmentShop);
		add(SplashNames.SplashGiveGift, splashGiveGift);
		add(SplashNames.SplashLevelEnded, splashLevelEnded);
		add(SplashNames.SplashPartShop, splashPartShop);
		add(SplashNames.SplashPause, splashPause);
		add(SplashNames.SplashCategoryShop, splashCategoryShop);
		add(SplashNames.SplashStarterPack, splashStarterPack);
		add(SplashNames.SplashSpecialEventInfo, splashSpecialEventInfo);
		add(SplashNames.SplashStatistics, splashStatistics);
		add(SplashNames.SplashHelpshiftInfo, splashHelpShiftInfo);
		add(SplashNames.SplashLockScreen, splashLockScreen);
		add(SplashNames.SplashSyncScreen, splashSyncScreen);
		add(SplashNames.SplashUpdateScreen, splashUpdateScreen);
		add(SplashNames.SplashCouponReward, splashCouponReward);
		add(SplashNames.SplashMessageBox, splashMessageBox);
		add(SplashNames.SplashYesNoMessageBox, splashYesNoMessageBox);
		add(SplashNames.SplashRateMe, splashRateMe);
		add(SplashNames.SplashNoDailyLives, splashNoDailyLivesMessage);
		add(SplashNames.SplashHelp, splashHelp);
		add(SplashNames.SplashCarbonPartDlg, splashCarbonPartDlg);
		add(SplashNames.SplashCarbonPack, splashCarbonPack);
		add(SplashNames.SplashADSMessage, splashADSMessage);
		add(SplashNames.SplashGameEventInfo, splashGameEventInfo);
		add(SplashNames.SplashSwitchLanguage, splashSwitchLanguage);
		add(SplashNames.SplashGarage, splashGarage);
		add(SplashNames.SplashDevMenu, splashDevMenu);
		add(SplashNames.TophyTskNotification, trophyTskNotification);
        add(SplashNames.SplashTrophiesComplete, splashTrophiesComplete);
        add(SplashNames.StopADSOffer, stopADSOffer);
		add(SplashNames.BigfootOffer, bigfootOffer);
		add(SplashNames.DailyChallengeOffer, dailyChallengeOffer);
		add(SplashNames.XmasEventOffer, xmasEventOffer);
		add(SplashNames.SplashGift, splashGift);
		add(SplashNames.XmasIsOverOffer, xmasIsOverOffer);
		add(SplashNames.GetTokensOffer, getTokensOffer);
		add(SplashNames.SplashLotteryPrize, splashLotteryPrize);
		add(SplashNames.SplashLevelUp, splashLevelUp);
		add(SplashNames.SplashPrivacy, splashPrivacy);
		add(SplashNames.SplashWithdrawConsent, splashWithdrawConsent);
		add(SplashNames.SplashTrophies, splashTrophies);
		add(SplashNames.SplashTutorial_1, splashTutorial_1);
		add(SplashNames.SplashTutorial_2, splashTutorial_2);
		add(SplashNames.SplashTutorial_3, splashTutorial_3);
		add(SplashNames.SplashTutorial_4, splashTutorial_4);
		add(SplashNames.SplashTutorial_5, splashTutorial_5);
	}

	/// <summary>
	/// Opens a registered splash by name. An unknown name, or a name registered with a null splash,
	/// is logged as a warning and opens nothing. Opening a splash that is already open pushes it a
	/// second time.
	/// </summary>
	public void RegisterOpenedSplash(SplashNames splashName)
	{
		if (AllSplashes.ContainsKey(splashName))
		{
			SplashBase curSplash = GetTopSplash();
			if (curSplash != null && noClosedSplashes.Contains(curSplash.splashName))
			{
				return;
			}
			SplashBase curOpenSplash = AllSplashes[splashName];
			if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("SplashController.RegisterSplash : Now top splash is " + splashName);
			}
			if (curOpenSplash != null)
			{
				if (curOpenSplash.hidePrevious)
				{
					// Hides every splash already on the stack, not only the top one. CloseSplash
					// later shows them again, down to the next splash that hides its previous ones.
					foreach (SplashBase item in SplashesStack)
					{
						item.hide_thisIsServiceMethod();
						if (SplashDevMenu.isLogDebugInfo)
						{
							Debug.Log("SplashController.RegisterSplash : Now hiding splash" + item.splashName);
						}
					}
				}
				// Pushed before it is shown, so while it is being shown it is already the top of
				// the stack.
				SplashesStack.Push(curOpenSplash);
				curOpenSplash.show_thisIsServiceMethod();
			}
			else
			{
				Debug.LogWarning("SplashController.RegisterSplash : Allsplashes attempt to display null splash " + splashName);
			}
		}
		else
		{
			Debug.LogWarning("SplashController.RegisterSplash : Allsplashes doesnt contain " + splashName);
		}
	}

	/// <summary>
	/// Opens an instance directly. It first stores the instance in the registry under its own
	/// splashName, replacing any earlier entry for that name. Unlike the name overload, it logs
	/// nothing.
	/// </summary>
	public void RegisterOpenedSplash(SplashBase splash)
	{
		SplashBase curSplash = GetTopSplash();
		if (curSplash != null && noClosedSplashes.Contains(curSplash.splashName))
		{
			return;
		}
		AllSplashes[splash.splashName] = splash;
		if (splash.hidePrevious)
		{
			foreach (SplashBase item in SplashesStack)
			{
				item.hide_thisIsServiceMethod();
			}
		}
		SplashesStack.Push(splash);
		splash.show_thisIsServiceMethod();
	}

	/// <summary>
	/// Closes last opened splash if there is some, othewise prints error log
	/// </summary>
	public void CloseSplash()
	{
		// Does nothing when the stack is empty.
		if (CountOfOpenedSplases > 0)
		{
			SplashBase popItem = SplashesStack.Pop();
			popItem.hide_thisIsServiceMethod();

			SplashBase topItem = GetTopSplash();
			// Shows the uncovered splashes again only if the closed splash had hidden them;
			// otherwise they stayed visible.
			if (topItem != null && popItem.hidePrevious)
			{
				showUncoveredSplashes();
			}
			else if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("SplashController.CloseSplash : No more splashes to close!");
			}
		}
	}
	/// <summary>
	/// Closes every opened splash named <paramref name="splashName"/>, other opened splashes stay in their order
	/// </summary>
	public void CloseSplash(SplashNames splashName)
	{
		// Rebuilds the stack without the matching entries. Take A, B, C from top to bottom with no
		// match: popping yields A, B, C; AddFirst makes the list C, B, A; and the Stack
		// constructor pushes in that order, leaving A on top again.
		LinkedList<SplashBase> tmpStack = new LinkedList<SplashBase>();
		bool showNext = false;
		while (SplashesStack.Count > 0)
		{
			// Non-matching entries are kept in order; matching ones are hidden and dropped.
			SplashBase item = SplashesStack.Pop();
			if (item.splashName != splashName)
			{
				tmpStack.AddFirst(item);
				continue;
			}
			// If the name occurs several times, the last one popped, the lowest in the stack,
			// decides whether the remaining splashes are shown again.
			showNext = item.hidePrevious;
			item.hide_thisIsServiceMethod();
		}
		SplashesStack = new Stack<SplashBase>(tmpStack);
		// Shows nothing if no match was found, the lowest match had hidePrevious unset, or the
		// stack is now empty.
		if (HasOpenedSplases && showNext && GetTopSplash() != null)
		{
			showUncoveredSplashes();
		}
	}

	/// <summary>
	/// Returns splash with name <paramref name="name"/>
	/// </summary>
	/// <param name="name">Splash name</param>
	/// <returns>null if name == SplashNames.Null</returns>
	public SplashBase GetSplash(SplashNames name)
	{
		if (name == SplashNames.Null) return null;
		// A name that init never adds, such as UpgradeMenuSplash, is not a key, so the indexer
		// throws KeyNotFoundException. A registered name with no splash assigned returns null.
		return AllSplashes[name];
	}

	/// <summary>
	/// Returns top opened splash, displayed now
	/// </summary>
	public SplashBase GetTopSplash()
	{
		if (SplashesStack.Count > 0)
		{
			return SplashesStack.Peek();
		}
		else
		{
			if (SplashDevMenu.isLogDebugInfo)
				Debug.Log("SplashController.GetTopSplash : Stack of Splashes is empty(no open splashes)");
		}
		return null;
	}

	/// <summary>
	/// Passes the back button press to the top opened splash if it can be closed by back button
	/// </summary>
	public bool HideTopSplash()
	{
		SplashBase topSplash = GetTopSplash();

		if (topSplash != null)
		{
			if (topSplash.canBeClosedByBackButton)
			{
				// Returns the splash's own answer to the back press. False covers both an empty
				// stack and a splash that does not accept the back button.
				return topSplash.AndroindBackButtonPress();
			}
		}

		return false;
	}

	#region Properties

	/// <summary>
	/// Returns true if there is any opened splashes
	/// </summary>
	public bool HasOpenedSplases
	{
		get { return CountOfOpenedSplases > 0; }
	}

	/// <summary>
	/// Returns number of opened splashes
	/// </summary>
	public int CountOfOpenedSplases
	{
		get { return SplashesStack.Count; }
	}
	#endregion Properties

	private void showUncoveredSplashes()
	{
		// Stack enumerates from top to bottom; stop after a splash that hides the ones beneath it.
		foreach (SplashBase item in SplashesStack)
		{
			item.show_thisIsServiceMethod();
			if (item.hidePrevious)
			{
				break;
			}
		}
	}

	private void add(SplashNames splashNames, SplashBase splashBase)
	{
		// Null splashes still get a key, so RegisterOpenedSplash can tell an unassigned field from
		// an unknown name and log each case differently.
		AllSplashes.Add(splashNames, splashBase);
		if (splashBase != null)
		{
			splashBase.splashName = splashNames;
		}
	}

	/// <summary>
	/// Используйте SplashController.Instance.RegisterOpenedSplash(splash) для открытия сплэша.
	/// Если какого-то сплэша нету в списке, то добавляем руками его в запись выше и создаем enum.
	/// </summary>
	public enum SplashNames
	{
		SplashCoinShop,
		SplashEquipmentShop,
		/// <summary>
		/// The explicit 3 skips 2, and SplashCarbonPartDlg's explicit 27 skips 26. A member
		/// inserted without a value renumbers every later member up to the next explicit value.
		/// </summary>
		SplashGiveGift = 3,
		SplashLevelEnded,
		SplashPartShop,
		SplashPause,
		UpgradeMenuSplash,
		SplashCategoryShop,
		SplashStarterPack,
		SplashSpecialEventInfo,
		SplashMessageBox,
		SplashYesNoMessageBox,
		SplashRateMe,
		SplashNoDailyLives,
		SplashTutorial_1,
		SplashTutorial_2,
		SplashTutorial_3,
		SplashTutorial_4,
		SplashTutorial_5,
		SplashStatistics,
		SplashHelpshiftInfo,
		SplashLockScreen,
		SplashSyncScreen,
		SplashUpdateScreen,
		SplashHelp,
		SplashCarbonPartDlg = 27,
		SplashCarbonPack,
		/// <summary>
		/// Null (29) is never registered by init, and GetSplash returns null for it without
		/// touching the registry.
		/// </summary>
		Null,
		SplashCouponReward,
		SplashADSMessage,
		SplashGameEventInfo,
		SplashSwitchLanguage,
		SplashGarage,
		SplashDevMenu,
        SplashTrophies,
		TophyTskNotification,
        SplashTrophiesComplete,
		StopADSOffer,
		BigfootOffer,
		DailyChallengeOffer,
		XmasEventOffer,
		SplashGift,
		XmasIsOverOffer,
		GetTokensOffer,
		SplashLotteryPrize,
		SplashLevelUp,
        SplashPrivacy,
		SplashWithdrawConsent,
	}
}
