/*
 * Drives the level-end panel that offers a restart from the last checkpoint, either paid in
 * crystals or unlocked by a rewarded ad, against a skip countdown. OnEnable reads
 * CheckPoint.LastTakenCheckpoint, fills the button texts and sets the timer, and
 * CountdownAnimation runs the timer down while the shared pause flag is clear. Clicks and ad
 * callbacks set or clear pause, and the two success paths (crystal purchase and ad reward) both
 * set the game state and call ResetAllParams. ResetAllParams copies the checkpoint's saved
 * settings back into the current level and resumes play.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RC;
using RC.SDK;
using RC.SDK.AdNetwork;
using RC.CarElement;
using RC.Currency;
using RC.Level;

namespace RC.UI
{
/// <summary>
/// Contains info about checkpoint and skip timer.
/// </summary>
public class CheckpointLevelEnd : MonoBehaviour 
{
    /// <summary>
    /// Occurs when checkpoint start loading.
    /// </summary>
    public static event CheckPoint.CheckPointAction OnCheckpointStartLoading;

    /// <summary>
    /// Occurs when checkpoint params reset.
    /// </summary>
    public static event System.Action OnReset = delegate { };

    /// <summary>
    /// Checkpoint to skip.
    /// </summary>
    /// <remarks>
    /// Information about this checkpoint will be displayed on the panel.
    /// </remarks>
    private CheckPoint checkPoint;

    /// <summary>
    /// Chosen so the counter text ((int)secondsToEnd + 1) starts at 10: (int)9.999 is 9, plus 1
    /// gives 10, and it reads 1 once under one second remains.
    /// </summary>
    private const float TIME_TO_SKIP_CHECKPOINT = 9.999f;
    /// <summary>
    /// Remaining countdown time in seconds, shared by OnEnable, which sets it, and
    /// CountdownAnimation, which lowers it.
    /// </summary>
    private float secondsToEnd;

    [Header("Ad")]
    [SerializeField]
    private SimpleBtn adButton;

    [SerializeField]
    private ShadowTextMesh adButtonText;

    [SerializeField]
    private tk2dBaseSprite adButtonTextIcon;

    [Header("Circle Bar")]
    [SerializeField]
    private CircleBar circleBar;

    [SerializeField]
    private ShadowTextMesh counterText;

    [Header("Other")]
    [SerializeField]
    private tk2dUIItem item; //скип чекпоинт

    [SerializeField]
    private SimpleBtn crystalsButton; // кнопка крисаллы

    [SerializeField]
    private float spaceBetweenButtons = 5.4f;
    /// <summary>
    /// Freezes the countdown while an ad plays or a purchase with too few crystals is in progress;
    /// the ad and purchase callbacks clear it.
    /// </summary>
    private bool pause = false;
    private bool skipCheckpoint = false; // forced to skip

    /// <summary>
    /// Cache ad button status.
    /// </summary>
    private bool adEnableCache;

    /// <summary>
    /// Show/hide ad button and igic event for ad show.
    /// </summary>
    private bool adEnable
    {
        // The button layout is applied on every assignment, but handlers are subscribed or removed
        // only when the value changes, so repeated true assignments never subscribe twice. Because
        // the cache starts false, an early false assignment only moves the buttons.
        set
        {
            if (value)
            {
                adButton.gameObject.SetActive(true);
                // With the ad button shown, the two buttons sit symmetrically at plus and minus
                // half of spaceBetweenButtons (for example 2.7 and -2.7 with the default 5.4).
                adButton.transform.localPosition = new Vector3(spaceBetweenButtons / 2,  0, 0);
                crystalsButton.transform.localPosition = new Vector3(-spaceBetweenButtons / 2,  0, 0);
            }
            else
            {
                adButton.gameObject.SetActive(false);

                // Alone, the crystals button is centred.
                crystalsButton.transform.localPosition = Vector3.zero;
            }

            if (value == adEnableCache) return;
            adEnableCache = value;

            if (value)
            {
                MobMediationSDK.OnAdRewardedSuccess += onAdRewardedVideoResultSuccess;
                MobMediationSDK.OnAdVideoFinished += onAdRewardedVideoFinished;
                adButton.OnButtonClick += watchVideoBtnClick;
            }
            else
            {
                MobMediationSDK.OnAdRewardedSuccess -= onAdRewardedVideoResultSuccess;
                adButton.OnButtonClick -= watchVideoBtnClick;
                MobMediationSDK.OnAdVideoFinished -= onAdRewardedVideoFinished;
            }
        }
    }

    void OnEnable()
    {
        // The ad option is offered only when a rewarded video is available for the checkpoint zone
        // at the moment the panel opens.
        adEnable = MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.failCheckpoint);

        skipCheckpoint = false;
        crystalsButton.OnButtonClick += checkPointButtonCrystalsClick;
        item.OnClick += close;

        checkPoint = CheckPoint.LastTakenCheckpoint;
        // With no checkpoint the panel shows an expired timer: skip is forced and the counter is
        // zero, so CountdownAnimation's loop never runs.
        if (checkPoint == null)
        {
            pause = false;
            skipCheckpoint = true;
            secondsToEnd = 0;
            counterText.setText("0");
            circleBar.AngleLength = 360;
            return;
        }

        // определяем текст в кнопке "checkpoint"
        int price = checkPoint.PriceInCrystalsOfCheckpoint();
        // A zero price shows the free label instead of a crystal amount.
        if (price != 0)
        {
            crystalsButton.SetText(price + TextPresets.CRYSTALS, .65f);
        }
        else
        {
            crystalsButton.SetText(TextPresets.Get(TextPresets.FREE), .65f);
        }

        adButtonText.setText(TextPresets.Get(TextPresets.WATCH_VIDEO));
        RC2.RC2Utill.PositionIconAndText(adButtonTextIcon, adButtonText.MainMesh, RC2.RC2Utill.Anchor.Middle, 0.1f, true, true);

        CurrencyItem checkPointPrice = new CurrencyItem(checkPoint.PriceInCrystalsOfCheckpoint(), CurrencyType.CRYSTALS);
        bool canBuyCheckPoint = CurrencyManager.CanBuy(checkPointPrice.Money, checkPointPrice.CurrencyType);
        // The timer restarts at full length unless the panel reopens while paused and the player
        // still cannot afford the checkpoint, in which case the remaining time is kept.
        if (!pause || canBuyCheckPoint) secondsToEnd = TIME_TO_SKIP_CHECKPOINT;
        pause = false;

        counterText.setText(((int)secondsToEnd + 1).ToString());
        // The circle fills as time runs out: at 9.999 seconds the angle is 0, and at about 5
        // seconds it is about 180.
        circleBar.AngleLength = (TIME_TO_SKIP_CHECKPOINT - secondsToEnd) * 360 / TIME_TO_SKIP_CHECKPOINT;
    }
    
    void OnDisable()
    {
        // Clearing the checkpoint makes the guards in the click and ad-reward handlers ignore any
        // callback that arrives after the panel closes.
        checkPoint = null;

        // Setting false also removes the ad event and button handlers added when the ad button was
        // shown.
        adEnable = false;
        crystalsButton.OnButtonClick -= checkPointButtonCrystalsClick;
        item.OnClick -= close;
    }

    public void ResetAllParams()
    {
        // Without a checkpoint there is nothing to restore, so no event, analytics or state change
        // happens.
        if (checkPoint == null) return;

        // перенесли из сплаш контроллера 
        if (OnCheckpointStartLoading != null) OnCheckpointStartLoading( checkPoint );

        LevelParam currentLevelParams = CoreData.CurrentLevel;

        // Converts the checkpoint's local x position to metres for the analytics event.
        double distance_in_meters = checkPoint.transform.localPosition.x / CarBlackBox.METRIC_COEFF;
        Analytics.Instance.LogEventCheckpointUse(currentLevelParams.levelID, checkPoint.name, (int)distance_in_meters, checkPoint.countOfTry);

        currentLevelParams.energy = checkPoint.checkpointSettings.energy;
        currentLevelParams.energyLimit = checkPoint.checkpointSettings.energyLimit;
        currentLevelParams.energyRealLimit = checkPoint.checkpointSettings.energyRealLimit;
        currentLevelParams.turboIsActivated = checkPoint.checkpointSettings.turboIsActivated;
        currentLevelParams.anyPartWasBroken = checkPoint.checkpointSettings.anyPartWasBroken;

        // set roof 
        RoofJoint.EnableRoofJoint = checkPoint.checkpointSettings.cabinRoofIsAlive; // set roof
        // Only the first cabin part found has its roof switched; the loop stops there.
        foreach (Part currPart in RoverImpact.AllRoverParts)
        {
            if (currPart.Info.Type == CoreDataShop.PartType.cabin)
            {
                currPart.GetComponent<PartSPrCabin>().roofJoint.SwitchRoof(RoofJoint.EnableRoofJoint);
                break;
            }
        }

        currentLevelParams.flightTime = 0.0f; // time = 0
        currentLevelParams.Coin = 0; // coins = 0

        CarBlackBox.ClearAllStats();
        CarBlackBox.ResetPrevCabinPosition();
        // !! нужно раньше чем активируется лут чтобы не затриггерить ненужные события

        BaseLoot.ActivateLootsOfType(BaseLoot.LootType.Battary);

        // установка параметров, пройденной дистанции
        currentLevelParams.mileage = checkPoint.checkpointSettings.mileage;
        currentLevelParams.progress = checkPoint.checkpointSettings.progress;
        currentLevelParams.totalDistanceTravelled = checkPoint.checkpointSettings.totalDistanceTravelled;
        // изменяем массив с лучшими временем для того чтобы установить время пройденной дистанции
        List<double> newRealTimePoint = new List<double>();
        // Keeps only the first lastTimePointIndex entries of the time list; for example an index
        // of 3 keeps entries 0, 1 and 2. The list must hold at least that many entries or the
        // indexer throws.
        for (int i = 0; i < checkPoint.checkpointSettings.lastTimePointIndex; i++)
        {
            newRealTimePoint.Add(currentLevelParams.RealTimePoint[i]);
        }
        currentLevelParams.RealTimePoint = newRealTimePoint;


        // восстанавливаем значения лампочек
        RoverImpact.countOfActivePart = new Dictionary<CoreDataShop.PartType, int>(RoverImpact.checkPointSavedcountOfActivePart);

        // When turbines are fitted but the turbo was not yet active at the checkpoint, the jet
        // button is returned to its normal state.
        if ((RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.turbine) > 0) && (!currentLevelParams.turboIsActivated))
        {
            CarController.btnJetState = CarController.BtnJetState.Normal;
        }

        // запускаем игру
        CoreData.gameMode.ReturnToGame();

        // The usage counter is raised after play resumes, and OnReset then notifies listeners.
        currentLevelParams.CountOfUsingCheckpoint++;

        OnReset();

        // The Everyplay
        if (EveryplaySDK.VideoBufferIsActive)
            EveryplaySDK.StopRecording();

        // Any recording in progress is stopped first so a new recording starts from the
        // checkpoint.
        EveryplaySDK.StartRecording();
    }

    /// <summary>
    /// Contains timer logick.
    /// </summary>
    /// <returns>Coroutine.</returns>
    public System.Collections.IEnumerator CountdownAnimation()
    {
        // Runs until close forces a skip or the time drops below zero; while pause is set, the
        // loop keeps redrawing without lowering the time. Afterwards pause is cleared and the
        // circle is drawn full.
        while (!skipCheckpoint && secondsToEnd >= 0)
        {
            circleBar.AngleLength = (TIME_TO_SKIP_CHECKPOINT - secondsToEnd) * 360 / TIME_TO_SKIP_CHECKPOINT;
            counterText.setText(((int)secondsToEnd + 1).ToString());

            yield return new WaitForFixedUpdate();

            if (!pause)
                secondsToEnd -= Time.deltaTime;
        }
        pause = false;
        counterText.setText(((int)secondsToEnd + 1).ToString());
        circleBar.AngleLength = 360;
    }

    /// <summary>
    /// Watch ad for this checkpoint.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void watchVideoBtnClick(System.Object sender)
    {
        // The click is ignored if the checkpoint is gone or no rewarded video is available any
        // more.
        if (checkPoint == null) return;

        if (!MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.failCheckpoint))
        return;

        if (SplashDevMenu.isLogDebugInfo)
            Debug.Log("CheckpointLevelEnd.watchVideoBtnClick : ShowAd zoneIDcheckpoint");

        // The countdown freezes while the ad plays; onAdRewardedVideoFinished or
        // onAdRewardedVideoResultSuccess clears the pause.
        pause = true;

        SplashManager.Instance.gameObject = this.gameObject;

        SplashManager.loadAd(3);
    }

    /// <summary>
    /// Checkpoints the button crystals click.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void checkPointButtonCrystalsClick( System.Object sender ) {
        // The price is re-read on each click. Pause is set only when crystals are short, and it
        // stays set until one of the two callbacks passed to TryBuy clears it.
        if (checkPoint == null) return;

        CurrencyItem checkPointPrice = new CurrencyItem(checkPoint.PriceInCrystalsOfCheckpoint(), CurrencyType.CRYSTALS);
        bool isCurrencyEnough = CurrencyManager.CanBuy(checkPointPrice.Money, checkPointPrice.CurrencyType);
        if (!isCurrencyEnough)
            pause = true;

        CurrencyManager.TryBuy(checkPointPrice, CurrencyManager.REASON_OF_CHANGE.buy_checkpoint, null, buyCheckPoint, onDiscard);
    }

    /// <summary>
    /// Buys the check point.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void buyCheckPoint(System.Object sender)
    {
        // After a successful purchase the game state is set before ResetAllParams so the restart
        // runs as a checkpoint restart.
        pause = false;

        CoreData.gameState = CoreData.GameState.restartFromCheckpoint;

        ResetAllParams();
    }

    /// <summary>
    /// Discards the check point.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void onDiscard(System.Object sender)
    {
        pause = false;
    }

    /// <summary>
    /// Ons the ad rewarded video result success.
    /// </summary>
    public void onAdRewardedVideoResultSuccess()
    {
        // An ad reward that arrives after OnDisable has cleared the checkpoint is ignored.
        // Otherwise the level restarts from the checkpoint, and the ad is logged to analytics
        // after the reset.
        if (checkPoint == null) return;

        pause = false;

        if (SplashDevMenu.isLogDebugInfo)
            Debug.Log("CheckpointLevelEnd.onAdRewardedVideoResultSuccess : Video for checkpoint was finished.");

        CoreData.gameState = CoreData.GameState.restartFromCheckpoint;

        ResetAllParams();

        Analytics.Instance.LogEventFinishWatchAd(SplashController.SplashNames.SplashLevelEnded.ToString(), "rewarded", "checkpoint", 0);
    }

    private void onAdRewardedVideoFinished(MobMediationSDK.AdType type)
    {
        // Clears pause whether or not a reward was granted, so the countdown resumes after any ad
        // ends.
        pause = false;
    }

    /// <summary>
    /// Close current instance
    /// </summary>
    private void close()
    {
        // Stops the countdown loop at its next check, leaving the counter and the full circle
        // drawn.
        skipCheckpoint = true;
    }
}
}
