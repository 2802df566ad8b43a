using System;
using DG.Tweening;
using RC.Currency;
using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// One cell of the lottery board. A tap on an available closed cell starts the game if none
    /// is running (spending one ticket), takes the next generated prize, opens on it and raises
    /// OnCellOpened; LotteryMenu records the cell and checks for the win.
    /// </summary>
    public class LotteryCell : MonoBehaviour
    {
        private const int COINS_SPRITE_ID = 651;

        public static event Action<LotteryCell> OnCellOpened = delegate { };

        /// <summary>
        /// Index of this cell in LotteryMenu's cell list.
        /// </summary>
        public int cellId;

        [SerializeField] private tk2dUIItem item;
        /// <summary>
        /// The cover hiding the prize; it folds away when the cell opens.
        /// </summary>
        [SerializeField] private Transform cover;
        [SerializeField] private tk2dBaseSprite prizeIcon;
        [SerializeField] private tk2dTextMesh prizeText;
        [SerializeField] private GameObject winHighlight;
        [SerializeField] private tk2dBaseSprite star;
        [SerializeField] private float openDuration = 0.3f;

        private bool isCellOpenedCache;
        private bool isAvailable;
        private LotteryPrize prizeInCellCache;
        private Tween coverTweenCache;
        private Tween starTweenCache;

        public bool isCellOpened
        {
            get { return isCellOpenedCache; }
        }

        /// <summary>
        /// Null while the cell holds nothing.
        /// </summary>
        public LotteryPrize prizeInCell
        {
            get { return prizeInCellCache; }
        }

        private Tween coverTween
        {
            set { DOEAnimation.SetTween(ref coverTweenCache, value); }
        }

        private Tween starTween
        {
            set { DOEAnimation.SetTween(ref starTweenCache, value); }
        }

        private void Awake()
        {
            if (item == null)
                item = GetComponent<tk2dUIItem>();
        }

        private void OnEnable()
        {
            if (item != null)
                item.OnClick += onCellClick;
        }

        private void OnDisable()
        {
            if (item != null)
                item.OnClick -= onCellClick;
        }

        private void onCellClick()
        {
            if (!isAvailable || isCellOpenedCache || LotteryMenu.isWinned)
                return;

            if (!LotteryMenu.lotteryGameStarted)
            {
                if (!CurrencyManager.CanBuy(1, CurrencyType.TICKET))
                    return;
                // Marked started first: the balance change then keeps the board playable
                // instead of locking it at zero tickets.
                LotteryMenu.lotteryGameStarted = true;
                CurrencyManager.Buy(1, CurrencyType.TICKET, CurrencyManager.REASON_OF_CHANGE.lottery);
            }

            SetContent(LotteryMenu.GetNextPrizeFromCurrentGeneratedList());
            AnimateOpening(true, true);
            SetAvailable(false);
            OnCellOpened(this);
        }

        /// <summary>
        /// Opens or closes the cover; the state changes at once, the cover follows.
        /// </summary>
        public void AnimateOpening(bool open, bool animate)
        {
            isCellOpenedCache = open;
            showContent();
            if (cover == null)
                return;

            Vector3 coverScale = open ? new Vector3(0, 1, 1) : Vector3.one;
            if (animate && gameObject.activeInHierarchy)
            {
                cover.gameObject.SetActive(true);
                coverTween = cover.DOScale(coverScale, openDuration)
                    .OnComplete(() => cover.gameObject.SetActive(!isCellOpenedCache));
            }
            else
            {
                coverTween = null;
                cover.localScale = coverScale;
                cover.gameObject.SetActive(!open);
            }
        }

        public void SetOpenClose(bool opened)
        {
            AnimateOpening(opened, false);
        }

        public void SetAvailable(bool touchable)
        {
            isAvailable = touchable;
            if (item != null)
                item.enabled = touchable;
        }

        public void SetContent(LotteryPrize prize)
        {
            prizeInCellCache = prize;
            showContent();
        }

        public void ResetCellPrize()
        {
            prizeInCellCache = null;
            SetWinState(false);
            showContent();
        }

        public void SetWinState(bool win)
        {
            if (winHighlight != null)
                winHighlight.SetActive(win);
        }

        /// <summary>
        /// A short twinkle of the star on the cover.
        /// </summary>
        public void BlinkStar()
        {
            if (star == null || isCellOpenedCache || !gameObject.activeInHierarchy)
                return;

            star.gameObject.SetActive(true);
            star.scale = Vector3.zero;
            starTween = star.DOScale(Vector3.one, 0.25f).SetLoops(2, LoopType.Yoyo)
                .OnComplete(() => star.gameObject.SetActive(false));
        }

        /// <summary>
        /// The prize shows only while the cell is open: coins as the coin icon and the amount,
        /// parts and equipment by their own sprite id.
        /// </summary>
        private void showContent()
        {
            LotteryPrize prize = isCellOpenedCache ? prizeInCellCache : null;
            bool hasPrize = prize != null && prize.prizeCategory != LotteryPrize.PrizeCategory.None;

            if (prizeIcon != null)
            {
                prizeIcon.gameObject.SetActive(hasPrize);
                if (hasPrize)
                    prizeIcon.SetSprite(prize.prizeCategory == LotteryPrize.PrizeCategory.coins ? COINS_SPRITE_ID : prize.PrizeId);
            }

            if (prizeText != null)
            {
                if (hasPrize && prize.prizeCategory == LotteryPrize.PrizeCategory.coins)
                {
                    int amount = prize.reward > 0 ? prize.reward : -prize.PrizeId;
                    prizeText.text = TextFormatter.FormatCurrency(amount, CurrencyType.COINS);
                }
                else
                {
                    prizeText.text = string.Empty;
                }
            }
        }
    }
}
