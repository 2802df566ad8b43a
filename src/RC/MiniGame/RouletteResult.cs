using System;
using RC.Currency;
using RC.UI;
using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// Result panel of the roulette: shows the coins of the sector the wheel stopped on. Taking
    /// them credits the coins, marks the spin finished (Sectors.ResultTaken), closes the panel and
    /// raises OnComplete. Until then a restart shows the same result again.
    /// </summary>
    public class RouletteResult : MonoBehaviour
    {
        [SerializeField] private tk2dTextMesh prizeText;
        [SerializeField] private SimpleBtn takeBtn;
        /// <summary>
        /// Open/close animation; without one the panel is just switched on and off.
        /// </summary>
        [SerializeField] private DOEOpeningClosing openCloseAnimation;

        public Action OnComplete;

        private bool shown;

        public void Show()
        {
            shown = true;
            if (prizeText != null)
                prizeText.text = "+" + TextFormatter.FormatCurrency(Sectors.CurrentSectorValue, CurrencyType.COINS);

            if (openCloseAnimation != null)
                openCloseAnimation.Open();
            else
                gameObject.SetActive(true);

            if (takeBtn != null)
            {
                takeBtn.OnButtonClick -= takeClick;
                takeBtn.OnButtonClick += takeClick;
            }
        }

        private void takeClick(object sender)
        {
            if (!shown)
                return;
            shown = false;
            takeBtn.OnButtonClick -= takeClick;

            CurrencyManager.AddMoney(Sectors.CurrentSectorValue, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.roulette_get_coins);
            Sectors.ResultTaken();

            if (openCloseAnimation != null)
                openCloseAnimation.Close();
            else
                gameObject.SetActive(false);

            if (OnComplete != null)
                OnComplete();
        }
    }
}
