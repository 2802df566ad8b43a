/*
 * Runs a roulette mini-game screen with a status state machine. Start resolves to Ready or
 * Unavailable, a lever pull moves Ready to Spin, the wheel tween's completion moves Spin to
 * ShowResult, and the result view's completion returns to Start. Spins live in
 * CoreData.SpinsAvailable and are added by time through SpinTime and NTP, by rewarded ads and by a
 * currency purchase. Each change to the count re-runs the time grant, the free-spin countdown and
 * the buy button. A second state machine, buttonStatus, picks what the buy button offers and keeps
 * at most one click handler attached. External events are subscribed in OnEnable and removed in
 * OnDisable.
 */
namespace RC.MiniGame
{
    using System;
    using DG.Tweening;
    using RC;
    using RC.Currency;
    using RC.DataItem;
    using RC.SDK;
    using RC.SDK.AdNetwork;
    using RC.UI;
    using RC2;
    using tk2dRuntime.TileMap;
    using UnityEngine;

    using SF = RC.SDK.Analytics;

    public class MiniGames : MonoBehaviour
    {
        /// <summary>
        /// Sprite id set on every lamp around the spin counter when the roulette becomes
        /// Unavailable.
        /// </summary>
        private const int LIGHT_OFF_SPRITE_ID = 105;
        /// <summary>
        /// Assigned in Awake and read through the static instance property, which the static
        /// resetBuyButton uses to reach the live screen.
        /// </summary>
        private static MiniGames instanceCache;

        [Header("BuyButton")]
        [SerializeField] private Transform buyButtonCotainer;
        [SerializeField] private ShadowTextMesh buyButtonTitleText;
        [SerializeField] private ShadowTextMesh buyButtonText;
        [SerializeField] private RC.UI.SimpleBtn buyButton;
        [SerializeField] private GameObject soldOutButton;

        [Header("BackButton")]
        [SerializeField] private CustomizerAction backButton;
        [SerializeField] private AnimationCurve backButtonAnimation;
        [SerializeField] private float backButtonAnimationDuration;

        [Header("Roulette")]
        [SerializeField] private Transform spinningPart;
        [SerializeField] private tk2dTextMesh countOfSpinsText;
        [SerializeField] private LampsContainer lampsAroundSpinsCount;
        [SerializeField] private Lever lever;
        [SerializeField] private LampsContainer arrowIndicators;

        [SerializeField]
        private AnimationCurve spinningAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [Header("Other")]
        [SerializeField] private RouletteResult rouletteResult;
        [SerializeField] private Page page;
        [SerializeField] private RC.UI.SimpleBtn goToLotteryBtn;

        [Header("FreeSpin Timer")]
        [SerializeField] private GameObject freeSpinTimerContainer;
        [SerializeField] private tk2dBaseSprite freeSpinTimerIcon;
        [SerializeField] private tk2dTextMesh freeSpinTimerText;

        /// <summary>
        /// Lamp loop durations: the slower one while Ready, the faster one during a spin.
        /// </summary>
        private float normalLampsSpeed = 2, fastLampSpeed = 0.3f;
        /// <summary>
        /// Caps spins granted by time in addSpinAndSaveTime, and the free-spin timer is hidden once
        /// the count reaches it. Ad rewards and purchases add spins without checking it.
        /// </summary>
        public static int MaxCountOfSpins = 3;
        private Statuses statusCache = Statuses.Unavailable;
        private ButtonStatus buttonStatusCache = ButtonStatus.Nothing;
        private bool showBackButtonCache = true;
        /// <summary>
        /// Seconds accumulated by Update between countdown steps.
        /// </summary>
        private float timer;
        /// <summary>
        /// Static, so the sold-out state outlives the component. A successful purchase sets it and
        /// resetBuyButton clears it.
        /// </summary>
        private static bool soldOut;
        private Tween spinningAnimationCache;
        private Tween backButtonTweenCache, buyButtonTweenCache;
        /// <summary>
        /// -1 marks a value not yet read. The nextFreeSpinIn getter refreshes whenever its cache is
        /// zero or below.
        /// </summary>
        private int adWatchesForSpinsAvailableCache = -1;
        private float nextFreeSpinInCache = -1;
        private bool freeSpinTimerEnableCache;

        public enum Statuses { Start, Unavailable, Ready, Spin, ShowResult, }

        public Statuses status
        {
            get { return statusCache; }
            // The new value is stored before the switch runs, so assignments inside a case
            // re-enter the setter as nested transitions. Assigning the current value does nothing.
            private set
            {
                if (value == statusCache)
                    return;

                var prevStatus = statusCache;
                statusCache = value;
                Debug.LogFormat("MiniGames.status (3f3bfe-0) : Change status of roulette frome {0} to {1} ",
                                prevStatus.ToString(), statusCache.ToString());
                switch (statusCache)
                {
                    // Start is transient: it resolves at once to Ready or Unavailable.
                    // updateBuyButton runs after that nested transition, so it sees the resolved
                    // status.
                    case Statuses.Start:
                        showBackButton = true;
                        if (CoreData.SpinsAvailable > 0)
                        {
                            status = Statuses.Ready;
                        }
                        else
                        {
                            status = Statuses.Unavailable;
                        }

                        updateBuyButton();
                        break;
                    case Statuses.Unavailable:
                        page.LockBack = false;    
                        // The arrow loop is finished gracefully only while the object is active in
                        // the hierarchy; otherwise the animation is killed outright.
                        if (gameObject.activeInHierarchy)
                        {
                            arrowIndicators.FinishLoopAnimation();
                        }
                        else
                        {
                            arrowIndicators.KillAnimation();
                        }
                        lampsAroundSpinsCount.KillAnimation().SetAllBySpriteId(LIGHT_OFF_SPRITE_ID);
                        lever.SetEnable(false);

                        spinningAnimation = null;
                        break;
                    case Statuses.Ready:
                        showBackButton = true;

                        lampsAroundSpinsCount.ResetLooping().StartLoopAnimation().SetDuration(normalLampsSpeed);
                        arrowIndicators.ResetLooping().StartLoopAnimation().SetDuration(1);
                        
                        lever.SetEnable(true);
                        // Raising the lever already hides the back button, before the pull
                        // completes.
                        lever.OnUp = () => showBackButton = false;

                        // A lever pull is the only path from Ready into Spin. Spin clears this
                        // handler on entry.
                        lever.OnPull = () => status = Statuses.Spin;
                        break;
                    case Statuses.Spin:
                        showBackButton = false;
                        // The target sector is chosen first because the rotation below ends on
                        // Sectors.CurrentSectorAngle.
                        Sectors.FindeNewSector();

                        lever.OnPull = null;
                        lampsAroundSpinsCount.SetDuration(fastLampSpeed);
                        arrowIndicators.FinishLoopAnimation().SetDuration(fastLampSpeed);

                        // Turns the wheel for 3 seconds to -1800 plus the sector angle, which is
                        // five full turns plus the offset. For example, a sector angle of 60 gives
                        // a target of -1740 degrees. FastBeyond360 keeps the full travel instead
                        // of the shortest path, and completion moves the status to ShowResult.
                        spinningAnimation = spinningPart
                            .DOLocalRotate(Vector3.forward * (-1800 + Sectors.CurrentSectorAngle), 3, RotateMode.FastBeyond360)
                            .SetEase(Ease.InOutCubic).SetEase(spinningAnimationCurve)
                            .OnComplete(() => status = Statuses.ShowResult);

                        // The spin is charged when the wheel starts, not when the result is shown.
                        CoreData.SpinsAvailable--;
                        break;
                    case Statuses.ShowResult:
                        showBackButton = false;
                        lampsAroundSpinsCount.StartBlinkAnimation();
                        // The handler first returns to Start and then clears OnComplete, so
                        // handlers do not pile up across spins.
                        rouletteResult.OnComplete += () =>
                        {
                            status = Statuses.Start;
                            rouletteResult.OnComplete = null;
                        };
                        rouletteResult.Show();
                        break;
                }
            }
        }

        /// <summary>
        /// None is set for every status except Unavailable; Nothing is set in OnDisable and is the
        /// starting value. Both hide the button, since neither sets any text.
        /// </summary>
        private enum ButtonStatus { None, WatchAd, Buy, Nothing, SoldOut, }

        private ButtonStatus buttonStatus
        {
            get { return buttonStatusCache; }
            set
            {
                if (buttonStatusCache == value)
                    return;

                var prevStatus = buttonStatusCache;
                buttonStatusCache = value;
                Debug.LogFormat("MiniGames.buttonStatus (3f3bfe-1) : Change status of button frome {0} to {1} ",
                    prevStatus.ToString(), buttonStatusCache.ToString());

                // Detaches the previous state's handler, so at most one of buySpin and watchAd is
                // subscribed at a time.
                switch (prevStatus)
                {
                    case ButtonStatus.Buy:
                        buyButton.OnButtonClick -= buySpin;
                        break;
                    case ButtonStatus.WatchAd:
                        buyButton.OnButtonClick -= watchAd;
                        break;
                }

                // hasText decides whether the container ends up visible. Only WatchAd, and Buy
                // with a SPINSPACK1 entry, set it.
                bool hasText = false;
                buyButtonTitleText.gameObject.SetActive(false);
                soldOutButton.gameObject.SetActive(false);

                switch (buttonStatusCache)
                {
                    case ButtonStatus.Buy:
                        // Without a SPINSPACK1 entry in the shop, the Buy state sets no text and
                        // the container shrinks away.
                        if (CoreDataShop.Purchases.ContainsKey(CoreDataShop.PurchaseType.SPINSPACK1))
                        {
                            buyButtonTitleText.gameObject.SetActive(true);
                            buyButtonTitleText.setText(TextPresets.Get(TextPresets.Buy_spins));
                            hasText = true;

                            buyButtonText.setText(
                                TextFormatter.FormatCurrency(
                                    CoreDataShop.Purchases[CoreDataShop.PurchaseType.SPINSPACK1].GameCurrency));
                            buyButton.OnButtonClick += buySpin;
                        }

                        break;
                    case ButtonStatus.WatchAd:
                        buyButtonTitleText.gameObject.SetActive(true);
                        buyButtonTitleText.setText(TextPresets.Get(TextPresets.ROULETTE_ONE_MORE_TIME));
                        hasText = true;

                        buyButtonText.setText(TextPresets.Get(TextPresets.WATCH_VIDEO));
                        buyButton.OnButtonClick += watchAd;
                        break;
                    // Sold out shows a separate object and still hides the container, since
                    // hasText stays false.
                    case ButtonStatus.SoldOut:
                        soldOutButton.gameObject.SetActive(true);
                        break;
                }

                // Hiding disables the button, shrinks the container to zero and deactivates it on
                // completion. Showing activates it, grows it to full size and enables the button
                // only when the tween ends, so it cannot be clicked mid-animation. Nothing happens
                // if visibility already matches, and both paths use the back button's duration and
                // curve.
                if (buyButtonCotainer.gameObject.activeSelf && !hasText)
                {
                    buyButton.enabled = false;
                    buyButtonTween = buyButtonCotainer
                        .DOScale(0, backButtonAnimationDuration)
                        .OnComplete(() => buyButtonCotainer.gameObject.SetActive(false));
                }
                else if (!buyButtonCotainer.gameObject.activeSelf && hasText)
                {
                    buyButtonCotainer.gameObject.SetActive(true);
                    buyButtonTween = buyButtonCotainer
                        .DOScale(1f, backButtonAnimationDuration).SetEase(backButtonAnimation)
                        .OnComplete(() => buyButton.enabled = true);
                }
            }
        }

        private bool showBackButton
        {
            set
            {
                // Repeated values are ignored, so a tween starts only on a real change.
                if (showBackButtonCache == value)
                    return;
                showBackButtonCache = value;


                // While the object is inactive, the target state is applied at once without a
                // tween: scale is reset to one and the objects are toggled instead.
                if (!gameObject.activeInHierarchy)
                {
                    backButton.transform.localScale = Vector3.one;
                    backButton.enabled = value;
                    goToLotteryBtn.enabled = value;
                    backButton.gameObject.SetActive(value);
                    goToLotteryBtn.gameObject.SetActive(value);
                    page.LockBack = !value;
                    return;
                }

                // Showing enables both buttons and unlocks the page's back only after the scale-up
                // finishes.
                if (value)
                {
                    backButtonTween = backButton.transform
                        .DOScale(1, backButtonAnimationDuration).SetEase(backButtonAnimation)
                        .OnComplete(() =>
                        {
                            backButton.enabled = true;
                            goToLotteryBtn.enabled = true;
                            page.LockBack = false;
                        });
                }
                else
                {
                    // Hiding disables input and locks back before the scale-down starts, so
                    // nothing can be tapped while the button shrinks.
                    backButton.enabled = false;
                    goToLotteryBtn.enabled = false;
                    page.LockBack = true;
                    backButtonTween = backButton.transform
                        .DOScale(0, backButtonAnimationDuration);
                }
            }
        }

        /// <summary>
        /// Persisted in PlayerPrefs under "AdWathesForSpinRemains". The getter rereads the key on
        /// every access and yields 100000 when it is absent, until addSpinAndSaveTime or the
        /// first-spin grant stores the shop value.
        /// </summary>
        private int adWatchesForSpinsAvailable
        {
            get
            {
                adWatchesForSpinsAvailableCache = PlayerPrefs.GetInt("AdWathesForSpinRemains", 100000);
                return adWatchesForSpinsAvailableCache;
            }
            set
            {
                Debug.LogFormat("MiniGames.adWatchesForSpinsAvailable (3f3bfe-2) : status : " +
                    "Change adWatchesForSpinsAvailableCache frome {0} to {1} ",
                    adWatchesForSpinsAvailable, value);
                adWatchesForSpinsAvailableCache = value;
                updateBuyButton();
                PlayerPrefs.SetInt("AdWathesForSpinRemains", adWatchesForSpinsAvailableCache);
            }
        }

        /// <summary>
        /// spinningAnimation is also read by onApplicationActive to pause or resume the wheel.
        /// </summary>
        private Tween spinningAnimation { get { return spinningAnimationCache; } set { DOEAnimation.SetTween(ref spinningAnimationCache, value); } }
        private Tween backButtonTween { set { DOEAnimation.SetTween(ref backButtonTweenCache, value); } }
        private Tween buyButtonTween { set { DOEAnimation.SetTween(ref buyButtonTweenCache, value); } }

        /// <summary>
        /// Seconds until the next free spin. Reading it at zero or below refreshes it through
        /// updateFreeSpinTimer, so the countdown recomputes itself once it runs out. Writing it
        /// reformats the label as hh:mm:ss and recentres the icon and text.
        /// </summary>
        private float nextFreeSpinIn
        {
            get
            {
                if (nextFreeSpinInCache <= 0)
                    updateFreeSpinTimer();
                return nextFreeSpinInCache;
            }
            set
            {
                nextFreeSpinInCache = value;
                freeSpinTimerText.text = TextFormatter.FormatTimeHhmmss(nextFreeSpinInCache);
                RC2Utill.PositionIconAndText(freeSpinTimerIcon, freeSpinTimerText, RC2Utill.Anchor.Middle);
            }
        }

        private bool freeSpinTimerEnable
        {
            get { return freeSpinTimerEnableCache; }
            set
            {
                freeSpinTimerEnableCache = value;
                freeSpinTimerContainer.SetActive(value);
            }
        }

        public static MiniGames instance { get { return RC2Utill.GetInstance(ref instanceCache); } }

        /// <summary>
        /// Registers the singleton, initialises the lamps and sectors, then deactivates the object
        /// until something activates it. Page entry is hooked to comeInThisPage.
        /// </summary>
        private void Awake()
        {
            instanceCache = this;
            lampsAroundSpinsCount.Init(this);
            arrowIndicators.Init(this);

            Sectors.InitSectors(rouletteResult, spinningPart);

            gameObject.SetActive(false);

            page.OnComeInStart = comeInThisPage;
        }

        private void OnEnable()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("MiniGames.OnEnable (3f3bfe-3)");

            GlobalTimeCounter.OnApplicationActive += onApplicationActive;
            MobMediationSDK.OnAdRewardedSuccess += onAdRewardedVideoResultSuccess;
            NativeSDK.StoreSendCallbackEvent += resetBuyButton;
            NTP.DateChanged += onDateChanged;
            CoreData.OnSpinsAvailableChanged += onSpinsAvailableChanged;
            // Called once directly so the count label, time grants, timer and status are current
            // on opening, without waiting for a change event.
            onSpinsAvailableChanged();
            updateBuyButton();
            // When Sectors.TryLoad holds, the result display resumes directly: status goes to
            // ShowResult and the wheel is placed at the sector angle without spinning.
            if (Sectors.TryLoad)
            {
                status = Statuses.ShowResult;
                spinningPart.transform.localRotation = Quaternion.Euler(0, 0, Sectors.CurrentSectorAngle);
            }
        }

        private void OnDisable()
        {
            // Forcing Unavailable stops the lamps and lever, and Nothing detaches any buy-button
            // click handler.
            status = Statuses.Unavailable;
            buttonStatus = ButtonStatus.Nothing;
            CoreData.OnSpinsAvailableChanged -= onSpinsAvailableChanged;
            GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
            MobMediationSDK.OnAdRewardedSuccess -= onAdRewardedVideoResultSuccess;
            NativeSDK.StoreSendCallbackEvent -= resetBuyButton;
            NTP.DateChanged -= onDateChanged;
            CoreData.OnSpinsAvailableChanged -= updateFreeSpinTimer;
        }

        /// <summary>
        /// Counts down in steps of just over a second: time accumulates until it exceeds 1, then
        /// the whole amount is subtracted. For example, with 0.4 s left and 1.02 s accumulated the
        /// value becomes -0.62, and the next read recomputes it from SpinTime.
        /// </summary>
        private void Update()
        {
            if (!freeSpinTimerEnable) return;
            timer += Time.deltaTime;
            if (timer > 1)
            {
                nextFreeSpinIn -= timer;
                timer = 0;
            }
        }

        private void addSpin(int newSpins)
        {
            // During an active Roulette DoubleCount event the passed count is replaced by 2,
            // whatever it was, so one ad reward yields 2 spins.
            if (GameEventsData.SomeGameEventIsActive
                && GameEventsData.ActiveGameEvent.CurrentEventTarget == GameEvent.EventTarget.Roulette
                && GameEventsData.ActiveGameEvent.CurrentEventType == GameEvent.EventType.DoubleCount)
            {
                newSpins = 2;
            }

            Debug.LogFormat("MiniGames.addSpin (3f3bfe-4) : newSpins : {0}", newSpins);
            CoreData.SpinsAvailable += newSpins;
        }

        private void addSpinAndSaveTime(int newSpins)
        {
            // The ad-watch allowance and the saved spin time are reset before the cap check, so
            // they change even when no spin is granted.
            adWatchesForSpinsAvailable = CoreDataShop.AdWatchesForSpins;
            SpinTime.SaveSpinTime();
            // Above the cap nothing is added; otherwise the grant is clamped to the room left. For
            // example, with a cap of 3, 1 spin held and 5 due, 3 - 1 = 2 spins are added. With 3
            // held, 0 is passed on.
            if (CoreData.SpinsAvailable > MaxCountOfSpins) return;
            int maxNewSpins = Mathf.Max(0, MaxCountOfSpins - CoreData.SpinsAvailable);
            newSpins = Mathf.Min(newSpins, maxNewSpins);
            Debug.LogFormat("MiniGames.addSpinAndSaveTime (3f3bfe-5)");
            addSpin(newSpins);

        }

        public void newSpinByTime()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("MiniGames.newSpinByTime (3f3bfe-2)");

            // Time-based grants are skipped entirely when NTP is not available.
            if (!NTP.IsOk)
            {
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("MiniGames.newSpinByTime (3f3bfe-3) : No access to a NTP server");
                return;
            }

            // With no previous spin time, the current time becomes the baseline and no time-based
            // spins are counted.
            if (!SpinTime.PrevFreeSpinTime.HasValue)
            {
                SpinTime.SaveSpinTime();

                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("MiniGames.newSpinByTime (3f3bfe-4) : First launch game");
                if (!PlayerPrefs.HasKey("WereGivenSpin")) // for giving first spin
                {
                    CoreData.SpinsAvailable++;
                    adWatchesForSpinsAvailable = CoreDataShop.AdWatchesForSpins;
                    PlayerPrefs.SetInt("WereGivenSpin", 1);
                    if (SplashDevMenu.isLogDebugInfo)
                        Debug.Log("MiniGames.newSpinByTime (3f3bfe-5) : Give spin first time");
                }

                return;
            }

            // Only a positive count from SpinTime.CountOfDateToGiveSpin leads to a grant and a
            // newly saved time.
            var newSpins = SpinTime.CountOfDateToGiveSpin();
            if (newSpins > 0)
                addSpinAndSaveTime(newSpins);
        }

        /// <summary>
        /// Credits five spins directly to CoreData, bypassing the time cap, then recalculates the
        /// button through resetBuyButton, which also clears soldOut.
        /// </summary>
        private void provide()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("MiniGames.Provide (3f3bfe-6)");
            CoreData.SpinsAvailable += 5;
            resetBuyButton();
        }


        /// <summary>
        /// Charges the SPINSPACK1 game-currency price through CurrencyManager.TryBuy, with
        /// successReaction as the callback. Nothing happens when the shop has no such entry.
        /// </summary>
        private void buySpin(object obj)
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("MiniGames.buySpin (3f3bfe-7)");

            if (CoreDataShop.Purchases.ContainsKey(CoreDataShop.PurchaseType.SPINSPACK1))
            {
            CurrencyManager.TryBuy(CoreDataShop.Purchases[CoreDataShop.PurchaseType.SPINSPACK1].GameCurrency,
                CurrencyManager.REASON_OF_CHANGE.buy_spins, this, successReaction);
        }
        }

        /// <summary>
        /// Marks the pack sold out and shows that state before provide credits the spins.
        /// </summary>
        private void successReaction(object sender)
        {
            soldOut = true;
            buttonStatus = ButtonStatus.SoldOut;
            provide();
        }

        /// <summary>
        /// Hands this object to SplashManager before loading the ad. The reward returns through
        /// onAdRewardedVideoResultSuccess, which OnEnable subscribes.
        /// </summary>
        private void watchAd(object obj)
        {
            SplashManager.Instance.gameObject = gameObject;
            SplashManager.loadAd(2);
        }

        /// <summary>
        /// Each reward adds one spin (two during a Roulette DoubleCount event) and decrements the
        /// ad allowance, whose setter persists it and refreshes the button. Analytics log the base
        /// amount of 1.
        /// </summary>
        public void onAdRewardedVideoResultSuccess()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log(
                "MiniGames.onAdRewardedVideoFinished (3f3bfe-11) : SplashRoulette: " +
                "Video for additional spin was finished.");
            var rewardAmount = 1;
            addSpin(rewardAmount);
            adWatchesForSpinsAvailable--;
            SF.Instance.LogEventFinishWatchAd("Roulette", "rewarded", "Spins", rewardAmount);
        }

        /// <summary>
        /// A date change from NTP re-runs the time grant and the countdown.
        /// </summary>
        private void onDateChanged(DateTime date)
        {
            newSpinByTime();
            updateFreeSpinTimer();
        }

        /// <summary>
        /// Runs on every spin-count change. Moving from Unavailable to Start makes the roulette
        /// Ready again as soon as spins appear.
        /// </summary>
        private void onSpinsAvailableChanged()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("MiniGames.onSpinsAvailableChanged (3f3bfe-13)");
            newSpinByTime();
            updateFreeSpinTimer();
            countOfSpinsText.text = CoreData.SpinsAvailable.ToString();
            if (status == Statuses.Unavailable)
                status = Statuses.Start;
            updateBuyButton();
        }

        /// <summary>
        /// stat 0 pauses the wheel tween and any other value resumes it. Grants and the countdown
        /// are refreshed first.
        /// </summary>
        private void onApplicationActive(int stat)
        {
            Debug.LogFormat("MiniGames.onApplicationActive (3f3bfe-14) : (stat : {0})", stat);
            newSpinByTime();
            updateFreeSpinTimer();
            if (spinningAnimation != null)
            {
                if (stat == 0)
                    spinningAnimation.Pause();
                else spinningAnimation.Play();
            }
        }

        private void comeInThisPage()
        {
            BarController.Show(this);
            //Для того чтобы плей бтн не перекрывал скролл.
            KTplayButtonController.Instance.gameObject.SetActive(false);
        }

        /// <summary>
        /// The button is offered only while the roulette is Unavailable; other states hide it with
        /// None. Priority goes to an available rewarded video with ad watches left, then the
        /// sold-out state, then the purchase.
        /// </summary>
        private void updateBuyButton()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("MiniGames.updateBuyButton (3f3bfe-15)");

            if (status != Statuses.Unavailable)
            {
                buttonStatus = ButtonStatus.None;
                return;
            }

            var canWatchAd = MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.freeSpin);
            if (canWatchAd && adWatchesForSpinsAvailable > 0)
            {
                buttonStatus = ButtonStatus.WatchAd;
                return;
            }

            if (soldOut)
            {
                buttonStatus = ButtonStatus.SoldOut;
                return;
            }

            buttonStatus = ButtonStatus.Buy;
        }

        /// <summary>
        /// Static so it can be subscribed to NativeSDK.StoreSendCallbackEvent. It clears the static
        /// soldOut flag and refreshes the button on the current instance if one exists.
        /// </summary>
        private static void resetBuyButton()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("MiniGames.resetBuyButton (3f3bfe-16)");
            soldOut = false;
            if (instance != null)
                instance.updateBuyButton();
        }

        /// <summary>
        /// The countdown is hidden and set to -1 when spins are at or above the cap, or when
        /// SpinTime has no next time. Otherwise the remaining seconds are measured from NTP time
        /// shifted by SpinTime.PrevFreeSpinTimeOffset; for example, a next time 90 s after that
        /// shifted now gives 90.
        /// </summary>
        private void updateFreeSpinTimer()
        {
            var nextSpinTime = SpinTime.GetNextSpinTime();

            if (CoreData.SpinsAvailable >= MaxCountOfSpins || nextSpinTime == null)
            {
                freeSpinTimerEnable = false;
                nextFreeSpinIn = -1;
                return;
            }

            freeSpinTimerEnable = true;
            var now = NTP.Instance.DateNow + SpinTime.PrevFreeSpinTimeOffset;
            nextFreeSpinIn = (float) (nextSpinTime.Value - now).TotalSeconds;
        }
    }
}
