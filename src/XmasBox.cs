/*
 * Drives the Christmas gift box button from the token balance and XmasCollection, choosing one of
 * three states; each state decides the buy button's click handler, whether it pulses and which
 * label the ObjectSwitcher shows. Pressing the button draws a gift with XmasCollection.GenGift and
 * stores it in PlayerPrefs, then either moves to the target page or, with no target page, opens
 * the gift splash directly. On the box's own page OnEnable also opens that splash. Splash
 * callbacks charge tokens, hand out the gift, clear the stored gift and refresh the state. A
 * free-token entry and the free cabin are handled in the same flow.
 */
using UnityEngine;
using RC;
using RC.Currency;
using RC.SDK;
using RC.UI;
using RC2;
using DG.Tweening;

public class XmasBox : MonoBehaviour
{
    enum BoxStats
    {
        Empty, TryGiveGift, ShowOffer
    }

    const int BUY_BTN_TEXT   = 0;
    const int BUY_BTN_COST   = 1;

    /// <summary>
    /// PlayerPrefs key for the gift ID drawn but not yet handed out; -1 means none is waiting.
    /// </summary>
    const string GIFT_EQUIP_KEY = "Xmas2016Gift";
    /// <summary>
    /// Static, so every box shares it; -1 means PlayerPrefs has not been read yet.
    /// </summary>
    static int giftCache = -1;

    [Header("buyBt")]

    [SerializeField] GameObject buyBtnContainer;
    [SerializeField] ShadowTextMesh buyBtnTitleText;
    [SerializeField] tk2dUIItem buyBtn;
    [SerializeField] ObjectSwitcher switcher;
    [SerializeField] Transform buyBtnConst;
    [SerializeField] ShadowTextMesh buyBtnGet;

    [Header("Other")]

    [SerializeField] ShadowTextMesh infoText;
    [SerializeField] Pages.Id targetPageId;
    [SerializeField] global::RC2.Page page;

    Currency         tokens;

    #region var
    Tween pulseTweenCache;
    DG.Tweening.Tween pulseTween { set { DOEAnimation.SetTween(ref pulseTweenCache, value); } }

    XmasCollection collection;

    BoxStats  statCache;
    /// <summary>
    /// Removes the handler the old state added, using statCache before it is overwritten, then
    /// stores the new state, refreshes text and adds the new handler. Empty without a target page
    /// never added one, which is why its removal is conditional. Because this runs on every
    /// assignment, re-setting the same state still leaves exactly one subscription.
    /// </summary>
    BoxStats stat
    {
        set
        {
            switch (statCache)
            {
                case BoxStats.Empty:
                    if (targetPageId != Pages.Id.None) buyBtn.OnClick -= pressButton;
                    break;
                case BoxStats.TryGiveGift:
                    buyBtn.OnClick -= pressButton;
                    break;
                case BoxStats.ShowOffer:
                    buyBtn.OnClick -= showOffer;
                    break;
            }
            
            statCache = value;
            updateText();
            switch (statCache)
            {
                case BoxStats.Empty:
                    pulseTween = null;
                    // With nothing left to collect and no page to go to, the button is hidden;
                    // with a target page it stays to navigate there.
                    if (targetPageId == Pages.Id.None)
                    {
                        hideBuyBtnContainer();
                    }
                    else
                    {
                        resetBuyBtnContainer();
                        buyBtn.OnClick += pressButton;
                    }
                    break;
                case BoxStats.TryGiveGift:
                    resetBuyBtnContainer();
                    pulseAnimation();
                    buyBtn.OnClick += pressButton;
                    break;
                case BoxStats.ShowOffer:
                    resetBuyBtnContainer();
                    pulseTween = null;
                    buyBtn.OnClick += showOffer;
                    break;
            }
        }
    }

    /// <summary>
    /// True while the XMAS2015_XMAS1_CABIN equipment is unowned; GenGift hands that item out before
    /// anything else and giveGiftAction charges no tokens for it.
    /// </summary>
    public bool HasFreeGift
    {
        get { return !CoreDataShop.EquipmentWasPurchased(CoreDataShop.XMAS2015_XMAS1_CABIN); }
    }

    /// <summary>
    /// Reads PlayerPrefs once, then passes the value through CheckGift, which may swap an
    /// already-owned gift for another from the pull or return -1. The setter writes PlayerPrefs but
    /// does not save; giveGiftAction calls Save.
    /// </summary>
    static int gift
    {
        get
        {
            if (giftCache < 0)
            {
                giftCache = PlayerPrefs.GetInt(GIFT_EQUIP_KEY, -1);
            }

            return XmasCollection.Instance.CheckGift(giftCache);
        }
        set
        {
            giftCache = value;
            PlayerPrefs.SetInt(GIFT_EQUIP_KEY, value);
        }
    }
    #endregion

    void Awake()
    {
        tokens = CurrencyManager.GetCurrency(CurrencyType.TOKENS);
        // The container stays hidden until the first state change shows or hides it.
        buyBtnContainer.SetActive(false);

        // Registration order fixes the switcher indices: 0 is the Get label, 1 the cost.
        switcher.AddObject(buyBtnGet.gameObject);
        switcher.AddObject(buyBtnConst.gameObject);
    }

    void OnEnable()
    {
        // collection must be set before updateView, which reads it through updateView and
        // updateText.
        collection = XmasCollection.Instance;
        tokens.onBalanceChange += updateView;
        updateView();
        switcher.OnEnable();
        if (PageController.CurrentPage == page.PageId)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("XmasBox.OnEnable (6ecfc09-0) Try show SplashGift. CurrentPage:" + PageController.CurrentPage);
            showSplash();
        }
        else
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("XmasBox.OnEnable (6ecfc09-1) CurrentPage:" + PageController.CurrentPage);
        }
    }

    void OnDisable()
    {
        tokens.onBalanceChange -= updateView;
        // Setting Empty removes whatever click handler the current state attached.
        stat = BoxStats.Empty;
        switcher.OnDisable();
    }

    void resetBuyBtnContainer()
    {
        buyBtnContainer.SetActive(true);
        buyBtnContainer.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Already-hidden containers are left alone; one that is active but under an inactive parent is
    /// switched off directly instead of through AnimationPresets.Hide.
    /// </summary>
    void hideBuyBtnContainer()
    {
        if (!buyBtnContainer.activeSelf) return;
        if (!buyBtnContainer.activeInHierarchy)
        {
            buyBtnContainer.SetActive(false);
            return;
        }
        AnimationPresets.Instance.Hide(buyBtnContainer.transform, null);
    }

    void pulseAnimation()
    {
        // Scale is reset so the pulse starts from normal size; the callback passed in clears
        // pulseTweenCache.
        buyBtn.transform.localScale = Vector3.one;
        pulseTween = AnimationPresets.Instance.Pulse(buyBtn.transform, pulseTweenCache, () =>
        {
            pulseTweenCache = null;
        });
    }

    void updateText()
    {
        // Shows collected against total, for example 12/20, from the counts
        // XmasCollection.UpdateView computed.
        if (buyBtnTitleText != null) buyBtnTitleText.setText(collection.usedPartOrdEquipments + "/" + XmasCollection.AllGiftCount);
        if (infoText != null)
        {
            switch (statCache)
            {
                case BoxStats.Empty:
                    infoText.setText(TextPresets.Get(TextPresets.XMAS2016_YOUVE_COLLECTED_ALL_PARTS)); break;
                case BoxStats.TryGiveGift:
                case BoxStats.ShowOffer:
                    infoText.setText(TextPresets.Get(TextPresets.XMAS2016_COLLECT_TOKENS_AND_GET_NEW_ITEMS)); break;
            }
        }

        // Label choice: the cost label with no target page; the Get label reading FREE while the
        // cabin is unclaimed; the Get label reading Open once everything is collected; otherwise
        // the cost label.
        if (targetPageId == Pages.Id.None) switcher.Switch(1);
        else if (HasFreeGift)
        {
            buyBtnGet.setText(TextPresets.Get(TextPresets.FREE));
            switcher.Switch(0);
        }
        else if (statCache == BoxStats.Empty)
        {
            buyBtnGet.setText(TextPresets.Get(TextPresets.Open));
            switcher.Switch(0);
        }
        else switcher.Switch(1);
    }

    void updateView()
    {
        collection.UpdateView();
        // For example, with 3 gifts left, the cabin owned and 35 tokens the state is ShowOffer; at
        // 40 tokens it becomes TryGiveGift.
        if (collection.giftsCount == 0) stat = BoxStats.Empty;
        else if (tokens.GetBalance() >= 40 || HasFreeGift) stat = BoxStats.TryGiveGift;
        else stat = BoxStats.ShowOffer;
    }

    void showSplash()
    {
        int gift = XmasBox.gift;
        // Nothing to show when free tokens are used up and no gift is stored.
        if (!CoreDataShop.HasFreeTokens && gift < 0) return;
        var splash = SplashController.Instance.splashGift;
        splash.Clear();
        // The free-token entry goes first and the stored gift last, so both can appear in one
        // splash.
        if (CoreDataShop.HasFreeTokens) splash.AddFirst(new SplashGift.Gift(108,
            TextPresets.Get(TextPresets.XMAS2016_COME_EVERYDAY_FOR_FREE_TOKENS), CurrencyType.TOKENS,
            5, giveFreeTokensAction));
        if (gift >= 0) splash.AddLast(new SplashGift.Gift(gift, giveGiftAction));
        splash.OpenSplash();
    }

    void giveGiftAction(SplashGift.Gift gift)
    {
        // The cabin gift is free; any other gift costs 40 tokens, logged as a chest purchase.
        if (!HasFreeGift)
        {
            CurrencyManager.Buy(40, CurrencyType.TOKENS, CurrencyManager.REASON_OF_CHANGE.none);
            Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.chest_buy, -40, tokens.Balance);
        }
        gift.GiveGift();
        // Clearing the stored gift and saving keeps the same gift from being offered again after a
        // restart.
        XmasBox.gift = -1;
        PlayerPrefs.Save();
        // This count is what lets rare parts into later pulls in XmasCollection.genPull.
        XmasCollection.NumberOfGifts++;

        Analytics.Instance.LogEventChestOpen(XmasCollection.NumberOfGifts, gift.spriteId.ToString());

        updateView();
    }

    void giveFreeTokensAction(SplashGift.Gift gift)
    {
        gift.GiveGift();
        // Clearing the flag stops showSplash from adding the free-token entry again.
        CoreDataShop.HasFreeTokens = false;
        var t = CurrencyManager.GetCurrency(CurrencyType.TOKENS);
        Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.gift, 5, t.Balance);
    }

    void pressButton()
    {
        // The gift is drawn and stored before navigating, so the box on the target page finds it
        // in OnEnable and shows it there.
        gift = collection.GenGift();

        if (targetPageId != Pages.Id.None) global::RC2.PageController.MoveToPageByIdFunc(targetPageId);
        else showSplash();
    }

    /// <summary>
    /// Without enough tokens the button leads to the target page, or to the token offer splash when
    /// there is none.
    /// </summary>
    void showOffer()
    {
        if (targetPageId != Pages.Id.None) global::RC2.PageController.MoveToPageByIdFunc(targetPageId);
        else SplashController.Instance.getTokensOffer.OpenSplash();
    }
}
