/*
 * Runs the Christmas event menu: a grid of six level buttons drawn from a pool, a countdown to the
 * event change, and a rewarded-ad button that grants 5 tokens. Awake binds the shared
 * GameModeSpecialEvent and its timer and builds the pool. OnEnable fills the texts, hooks the ad
 * and level-change events, and decides whether the ad button shows. The 12-hour cooldown of the ad
 * button is kept in PlayerPrefs as the time of the last reward.
 */
using System;
using DG.Tweening;
using RC;
using RC.Currency;
using RC.SDK;
using RC.SDK.AdNetwork;
using RC.UI;
using RC2;
using UnityEngine;

public class XmasEvenetMenu : MonoBehaviour
{
	[SerializeField]
	private Page page;
	[SerializeField]
	private XmasLevel prefab;
	[SerializeField]
	private tk2dTextMesh timerText;

	[Header("CompleteToGet area")]
	[SerializeField]
	private ShadowTextMesh completeToGetText;

	[SerializeField]
	private tk2dSprite completeToGetIcon;

	[Header("Button")]
	[SerializeField]
	private Transform adContainer;

	[SerializeField]
	private tk2dTextMesh adTitleText;

	[SerializeField]
	private tk2dSprite adTitleIcon;

	[SerializeField]
	private SimpleBtn adButton;

	private GameModeSpecialEvent gameMode;
	private Pool<XmasLevel> lvlBtn;
	private GlobalTimeCounter.Timer timer;
	private float updateTimer = 0f;
	private Tween tweenOfAdButton;

	private void Awake()
	{
		this.gameMode = GameModeSpecialEvent.Self;
		this.timer = this.gameMode.Timer;
		this.page.OnComeInStart = new Action(this.onComeInStart);

		// OnCountChanged is set before Count = 6, so any notification raised by that assignment
		// reaches updateView.
		this.lvlBtn = new Pool<XmasLevel>(this.prefab, true);
		this.lvlBtn.OnCountChanged = new Action<Pool<XmasLevel>>(this.updateView);
		this.lvlBtn.Count = 6;

		this.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		this.completeToGetText.setText(TextPresets.Get(TextPresets.COMPLETE_TO_GET));
		RC2Utill.PositionIconAndText(this.completeToGetIcon, this.completeToGetText.MainMesh, RC2Utill.Anchor.Middle, 0.1f, true, false);
		this.updateTimerText();

		// The reward, click and level-change hooks live only while the menu is enabled, so a
		// reward that arrives while it is hidden grants nothing here.
		MobMediationSDK.OnAdRewardedSuccess += this.onAdRewardedVideoResultSuccess;

		this.adButton.OnButtonClick += this.watchVideoBtnClick;

		this.gameMode.OnLastLevelsChanged += this.updateView;
		this.gameMode.UpdateTimer();

		this.updateAdButton();
	}

	private void OnDisable()
	{
		MobMediationSDK.OnAdRewardedSuccess -= this.onAdRewardedVideoResultSuccess;

		this.adButton.OnButtonClick -= this.watchVideoBtnClick;

		this.gameMode.OnLastLevelsChanged -= this.updateView;
	}

	private void Update()
	{
		// After the first frame the counter is above 0, so the text refreshes on each frame, and
		// the modulo keeps the counter below 1.
		if (this.updateTimer > 0)
		{
			this.updateTimerText();
			this.updateTimer %= 1;
		}
		this.updateTimer += Time.deltaTime;
	}

	private void updateTimerText()
	{
		// An inactive timer shows the network-unavailable text instead of a countdown.
		if (!this.timer.IsActive)
		{
			this.timerText.text = TextPresets.Get(TextPresets.SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE);
			return;
		}
		this.timerText.text = TextPresets.Get(TextPresets.WillChangeIn) + ": " + TextFormatter.FormatTimeHhmmss(this.timer.Remaining);
	}

	private void updateAdButton()
	{
		this.adTitleText.text = TextPresets.Get(TextPresets.WATCH_VIDEO_TO_GET);
		RC2Utill.PositionIconAndText(this.adTitleIcon, this.adTitleText, RC2Utill.Anchor.Middle, 0.1f, true, false);

		// Each failed check hides the whole ad container and returns: no rewarded video, no NTP
		// time, a reward within the last 12 hours, or no gifts.
		if(!MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.none))
		{
			this.adContainer.gameObject.SetActive(false);
			return;
		}
		if(!NTP.IsOk)
		{
			this.adContainer.gameObject.SetActive(false);
			return;
		}

		DateTime lastDateTryingToWatchAd = DateTime.MinValue;
		// A missing or unparsable key leaves DateTime.MinValue, so the hour difference is huge and
		// the cooldown passes. Example: a reward stored at 08:00 with NTP time now 19:00 gives 11
		// hours, which is under 12, so the button stays hidden.
		DateTime.TryParse(PlayerPrefs.GetString("Xmas2016_XmasEvenetMenu_WatchAdsBtn"), out lastDateTryingToWatchAd);
		if((NTP.Instance.DateNow - lastDateTryingToWatchAd).TotalHours < 12)
		{
			this.adContainer.gameObject.SetActive(false);
			return;
		}

		if(XmasCollection.NumberOfGifts < 1)
		{
			this.adContainer.gameObject.SetActive(false);
			return;
		}
		// With exactly one gift the button pulses, and the existing tween is handed to Pulse; with
		// more gifts it shows without motion and any pulse is killed.
		if(XmasCollection.NumberOfGifts == 1)
		{
			this.adContainer.gameObject.SetActive(true);
			this.tweenOfAdButton = AnimationPresets.Instance.Pulse(this.adButton.transform, this.tweenOfAdButton);
		}
		else
		{
			if(this.tweenOfAdButton != null)
			{
				this.tweenOfAdButton.Kill();
				this.tweenOfAdButton = null;
			}
			this.adContainer.gameObject.SetActive(true);
		}
	}

	private void updateView(object obj)
	{
		this.updateView();
	}

	private void updateView()
	{
		// A negative LastLevels gives every button index -1, which XmasLevel shows as completed,
		// with no playable level.
		int lastLevels = this.gameMode.LastLevels;

		if(lastLevels >= 0)
		{
			// Rewards are fixed per slot: 5, 5, 5, 10, 10, 15. Example: LastLevels 4 assigns
			// indices 4 to 9.
			this.lvlBtn[0].SetContent(5, lastLevels + 0);
			this.lvlBtn[1].SetContent(5, lastLevels + 1);
			this.lvlBtn[2].SetContent(5, lastLevels + 2);
			this.lvlBtn[3].SetContent(10, lastLevels + 3);
			this.lvlBtn[4].SetContent(10, lastLevels + 4);
			this.lvlBtn[5].SetContent(15, lastLevels + 5);
		}
		else
		{
			this.lvlBtn[0].SetContent(5, -1);
			this.lvlBtn[1].SetContent(5, -1);
			this.lvlBtn[2].SetContent(5, -1);
			this.lvlBtn[3].SetContent(10, -1);
			this.lvlBtn[4].SetContent(10, -1);
			this.lvlBtn[5].SetContent(15, -1);
		}
		for(int i = this.lvlBtn.Count, j = 0; j < i; j++)
		{
			XmasLevel lvl = this.lvlBtn[j];
			lvl.name = "Level" + (j + 1);
			// Three columns spaced 2.2 apart: j = 4 lands in column 1, row 1, at (2.2, -2.2).
			lvl.transform.localPosition = new Vector3((j % 3) * 2.2f, -(j / 3) * 2.2f);
		}
	}

	private void onComeInStart()
	{
		BarController.Show(this);
		RC2.KTplayButtonController.Show(this);
	}

	private void watchVideoBtnClick(object obj)
	{
		// The pulse is stopped before this object is handed to SplashManager and ad type 7 is
		// requested.
		if(this.tweenOfAdButton != null)
		{
			this.tweenOfAdButton.Kill();
			this.tweenOfAdButton = null;
		}
		SplashManager.Instance.gameObject = this.gameObject;
		SplashManager.loadAd(7);
	}

	public void onAdRewardedVideoResultSuccess()
	{
		Currency currency = CurrencyManager.GetCurrency(CurrencyType.TOKENS);
		currency.AddMoney(5);

		Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.rewarded_ads, 5, currency.Balance);

		// The reward time is stored as NTP time when that is available, otherwise as device UTC
		// time, in the string that updateAdButton parses for the cooldown.
		if(NTP.IsOk)
			PlayerPrefs.SetString("Xmas2016_XmasEvenetMenu_WatchAdsBtn", NTP.Instance.DateNow.ToString());
		else
			PlayerPrefs.SetString("Xmas2016_XmasEvenetMenu_WatchAdsBtn", DateTime.UtcNow.ToString());

		// Hides the container right away instead of waiting for the next updateAdButton.
		AnimationPresets.Instance.Hide(this.adContainer, null, null);

		if(SplashDevMenu.isLogDebugInfo)
			UnityEngine.Debug.Log("XmasEvenetMenu.onAdRewardedVideoResult : RewardedVideo complete");
	}
}
