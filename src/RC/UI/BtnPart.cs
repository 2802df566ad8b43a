/*
 * A slot button for one part type that shows the owned count, an upgrade-available marker and a
 * level progress bar. SetType picks the part type and icon, and the count setter controls the
 * number label and icon dimming. Touches on uiItemPart become isDown, fired once per press from
 * Update when parts are owned, and isClick, fired at once. Upgrades and coin or crystal balance
 * changes re-run updateStateIcon, which sets the marker and bar from the game mode, owned count,
 * part level and affordability.
 */
using System;
using UnityEngine;

using RC.Currency;
using RC.RoverPart;

namespace RC.UI
{
    //Кнопка усовершенствываниия/информации о военной части ровера.
    public class BtnPart : MonoBehaviour
    {
        [SerializeField] private tk2dSprite icon;
        [SerializeField] private tk2dSprite background;
        [SerializeField] private tk2dSprite iconPartState;
        [SerializeField] private tk2dUIItem uiItemPart;
        [SerializeField] private tk2dTextMesh countMeth;
        [SerializeField] private tk2dClippedSprite lvlProgressBar;
        [SerializeField] private GameObject lockedView;
        
        private CoreDataShop.PartType partType;
        private Transform elementTransformCache;
        private int countOfPartsCache;

        private const int iconInfoID = 1;
        private const int iconUpgradeID = 2;
        private const int canUpgradetSpriteID = 66;
        private const int finishUpgradetSpriteID = 91;

        /// <summary>
        /// These callbacks start as empty handlers so they can be invoked with no subscribers.
        /// </summary>
        public System.Action<BtnPart> isDown = (BtnPart btnPart) => { };
        public System.Action<BtnPart> isClick = (BtnPart btnPart) => { };
        public Action isBuyUpdate = () => { };

        //Получение текущего типа военной части ровера.
        public CoreDataShop.PartType CurrentPartType
        {
            get
            {
                return partType;
            }
        }

        private const float mouseMoveOffset = 15f;
        private bool isPressed = false;
        private bool isClicked = false;

        //Трансформ элемента кнопки.
        public Transform elementTransform
        {
            get
            {
                if (elementTransformCache == null)
                {
                    elementTransformCache = gameObject.transform;
                }
                return elementTransformCache;
            }
            set
            {
                elementTransformCache = value;
            }
        }

        /// <summary>
        /// True from onClick until the next Update clears it.
        /// </summary>
        public bool IsClicked
        {
            get
            {
                return isClicked;
            }
        }

        //Количество военных частей данного типа в наличии.
        public int countOfParts
        {
            get
            {
                return countOfPartsCache;
            }
            set
            {
                // Negative counts are stored as 0. A count of 0 hides the number and dims the
                // icon, although the text is still written: -2 becomes a hidden 0, and 3 shows 3
                // in normal color.
                countOfPartsCache = value;


                if (countOfPartsCache <= 0)
                {
                    countMeth.gameObject.SetActive(false);
                    icon.color = ColorPresets.TRANSPARENT_0_5; 
                    countOfPartsCache = 0;
                }
                else
                {
                    countMeth.gameObject.SetActive(true);
                    icon.color = ColorPresets.NORMAL;
                }

                countMeth.text = countOfPartsCache.ToString();
                countMeth.Commit();
            }
        }

        //Ширина кнопки.
        public float Width
        {
            // Both sizes come from the background sprite's bounds, not from the icon.
            get { return background.GetBounds().extents.x * 2; }
        }

        //Высота кнопки.
        public float Height
        {
            get { return background.GetBounds().extents.y * 2; }
        }

        //Границы кнопки.
        public float Border
        {
            get 
            { 
                return 0.15f; 
            }
        }

        //Установка типа военной части ровера,меняет только иконку.
        public void SetType(CoreDataShop.PartType partType, bool isLocked)
        {
            // Unknown part types are ignored, which leaves the previous type, icon and lock view
            // unchanged.
            if (CoreDataShop.AllParts.ContainsKey(partType))
            {
                this.partType = partType;
                icon.SetSprite(CoreDataShop.AllParts[partType].IconForMenuID);
                lockedView.SetActive(isLocked);
            }
        }

        private void OnEnable()
        {
            //Подписка на события.
            uiItemPart.OnDown += onDownSlot;
            uiItemPart.OnUp += onUpSlot;
            uiItemPart.OnClick += onClick;
            // Each of these events re-runs updateStateIcon; the overload that takes a part type
            // serves any event whose delegate passes one, and it ignores that argument.
            GamePartData.UserPartsUpgraded += updateStateIcon;
            CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange += updateStateIcon;
            CurrencyManager.GetCurrency(RC.Currency.CurrencyType.CRYSTALS).onBalanceChange += updateStateIcon;
        }

        #region Update

        private void Start()
        {
            // Besides this first call, refreshes come only from the subscribed events.
            updateStateIcon();
        }

        private void Update()
        {
            //Выполняется удержанное состояние.
            if (isPressed)
            {
                // A press is handled in the next Update, so isDown fires at most once per press
                // and only when parts are owned; a release before that Update cancels it through
                // onUpSlot.
                isPressed = false;
                if (countOfParts > 0)
                {
                    isDown(this);
                }
            }
            //Выполняется нажатое состояние.
            if (isClicked)
            {
                isClicked = false;
            }
        }

        private void OnDisable()
        {
            //Отписка от событий.
            uiItemPart.OnDown -= onDownSlot;
            uiItemPart.OnUp -= onUpSlot;
            uiItemPart.OnClick -= onClick;
            GamePartData.UserPartsUpgraded -= updateStateIcon;
            CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange -= updateStateIcon;
            CurrencyManager.GetCurrency(RC.Currency.CurrencyType.CRYSTALS).onBalanceChange -= updateStateIcon;
        }

        #endregion

        #region button action

        //Событие нажатия.
        private void onClick()
        {
            isClicked = true;
            isClick(this);
        }

        private void onDownSlot()
        {
            isPressed = true;
        }

        private void onUpSlot()
        {
            isPressed = false;
        }
        #endregion

        #region Private

        //Обновление иконки в зависимости от количества запчастей в наличии и прошел ли ровер уже это испытание.
        private void updateStateIcon()
        {
            int maxUpgradeLevel = GamePartData.GetPartMaxLvlUpdate(partType);

            // In modes without the upgrade menu, the marker is hidden and the bar uses the
            // finished sprite, filled to level over max: level 3 of 5 gives 0.6.
            if (!CoreData.gameMode.CanUseUpgradeMenu)
            {
                iconPartState.gameObject.SetActive(false);
                lvlProgressBar.SetSprite(finishUpgradetSpriteID);
                float percent = 1f / maxUpgradeLevel * CoreData.gameMode.GetPartLevel(partType);
                lvlProgressBar.ClipRect = new Rect(lvlProgressBar.ClipRect.x, lvlProgressBar.ClipRect.y, lvlProgressBar.ClipRect.width, percent);
                return;
            }

            // An owned count of exactly 0 empties the bar and hides the marker; a part type
            // missing from UserParts falls through to the checks below.
            if (GamePartData.UserParts.ContainsKey(partType) && GamePartData.UserParts[partType] == 0)
            {
                iconPartState.gameObject.SetActive(false);
                lvlProgressBar.ClipRect = new Rect(lvlProgressBar.ClipRect.x, lvlProgressBar.ClipRect.y, lvlProgressBar.ClipRect.width, 0);
                return;
            }

            // The upgrade marker needs all three conditions: level below max, an affordable
            // upgrade cost, and at least one upgrade defined for the part.
            if (CoreData.gameMode.GetPartLevel(partType) < maxUpgradeLevel && CurrencyManager.CanBuyItem(GamePartData.CostOfUpgrade((int)partType)) && CoreDataShop.AllParts[partType].CountOfUpgrades != 0)
            {
                iconPartState.gameObject.SetActive(true);
                iconPartState.SetSprite(iconUpgradeID);
            }
            else
            {
                iconPartState.gameObject.SetActive(false);
            }

            float percentProgress = 1;
            // At max level, or with no upgrades defined, the bar is full with the finished sprite;
            // otherwise it shows level over max, so level 2 of 8 gives 0.25. The fraction is
            // written as the clip rect height.
            if (CoreData.gameMode.GetPartLevel(partType) == maxUpgradeLevel || CoreDataShop.AllParts[partType].CountOfUpgrades == 0)
            {
                lvlProgressBar.SetSprite(finishUpgradetSpriteID);
            }
            else
            {
                lvlProgressBar.SetSprite(canUpgradetSpriteID);
                percentProgress = 1f / maxUpgradeLevel * CoreData.gameMode.GetPartLevel(partType);
            }
            lvlProgressBar.ClipRect = new Rect(lvlProgressBar.ClipRect.x, lvlProgressBar.ClipRect.y, lvlProgressBar.ClipRect.width, percentProgress);
        }

        private void updateStateIcon(CoreDataShop.PartType partType)
        {
            updateStateIcon();
        }

        #endregion
    }
}
