/*
 * Keeps the lottery's play/buy button in step with the ticket currency, and stores and pays out a
 * won prize. OnEnable subscribes to balance, shop and button events, then checks the balance and
 * any stored prize straight away. OnDisable removes the same handlers. A prize is written under
 * the "LotteryGift" key by saveWinnedGift. That key is deleted only after giveGiftAction grants
 * the prize, so a prize that was never claimed is shown again the next time the box is enabled.
 * Buying goes through CurrencyManager.TryBuy, and completeReaction adds the tickets.
 */
using System.Linq;
using DG.Tweening;
using RC;
using RC.Currency;
using RC.SDK;
using UnityEngine;
using MiniGame = RC.MiniGame;
using UI = RC.UI;
using DataItem = RC.DataItem;

public class LotteryBox : MonoBehaviour
{
    /// <summary>
    /// Switcher indices: they follow the order of the AddObject calls in Awake, the text mesh first
    /// and the buy container second.
    /// </summary>
    private const int TAP_AND_MATCH = 0;
    private const int COST = 1;

    [Header("Menu")]
    [SerializeField]
    private LotteryMenu lotteryMenu;

    [Header("buyBt")]
    [SerializeField]
    private GameObject buyBtnContainer;
    [SerializeField]
    private ShadowTextMesh buyBtnTitleText;
    [SerializeField]
    private tk2dUIItem buyBtn;
    [SerializeField]
    private tk2dUIItem infoBtn;
    [SerializeField]
    private RC2.ObjectSwitcher switcher;
    [SerializeField]
    private Transform buyBtnConst;
    [SerializeField]
    private ShadowTextMesh TapAndMatchTextMesh;
    [SerializeField]
    private ShadowTextMesh CostTextMesh;

    [Header("Other")]
    [SerializeField]
    private ShadowTextMesh infoText;

    private Currency tickets;

    /// <summary>
    /// Write-only property: each assignment goes through DOEAnimation.SetTween with
    /// pulseTweenCache.
    /// </summary>
    private Tween pulseTween
    {
        set { DOEAnimation.SetTween(ref pulseTweenCache, value); }
    }

    private Tween pulseTweenCache;
    private CoreDataShop.PurchaseType purchaseType = CoreDataShop.PurchaseType.LOTTERY_TICKET;
    private LotteryCollection collection;
    /// <summary>
    /// Starts as None, so the first assignment to stat always runs its switch.
    /// </summary>
    private BoxStats statCache;

    private enum BoxStats
    {
        None,
        HasTicket,
        NoTickets
    }

    /// <summary>
    /// Does nothing when the value is unchanged. Because of that, buyTicket is added to the click
    /// event once per move into NoTickets and removed on the move to HasTicket, so clicks are never
    /// counted twice.
    /// </summary>
    BoxStats stat
    {
        set
        {
            if (statCache == value)
            { return; }
            statCache = value;
            switch (statCache)
            {
                case BoxStats.HasTicket:
                    pulseTween = null;
                    buyBtn.OnClick -= buyTicket;
                    switcher.Switch(TAP_AND_MATCH);
                    break;
                case BoxStats.NoTickets:
                    pulseAnimation();
                    // Shows the price in game currency. UpdateTicketPrice may later replace this
                    // text with a store price.
                    string value1 = TextFormatter.FormatCurrency(CoreDataShop.GetGameCurrencyByPurchaseType(purchaseType));
                    switcher.Switch(COST);
                    CostTextMesh.setText(value1);
                    buyBtn.OnClick += buyTicket;
                    break;
            }
        }
    }

    void Awake()
    {
        tickets = CurrencyManager.GetCurrency(CurrencyType.TICKET);
        buyBtnContainer.SetActive(false);
        // The order here sets the switcher indices: 0 shows the tap-and-match text and 1 shows the
        // buy container.
        switcher.AddObject(TapAndMatchTextMesh.gameObject);
        switcher.AddObject(buyBtnContainer);
    }

    void OnEnable()
    {
        collection = LotteryCollection.Instance;
        tickets.onBalanceChange += OnTicketBalanceChangedAction;
        CoreDataShop.PurchasesWasUpdated += purchasesWasUpdatedAction;
        NativeSDK.ShopPriceWasLoaded += shopPriceWasLoadedAction;
        NativeSDK.StoreSendCallbackEvent += storeSendCallbackEvent;
        infoBtn.OnClick += infoButtonClickedAction;

        // Runs once by hand so the button state matches the current balance before any balance
        // event arrives.
        OnTicketBalanceChangedAction();
        switcher.OnEnable();
        checkUngivedPrize();
    }

    void OnDisable()
    {
        tickets.onBalanceChange -= OnTicketBalanceChangedAction;
        CoreDataShop.PurchasesWasUpdated -= purchasesWasUpdatedAction;
        NativeSDK.ShopPriceWasLoaded -= shopPriceWasLoadedAction;
        NativeSDK.StoreSendCallbackEvent -= storeSendCallbackEvent;
        infoBtn.OnClick -= infoButtonClickedAction;
        switcher.OnDisable();
    }

    void resetBuyBtnContainer()
    {
        buyBtnContainer.SetActive(true);
        buyBtnContainer.transform.localScale = Vector3.one;
    }

    void pulseAnimation()
    {
        // The scale is reset first so each pulse starts from normal size. The callback given to
        // Pulse clears the cache field.
        buyBtn.transform.localScale = Vector3.one;
        pulseTween = AnimationPresets.Instance.Pulse(buyBtn.transform, pulseTweenCache, () => { pulseTweenCache = null; });
    }

    public int TicketBalance
    { 
		// Read from the currency itself: the menu asks when the lottery first opens, before this
		// box's Awake.
		get
        { return CurrencyManager.GetCurrency(CurrencyType.TICKET).GetBalance(); }
    }

    void OnTicketBalanceChangedAction()
    {
        // While a game is running (a static flag), the box stays in HasTicket whatever the
        // balance, and the cells are left as they are.
        if (LotteryMenu.lotteryGameStarted)
        {
            stat = BoxStats.HasTicket;
            return;
        }

        // For example, a balance of 0 gives NoTickets and turns every cell off. A balance of 2
        // gives HasTicket and turns them on.
        if (TicketBalance > 0)
        {
            stat = BoxStats.HasTicket;
            lotteryMenu.MakeAllCellsAvailable(true);
        }
        else
        {
            stat = BoxStats.NoTickets;
            lotteryMenu.MakeAllCellsAvailable(false);
        }
    }

    void checkUngivedPrize()
    {
        // The key exists only between saveWinnedGift and a successful giveGiftAction, so its
        // presence means a prize was won but not yet granted.
        if (PlayerPrefs.HasKey("LotteryGift"))
        {
            var prize = MiniGame.LotteryPoolData.QuaternionToLotteryPrize(PlayerPrefsX2.GetQuaternion("LotteryGift"));
            saveWinnedGift(prize);
            showSplashLotteryPrize(prize);
        }
    }

    /// <summary>
    /// Builds the splash gift from the prize category. Coins use a fixed resource id and the
    /// prize's reward amount; parts and equipment use PrizeId. Any other category leaves gift null,
    /// so nothing is queued or saved.
    /// </summary>
    public void saveWinnedGift(MiniGame.LotteryPrize prize)
    {
        const int COINS_RESID = 651;

        SplashLotteryPrize splashLotteryPrize = SplashController.Instance.splashLotteryPrize;
        splashLotteryPrize.Clear();

        SplashLotteryPrize.Gift gift = null;

        switch (prize.prizeCategory)
        {
            case MiniGame.LotteryPrize.PrizeCategory.coins:
                gift = new SplashLotteryPrize.Gift(COINS_RESID, "Coins", CurrencyType.COINS, prize.reward, giveGiftAction);
                break;
            case MiniGame.LotteryPrize.PrizeCategory.part:
            case MiniGame.LotteryPrize.PrizeCategory.equip:
                gift = new SplashLotteryPrize.Gift(prize.PrizeId, giveGiftAction);
                break;
        }
        
        if (gift != null)
        {
            splashLotteryPrize.AddFirst(gift);
            // Saving the prize encoded as a quaternion lets checkUngivedPrize bring it back after
            // a restart.
            PlayerPrefsX2.SetQuaternion("LotteryGift", MiniGame.LotteryPoolData.LotteryPrizeToQuaternion(prize));
        }
    }

    /// <summary>
    /// Opens the splash with whatever saveWinnedGift queued, so that call must come first.
    /// </summary>
    public void showSplashLotteryPrize(MiniGame.LotteryPrize prize)
    {
        SplashLotteryPrize splashLotteryPrize = SplashController.Instance.splashLotteryPrize;
        splashLotteryPrize.OpenSplash();
    }

    void giveGiftAction(SplashLotteryPrize.Gift gift)
    {
        gift.GiveGift();

        // Marks the pool's real prize as given, but only when the index is inside the status list.
        // For example, with 4 statuses an index of 4 takes the else branch. That branch returns
        // before anything is saved, so the "LotteryGift" key and the started flag are left in
        // place.
        if (MiniGame.LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList.Count > MiniGame.LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex)
        {
            MiniGame.LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList[MiniGame.LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex] = true;
        }
        else
        {
            if (UI.SplashDevMenu.isLogDebugInfo)
            {
                Debug.LogError("LotteryBox.giveGiftAction : PoolPrizeStatusList havent index " + MiniGame.LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex);
            }
            return;
        }

        PlayerPrefs.SetInt("LotteryPoolRealPrizeIndex", MiniGame.LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex);
        var statusBoolArray = MiniGame.LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList.ToArray();
        // The key is built from the pool number: pool 2 is saved as "LotteryPrizesStatusOfPool2".
        PlayerPrefsX.SetBoolArray("LotteryPrizesStatusOfPool" + MiniGame.LotteryPoolData.CurrentPoolValue.poolNumber, statusBoolArray);
        LotteryMenu.lotteryGameStarted = false;
        PlayerPrefs.DeleteKey("LotteryGift");
        PlayerPrefs.Save();

        switch (gift.type)
        {
            case SplashLotteryPrize.Type.Currency:
                break;
            case SplashLotteryPrize.Type.Part:
            case SplashLotteryPrize.Type.Equipment:
                // A part or equipment prize that belongs to the real lottery collection opens the
                // collection page. Coin prizes stay where they are.
                if (MiniGame.LotteryPoolData.LotteryCollectionRealPrizesIds.Contains(gift.spriteId))
                {
                    RC2.PageController.MoveToPageFunc(collection.page);
                }
                break;
        }

        lotteryMenu.ResetplayField();
        stat = BoxStats.NoTickets;
    }

    void purchasesWasUpdatedAction()
    {}

    void buyTicket()
    {
        if (UI.SplashDevMenu.isLogDebugInfo)
        {
            print("LotteryMenu.buyTicket (3f3xcfe-0)");
        }
        // The cost is the shop entry's game-currency price. completeReaction is passed in so
        // tickets are added only when the purchase completes.
        CurrencyManager.TryBuy(CoreDataShop.Purchases[purchaseType].GameCurrency, CurrencyManager.REASON_OF_CHANGE.buy_ticket, this, completeReaction);

    }

    void infoButtonClickedAction()
    {
        collection.UpdateView();

        RC2.PageController.MoveToPageFunc(collection.page);
    }

    void shopPriceWasLoadedAction()
    {
        UpdateTicketPrice();
    }

    void storeSendCallbackEvent()
    {
    }

    void UpdateTicketPrice()
    {
        // The store price is shown only when the ticket is an in-app purchase; otherwise the
        // game-currency text stays.
        var model = (CoreDataShop.Purchases[CoreDataShop.PurchaseType.LOTTERY_TICKET]) as DataItem.Purchase.InApplicationPurchaseInfo;
        if(model != null)
        {
            string formattedPrice = NativeStore.Instance.GetFormattedPriceByProductID(model.ProductID);
            CostTextMesh.setText(formattedPrice);
        }
    }

    private void completeReaction(object sender)
    {
        // Adds the shop's fixed ticket count for each completed purchase.
        CoreDataShop.provideTickets(CoreDataShop.LOTTERY_TICKET_COUNT);
    }
}
