using System;
using Newtonsoft.Json;
using RC.Currency;
using UnityEngine;

namespace RC.DataItem
{
    /// <summary>
    /// A coupon entered by deep link. The coupon server answers a valid id with its reward, e.g.
    /// {"reward": {"count": 500, "type": "COINS"}}; Apply credits the reward once and remembers the
    /// id, so the same coupon is answered locally as used from then on.
    /// </summary>
    public class Coupon
    {
        public enum CouponState
        {
            /// <summary>Created, no server answer applied yet.</summary>
            none,
            /// <summary>The server answer holds no reward; the coupon is not valid.</summary>
            invalid,
            /// <summary>Applied: the reward was credited.</summary>
            used
        }

        private const string USED_KEY_PREFIX = "Coupon_";

        /// <summary>
        /// Raised by Apply with this coupon.
        /// </summary>
        public Action<Coupon> CallbackReaction;

        public Coupon(string id)
        {
            ID = id;
            State = CouponState.none;
            Message = TextPresets.Coupon_expired;
            // Redeemed before: answered locally, without asking the server.
            IsUsed = PlayerPrefs.HasKey(USED_KEY_PREFIX + id);
            if (IsUsed)
            {
                Message = TextPresets.Already_used_this_coupon;
            }
        }

        public string ID { get; private set; }

        /// <summary>
        /// True when the coupon was redeemed in an earlier activation; applying it now does not
        /// change this.
        /// </summary>
        public bool IsUsed { get; private set; }

        public CouponState State { get; private set; }

        /// <summary>TextPresets key of the message shown to the player.</summary>
        public string Message { get; private set; }

        /// <summary>The reward of the coupon; null until a valid server answer is added.</summary>
        public CurrencyItem CouponData { get; private set; }

        private class ServerAnswer
        {
            public ConfigDataPacket.CurrencyConfigItem reward;
        }

        public void AddData(string serverText)
        {
            CouponData = null;
            try
            {
                ServerAnswer answer = JsonConvert.DeserializeObject<ServerAnswer>(serverText);
                if (answer != null && answer.reward != null && answer.reward.count > 0)
                {
                    CouponData = answer.reward.toCurrencyItem();
                }
            }
            catch (JsonException e)
            {
                Debug.LogWarning("Coupon.AddData : bad answer for coupon " + ID + ": " + e.Message);
            }
        }

        public void Apply()
        {
            if (IsUsed || State == CouponState.used)
            {
                Message = TextPresets.Already_used_this_coupon;
            }
            else if (CouponData == null)
            {
                State = CouponState.invalid;
                Message = TextPresets.Coupon_expired;
            }
            else
            {
                CurrencyManager.AddMoney(CouponData, CurrencyManager.REASON_OF_CHANGE.coupon_gift);
                PlayerPrefs.SetInt(USED_KEY_PREFIX + ID, 1);
                State = CouponState.used;
                Message = TextPresets.You_received;
            }

            if (CallbackReaction != null)
            {
                CallbackReaction(this);
            }
        }
    }
}
