using System.Collections.Generic;
using RC.Currency;

namespace RC.DataItem
{
    /// <summary>
    /// The end-of-event gift: the tokens still held, changed into coins at
    /// CurrencyManager.TOKENS_TO_COINS_RATE. The gift splash spends the tokens right after.
    /// </summary>
    public class SpecialEventGift
    {
        /// <summary>
        /// tk2d sprite ids shown with the gift; the first one is the icon.
        /// </summary>
        public List<int> SpriteIDs = new List<int>();

        /// <summary>
        /// A new item on each read, from the current token balance.
        /// </summary>
        public CurrencyItem GiftMoney
        {
            get { return CurrencyManager.ConvertMoney(CurrencyManager.GetCurrency(CurrencyType.TOKENS).BalanceItem, CurrencyManager.TOKENS_TO_COINS_RATE, CurrencyType.COINS); }
        }

        public void GiveGift()
        {
            CurrencyItem money = GiftMoney;
            if (money.Money > 0)
            {
                CurrencyManager.AddMoney(money, CurrencyManager.REASON_OF_CHANGE.game_gift);
            }
        }

        public List<int> GetGiftSpritesIDs()
        {
            return SpriteIDs;
        }
    }
}
