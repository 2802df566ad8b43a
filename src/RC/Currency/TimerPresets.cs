/*
 * Gives the game fixed timer values and daily schedule calculations, and keeps per-type currency
 * balances in PlayerPrefs. Each write to a balance also saves a check value, and the Balance
 * property compares a stored hash before it returns. CurrencyItem pairs an amount with a type.
 * CurrencyManager creates one Currency per type on first use and loads it then, and every buy,
 * add, set and convert call goes through that cached instance. Buys and most adds also report the
 * signed change and the new balance to analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerPresets
{
    /// <summary>
    /// The value is in seconds, converted once from a TimeSpan when the class is first used, so it
    /// matches the other plain second counts below.
    /// </summary>
    public static float Starter_pack_alarm_time = (float) TimeSpan.FromHours(48.0).TotalSeconds;
    public static float Life_spawntime = 600f;
    public static float Block_ad_time = 10800f;
    public static float DailyChallengeTimer = 86400f;
    public static float Restart_new_daily_notif = 46800f;
    public static float VerificationSignatureValidtime = 7200f;
    public static List<DateTime> notificationList = new List<DateTime>()
    {
        new DateTime(2014,12,22,16,0,0),
        new DateTime(2014,12,23,16,0,0),
        new DateTime(2014,12,24,16,0,0),
        new DateTime(2014,12,25,16,0,0),
    };
    /// <summary>
    /// TimeToGiveSpin reads only the hour, minute and second of these entries, so their date part
    /// has no effect. It also sorts this shared list in place.
    /// </summary>
    public static List<DateTime> SpinsTimes = new List<DateTime>()
    {
        new DateTime(2000 , 1, 1, 5, 0 , 0),
    };

    /// <summary>
    /// Seconds from now until midnight at the start of the day after now plus one day and one hour.
    /// At 10:00 that midnight is tomorrow's, giving 14 hours. At 23:30 the added hour crosses into
    /// the next date, giving 24.5 hours. Math.Abs keeps the result positive.
    /// </summary>
    public static float RestartNewDailyTime
    {
        get
        {
            DateTime dd = DateTime.Now.AddDays(1).AddHours(1);
            DateTime start = new DateTime(dd.Year, dd.Month, dd.Day, 0, 0, 0);
            return Math.Abs((float)((start - DateTime.Now).TotalSeconds));

        }
    }

    /// <summary>
    /// Returns the next spin time after prevTime. The list must hold at least one entry, or
    /// indexing [0] throws.
    /// </summary>
    public static DateTime TimeToGiveSpin(DateTime prevTime)
    {
        DateTime today = DateTime.Now;
        DateTime dateOfNow = today.Date; 
        SpinsTimes.Sort( (firstTime, secondTime) => { return firstTime.CompareTo(secondTime); } );
        // prevTime falls before today's midnight, so the spin is due today at the earliest listed
        // time. For example, with a 5:00 entry and prevTime from yesterday, the result is today at
        // 5:00.
        if(dateOfNow > prevTime)
        {
            DateTime newTime = SpinsTimes[0];
            DateTime newDateTime;
            newDateTime = new DateTime(dateOfNow.Year, dateOfNow.Month, dateOfNow.Day, newTime.Hour, newTime.Minute, newTime.Second);
            return newDateTime;
        }
        else
        {
            DateTime newDateTime;
            // The list is sorted at this point, so the first entry later in the day than prevTime
            // is the nearest one. With only 5:00 listed, prevTime at today 3:00 returns today
            // 5:00.
            foreach (var time in SpinsTimes)
            {
                if (prevTime.TimeOfDay < time.TimeOfDay)
                {
                    newDateTime = new DateTime(prevTime.Year, prevTime.Month, prevTime.Day, time.Hour, time.Minute, time.Second);
                    return newDateTime;
                }
            }
            // No listed time remains on prevTime's day, so the result wraps to the first time on
            // the following day. prevTime at 6:00 gives tomorrow at 5:00.
            prevTime = prevTime.AddDays(1);
            DateTime goodtime = SpinsTimes[0];
            newDateTime = new DateTime(prevTime.Year, prevTime.Month, prevTime.Day, goodtime.Hour, goodtime.Minute, goodtime.Second);
            return newDateTime;
        }
    }
}
namespace RC.Currency
{
    public class Currency
    {
        public CurrencyType CurrencyType;
        /// <summary>
        /// Both callbacks start as empty delegates, so they can be invoked without a null check
        /// unless a caller assigns null.
        /// </summary>
        public Action onBalanceChange = () => { };
        public Action onEnableChanged = () => { };
        private int balance;
        private bool enabled = true;
        private int defaultMoney;
        /// <summary>
        /// Hash of the type name and the balance text, recomputed on every SetBalance call. The
        /// Balance getter compares against it.
        /// </summary>
        private int balanceHash;

        internal Currency(CurrencyType currencyType, int defaultMoney = 0)
        {
            this.defaultMoney = defaultMoney;
            this.CurrencyType = currencyType;
        }

        public int Balance
        {
            // Unlike GetBalance, this recomputes the hash and resets the balance to zero on a
            // mismatch before returning it.
            get
            {
                int h = CoreDataProtection.CalculateHash(CurrencyType.ToString(), balance.ToString());
                if (balanceHash != h)
                {
                    SetBalance(0);
                }

                return GetBalance();
            }
            set
            {
                if (value != GetBalance())
                {
                    SetBalance(value);
                }
            }
        }

        /// <summary>
        /// Returns a new snapshot item each time. It goes through the hash-checked Balance getter,
        /// so reading it can reset the balance.
        /// </summary>
        public CurrencyItem BalanceItem
        {
            get
            {
                return new CurrencyItem(Balance, CurrencyType);
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            // onEnableChanged fires only on a real change, so repeated Disable or Enable calls are
            // silent.
            private set
            {
                if (enabled != value)
                {
                    enabled = value;
                    onEnableChanged();
                }
            }
        }

        public int DefaultMoney
        {
            get
            {
                return defaultMoney;
            }
        }

        public string FormattedValue
        {
            get
            {
                return TextFormatter.FormatCurrency(GetBalance(), CurrencyType);
            }
        }

        public int GetBalance()
        {
            return balance;
        }

        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise it clamps negative values to zero,
        /// refreshes the hash, saves and notifies. From 0, SetBalance(-5) stores 0 and returns
        /// without saving or notifying, because the clamped value equals the old one.
        /// </summary>
        public void SetBalance(int balance)
        {
            if (this.balance != balance)
            {
                this.balance = Math.Max(balance, 0);
                this.balanceHash = CoreDataProtection.CalculateHash(CurrencyType.ToString(), this.balance.ToString());
                SaveToPrefs();
                if (onBalanceChange != null) onBalanceChange();
            }
        }

        public void AddMoney(int money)
        {
            SetBalance(GetBalance() + money);
        }

        public void SetMoney(int money)
        {
            SetBalance(money);
        }

        /// <summary>
        /// There is no affordability check here, so overspending leaves zero rather than a negative
        /// balance. Call CanBuy first.
        /// </summary>
        public void SpendMoney(int money)
        {
            SetBalance(GetBalance() - money);
        }

        /// <summary>
        /// A missing key yields DefaultMoney. A stored value whose check data fails is replaced by
        /// zero, and its key is removed.
        /// </summary>
        public void LoadFromPrefs()
        {
            string prefName = "Currency_" + CurrencyType;
            int radioBalance = PlayerPrefs.GetInt(prefName, DefaultMoney);
            if(!CoreDataProtection.CheckData(prefName, radioBalance.ToString()))
            {
                radioBalance = 0;
                PlayerPrefs.DeleteKey(prefName);
            }
            if (UI.SplashDevMenu.isLogDebugInfo)
            {
                UnityEngine.Debug.Log("Currency.LoadFromPrefs : Load currency " + CurrencyType + " balance " + radioBalance);
            }            
            // This writes the balance back through SaveToPrefs only if the loaded value differs
            // from the current field.
            SetBalance(radioBalance);
        }

        public void SaveToPrefs()
        {
            if (UI.SplashDevMenu.isLogDebugInfo)
            {
                UnityEngine.Debug.Log("Currency.SaveToPrefs : Start save currency " + CurrencyType + " balance " + balance);
            }
            string prefName = "Currency_" + CurrencyType;
            // The balance and its check data are written as a pair under the same key name, and
            // LoadFromPrefs verifies that pair.
            PlayerPrefs.SetInt(prefName, balance);
            CoreDataProtection.WriteCheckData(prefName, balance.ToString());

            if (UI.SplashDevMenu.isLogDebugInfo)
            {
                UnityEngine.Debug.Log("Currency.SaveToPrefs : Save currency complete");
            }
        }

        public void DisableCurrency()
        {
            Enabled = false;
        }

        public void EnableCurrency()
        {
            Enabled = true;
        }

        public override string ToString()
        {
            return FormattedValue;
        }
    }

    [Serializable]
    public class CurrencyItem
    {
        /// <summary>
        /// Used by NeedCrystalsForConversion to price coins in whole crystals.
        /// </summary>
        public static int COINS_PER_CRYSTAL = 125;
        [UnityEngine.SerializeField]
        public int Money;
        [UnityEngine.SerializeField]
        public CurrencyType CurrencyType;

        public CurrencyItem(int money, CurrencyType currencyType)
        {
            Money = money;
            CurrencyType = currencyType;
        }

        public string FormattedValue
        {
            get
            {
                return TextFormatter.FormatCurrency(Money, CurrencyType);
            }
        }

        public string FormattedType
        {
            get
            {
                return TextFormatter.FormatType(CurrencyType);
            }
        }

        /// <summary>
        /// Returns the crystal cost of this item, or null for types other than coins and crystals.
        /// </summary>
        public CurrencyItem NeedCrystalsForConversion(CurrencyItem resultOfConversion = null)
        {
            switch (CurrencyType)
            {
                case CurrencyType.CRYSTALS:
                    // The caller's item, if any, receives the same crystal amount; the item itself is
                    // returned unchanged.
                    if (resultOfConversion != null)
                    {
                        resultOfConversion.Money = Money;
                        resultOfConversion.CurrencyType = CurrencyType.CRYSTALS;
                    }
                    return this;
                case CurrencyType.COINS:
                    // Rounds up, so 300 coins need ceil(2.4) = 3 crystals, and the caller's item
                    // receives the 375 coins those crystals buy.
                    int needCrystals = (int)UnityEngine.Mathf.Ceil((float)Money / COINS_PER_CRYSTAL);
                    if (resultOfConversion != null)
                    {
                        resultOfConversion.Money = needCrystals * COINS_PER_CRYSTAL;
                        resultOfConversion.CurrencyType = CurrencyType.COINS;
                    }
                    return new CurrencyItem(needCrystals, CurrencyType.CRYSTALS);
                default:
                    resultOfConversion = null;
                    return null;
            }
        }

        public override string ToString()
        {
            return FormattedValue;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is CurrencyItem)) return false;
            CurrencyItem item = obj as CurrencyItem;
            return Money == item.Money && CurrencyType == item.CurrencyType;
        }

        /// <summary>
        /// Equal items always give equal hashes because both use only Money and CurrencyType.
        /// </summary>
        public override int GetHashCode()
        {
            return Money + (int)CurrencyType;
        }

        public RC.DataItem.ConfigDataPacket.CurrencyConfigItem ToCurrencyConfigItem()
        {
            RC.DataItem.ConfigDataPacket.CurrencyConfigItem cci  = new RC.DataItem.ConfigDataPacket.CurrencyConfigItem();
            cci.count = Money;
            cci.type = CurrencyType;
            return cci;
        }
    }

    public class CurrencyManager
    {
        /// <summary>
        /// Passed through to analytics with each change. In AddMoney, the value none suppresses the
        /// log.
        /// </summary>
        public enum REASON_OF_CHANGE
        {
            buy_location,
            buy_part,
            upgrade_part,
            buy_equipment,
            convert_currency,
            christmas_token_found,
            coupon_gift,
            game_gift,
            provide_purchase,
            level_complete_coins,
            level_drop_box,
            level_coins,
            halloween_loot_coins,
            flight_time,
            flip,
            DEV,
            buy_gift,
            buy_checkpoint,
            rewarded_video_level_end,
            roulette_get_coins,
            provide_inapp,
            buy_garage_slot,
            buy_daily_lives,
            rate_me,
            ktplay_gift,
            none,
            chest_buy,
            planet,
            challenge,
            rewarded_ads,
            gift,
            challenge_complete_crystals,
            provide_inapp_sale,
            provide_trophy,
            buy_spins,
            buy_ticket,
            level_up,
            lottery
            
    }

        /// <summary>
        /// A cache of one Currency per type. Callbacks attached to an instance stay with it until
        /// ClearAllCurrency drops the cache.
        /// </summary>
        private static Dictionary<CurrencyType, Currency> currencies = new Dictionary<CurrencyType, Currency>();
        public static float TOKENS_TO_COINS_RATE = 100f;

        static Currency initializeCurrency(CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.COINS:
                    return new Currency(CurrencyType.COINS, CoreDataLoader.coinsStartingBalance);
                case CurrencyType.CRYSTALS:
                    return new Currency(CurrencyType.CRYSTALS, 0);
                default:
                    return new Currency(currencyType, 0);
            }
        }

        public static Currency GetCurrency(CurrencyType currencyType)
        {
            if (!currencies.ContainsKey(currencyType))
            {
                // The new instance is stored before it is loaded, so the saved balance is read
                // once per type per cache lifetime.
                currencies[currencyType] = initializeCurrency(currencyType);
                currencies[currencyType].LoadFromPrefs();
            }
            return currencies[currencyType];
        }

        /// <summary>
        /// With no onBuy callback, nothing is checked or charged. If funds are short and no
        /// MessageBox instance exists, the call does nothing and onDiscard is not invoked.
        /// </summary>
        public static void TryBuy(CurrencyItem item, REASON_OF_CHANGE reason, object sender, Action<object> onBuy, Action<object> onDiscard = null)
        {
            if (onBuy == null) return;

            if (CanBuy(item.Money, item.CurrencyType))
            {
                Buy(item.Money, item.CurrencyType, reason);
                onBuy(sender);
            }
            else if (UI.MessageBox.instance != null)
            {
                UI.MessageBox.instance.showMessageBox(item, reason, sender, onBuy, onDiscard);
            }
        }

        public static bool CanBuyItem(CurrencyItem item)
        {
            // Math.Abs lets a negative price be tested by its size. The raw balance is read here,
            // without the hash check.
            return GetCurrency(item.CurrencyType).GetBalance() >= Math.Abs(item.Money);
        }

        public static void BuyItem(CurrencyItem item, REASON_OF_CHANGE reason)
        {
            // Plays the sale sound, spends, then logs the change as a negative amount together
            // with the resulting balance.
            AudioManager.PlayFx(AudioManager.ClipNameID.Click_sold);
            GetCurrency(item.CurrencyType).SpendMoney(item.Money);
            SDK.Analytics.Instance.LogEventBalanceChange(reason, -1 * item.Money, GetCurrency(item.CurrencyType).BalanceItem);
        }

        public static void AddMoney(CurrencyItem item, REASON_OF_CHANGE reason)
        {
            GetCurrency(item.CurrencyType).AddMoney(item.Money);
            if (reason != REASON_OF_CHANGE.none)
            {
                SDK.Analytics.Instance.LogEventBalanceChange(reason, item.Money, GetCurrency(item.CurrencyType).BalanceItem);
            }
        }

        /// <summary>
        /// Overwrites the balance directly, with no analytics event.
        /// </summary>
        public static void SetMoney(CurrencyItem item)
        {
            GetCurrency(item.CurrencyType).SetMoney(item.Money);
        }

        /// <summary>
        /// Uses the hash-checked balance. With a price of 300 and a balance of 120 the result is
        /// 180, and with a balance of 500 it is 0.
        /// </summary>
        public static int NeedMoreMoney(CurrencyItem item)
        {
            int money = GetCurrency(item.CurrencyType).Balance;
            int result = Math.Max(0, item.Money - money);
            return result;
        }

        /// <summary>
        /// Drops every cached instance. The next GetCurrency call creates new objects from
        /// PlayerPrefs, so handlers attached to the old ones stop receiving changes.
        /// </summary>
        public static void ClearAllCurrency()
        {
            currencies.Clear();
        }

        public static bool CanBuy(int money, CurrencyType currencyType)
        {
            return CanBuyItem(new CurrencyItem(money, currencyType));
        }

        public static void Buy(int money, CurrencyType currencyType, REASON_OF_CHANGE reason)
        {
            BuyItem(new CurrencyItem(money, currencyType), reason);
        }

        public static void AddMoney(int money, CurrencyType currencyType, REASON_OF_CHANGE reason)
        {
            AddMoney(new CurrencyItem(money, currencyType), reason);
        }

        public static void SetMoney(int money, CurrencyType currencyType)
        {
            SetMoney(new CurrencyItem(money, currencyType));
        }

        public static int NeedMoreMoney(int money, CurrencyType currencyType)
        {
            return NeedMoreMoney(new CurrencyItem(money, currencyType));
        }

        /// <summary>
        /// Builds a new item without touching any balance. The cast truncates, so 3 at a rate of
        /// 0.5 gives 1.
        /// </summary>
        public static CurrencyItem ConvertMoney(CurrencyItem source, float convertionRate, CurrencyType targetCurrency)
        {
            return new CurrencyItem((int)(source.Money * convertionRate), targetCurrency);
        }

        public static void ConvertMoney(int amount, float convertionRate, CurrencyType fromCurrency, CurrencyType targetCurrency)
        {
            // The amount is capped at the available balance. With rate 100, amount 5 and a balance
            // of 3, the call adds 300 to the target, then spends 3 from the source, logging both
            // as convert_currency.
            amount = Math.Min(amount, GetCurrency(fromCurrency).Balance);
            AddMoney((int)(amount * convertionRate), targetCurrency, REASON_OF_CHANGE.convert_currency);
            Buy(amount, fromCurrency, REASON_OF_CHANGE.convert_currency);
        }

        /// <summary>
        /// Converts the whole hash-checked source balance at the given rate.
        /// </summary>
        public static void ConvertAllMoney(float convertionRate, CurrencyType fromCurrency, CurrencyType targetCurrency)
        {
            ConvertMoney(GetCurrency(fromCurrency).Balance, convertionRate, fromCurrency, targetCurrency);
        }
    }
}
