/*
 * Describes one lottery prize as a rarity, an asset category, an item id and a coin reward.
 * Json.NET writes both enums as their EnumMember strings rather than as numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace RC.MiniGame
{
    [System.Serializable]
    public class LotteryPrize
    {
        // this is what the prize is
        [JsonConverter(typeof(StringEnumConverter))]
        public enum PrizeRarities
        {
            /// <summary>
            /// The integer values run None = 0, common = 1, rare = 2, coins = 3. The Quaternion
            /// encoding in LotteryPoolData stores these numbers, so reordering members changes how
            /// stored prizes decode.
            /// </summary>
            [EnumMember(Value = "None")]
            None = 0,// for listing reasons
            [EnumMember(Value = "common")]
            common,
            [EnumMember(Value = "rare")]
            rare,
            [EnumMember(Value = "coins")]
            coins
        }

        // this is which scriptable object it relates to
        [JsonConverter(typeof(StringEnumConverter))]
        public enum PrizeCategory
        {
            [EnumMember(Value = "None")]
            None = 0,// for listing reasons
            [EnumMember(Value = "part")]
            part,
            [EnumMember(Value = "equip")]
            equip,
            [EnumMember(Value = "coins")]
            coins
        }

        public PrizeRarities prizeRarity;
        public PrizeCategory prizeCategory;
        public int PrizeId = -1;
        public int reward = -1;

        /// <summary>
        /// Leaves PrizeId at -1; the pool definitions use this constructor and pass only a rarity,
        /// or a coin amount with its category.
        /// </summary>
        public LotteryPrize(PrizeRarities _prizeRarity, int _reward = -1, PrizeCategory _prizeCategory = PrizeCategory.None)
        {
            this.prizeRarity = _prizeRarity;
            this.reward = _reward;
            this.prizeCategory = _prizeCategory;
        }

        /// <summary>
        /// Sets all four fields; QuaternionToLotteryPrize calls it when decoding.
        /// </summary>
        public LotteryPrize(PrizeRarities _prizeRarities, int _prizeId, int _reward, PrizeCategory _prizeCategory)
        {
            this.prizeRarity = _prizeRarities;
            this.PrizeId = _prizeId;
            this.reward = _reward;
            this.prizeCategory = _prizeCategory;
        }
    }
}
