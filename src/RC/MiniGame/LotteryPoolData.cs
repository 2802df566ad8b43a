/*
 * Holds the lottery mini-game's shared static state: pool weights, prize tables keyed by item id
 * or negated coin amount, the four preset pools, and the current pool and prize indices.
 * GetRandomPrizeIdAndCategory turns a rarity into a concrete id and category by drawing uniformly
 * from the matching table. The index properties clamp whatever callers write, while the tables and
 * pool array are public, so any change made through them is seen by every reader. The Quaternion
 * pair packs a LotteryPrize into four floats and unpacks it, field for field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A pool is a collection of prizes with
// different rarities and a number of total plays
// there are 4 pools in total
namespace RC.MiniGame
{
    public static class LotteryPoolData
    {
        /// <summary>
        /// Sizes LotteryPoolProbabilities and sets the CurrentPoolIndex clamp to 0..3;
        /// LotteryPoolValues is written out by hand with four pools, so changing this constant
        /// alone does not add or remove pools.
        /// </summary>
        public const int NUMBER_OF_POOLS = 4;
        
        public static bool LotteryEnabled = true;
        // Pool probabilities, used to choose the card that will be opened next.
        public static float[] LotteryPoolProbabilities = RC2.RC2Utill.FillArray(new float[NUMBER_OF_POOLS], 0.25f);

        /// <summary>
        /// The weights sum to 1.0 (0.36 + 0.20 + 0.20 + 0.08 + 4 × 0.04). The negative keys are the
        /// same keys CoinPrizes uses, and the keys 1 and 2 equal the integer values of
        /// PrizeRarities.common and rare.
        /// </summary>
        public static Dictionary<int, float> FakePrizeProb = new Dictionary<int, float>() {
            { 1 , 0.36f },
            { 2 , 0.20f },
        
            // Pill Box cases
            { -10000 , 0.2f}, // 10000 coins
            { -15000 , 0.08f}, // 15000 coins
            { -30000 , 0.04f}, // 30000 coins
            { -40000 , 0.04f}, // 40000 coins
            { -50000 , 0.04f}, // 50000 coins
            { -100000 , 0.04f}, // 100000 coins
        };

        #region Prizes dictionary
        /// <summary>
        /// Keyed by item id, with the category saying which asset kind the id belongs to. Keys must
        /// be unique, because the collection initializer calls Add and a duplicate throws during
        /// the class's static initialization.
        /// </summary>
        public static readonly Dictionary<int, LotteryPrize.PrizeCategory> RarePrizes = new Dictionary<int, LotteryPrize.PrizeCategory>()
        {
            // ==== SHOES ==== //
            { 36, LotteryPrize.PrizeCategory.part },//black-gold1   
            { 11, LotteryPrize.PrizeCategory.part },//navy   
            { 75, LotteryPrize.PrizeCategory.part },//sea green   
            { 4, LotteryPrize.PrizeCategory.part },// white     
            { 241, LotteryPrize.PrizeCategory.part },//Acient Sandal   
            { 234, LotteryPrize.PrizeCategory.part },//angel wings   
            { 247, LotteryPrize.PrizeCategory.part },// armored boot   
            
            // ==== PANTS ==== //
            { 607, LotteryPrize.PrizeCategory.part },// Adventurer Pants
            { 606, LotteryPrize.PrizeCategory.part },// Adventurer Skirt    
            { 613, LotteryPrize.PrizeCategory.part },// Armored Pants
            { 614, LotteryPrize.PrizeCategory.part },// Armored Shorts    
            { 635, LotteryPrize.PrizeCategory.part },// Black-Gold Pants
            { 642, LotteryPrize.PrizeCategory.part },// Butlers Pants
            { 631, LotteryPrize.PrizeCategory.part },// Cropped Pants
            { 621, LotteryPrize.PrizeCategory.part },// Ninja Shorts
            { 622, LotteryPrize.PrizeCategory.part },// Ninja Skirt

            // ==== SHIRT && GLOVES ==== //
            { 611, LotteryPrize.PrizeCategory.equip },// Adventurer Shirt 
            { 645, LotteryPrize.PrizeCategory.equip },// Black-Gold Coat  
            { 242, LotteryPrize.PrizeCategory.equip },// Ancient-Sandal Gloves
            { 262, LotteryPrize.PrizeCategory.equip },// Green Glove
        };

        /// <summary>
        /// Every entry weighs the same in the draw, so adding ids here lowers each existing id's
        /// chance; with the 70 entries listed, each has a 1 in 70 chance.
        /// </summary>
        public static readonly Dictionary<int, LotteryPrize.PrizeCategory> CommonPrizes = new Dictionary<int, LotteryPrize.PrizeCategory>()
        {
            // ==== SHOES ==== //
            { 13, LotteryPrize.PrizeCategory.part },// black
            { 10, LotteryPrize.PrizeCategory.part },// gold
            { 74, LotteryPrize.PrizeCategory.part },// moss
            { 98, LotteryPrize.PrizeCategory.part },// blue
            { 97, LotteryPrize.PrizeCategory.part },// green
            { 239, LotteryPrize.PrizeCategory.part },// wood
            { 240, LotteryPrize.PrizeCategory.part },// metal

            // ==== PANTS ==== //
            { 610, LotteryPrize.PrizeCategory.part },// Adventurer Shorts
            { 608, LotteryPrize.PrizeCategory.part },// Adventurer Pants Blue
            { 609, LotteryPrize.PrizeCategory.part },// Adventurer Pants Green
            { 644, LotteryPrize.PrizeCategory.part },// Pants Yellow Suit
            { 643, LotteryPrize.PrizeCategory.part },// Pants Pink Suit
            { 638, LotteryPrize.PrizeCategory.part },// Pants Haunter
            { 639, LotteryPrize.PrizeCategory.part },// Pants Breakdance
            { 647, LotteryPrize.PrizeCategory.part },// Pants Blue Suit
            { 646, LotteryPrize.PrizeCategory.part },// Pants Black Suit

            // ==== SHIRT && GLOVES ==== //
            { 632, LotteryPrize.PrizeCategory.equip },// Cannon Pant
            { 95, LotteryPrize.PrizeCategory.equip },
            { 96, LotteryPrize.PrizeCategory.equip },
            { 189, LotteryPrize.PrizeCategory.equip },
            { 481, LotteryPrize.PrizeCategory.equip },
            { 483, LotteryPrize.PrizeCategory.equip },
            { 484, LotteryPrize.PrizeCategory.equip },
            { 480, LotteryPrize.PrizeCategory.equip },
            { 264, LotteryPrize.PrizeCategory.equip },
            { 250, LotteryPrize.PrizeCategory.equip },
            { 475, LotteryPrize.PrizeCategory.equip },
            { 329, LotteryPrize.PrizeCategory.equip },
            { 333, LotteryPrize.PrizeCategory.equip },
            { 342, LotteryPrize.PrizeCategory.equip },
            { 327, LotteryPrize.PrizeCategory.equip },
            { 326, LotteryPrize.PrizeCategory.equip },
            { 334, LotteryPrize.PrizeCategory.equip },
            { 331, LotteryPrize.PrizeCategory.equip },
            { 339, LotteryPrize.PrizeCategory.equip },
            { 343, LotteryPrize.PrizeCategory.equip },
            { 224, LotteryPrize.PrizeCategory.equip },
            { 522, LotteryPrize.PrizeCategory.equip },
            { 521, LotteryPrize.PrizeCategory.equip },
            { 523, LotteryPrize.PrizeCategory.equip },
            { 520, LotteryPrize.PrizeCategory.equip },
            { 268, LotteryPrize.PrizeCategory.equip },
            { 248, LotteryPrize.PrizeCategory.equip },
            { 431, LotteryPrize.PrizeCategory.equip },
            { 435, LotteryPrize.PrizeCategory.equip },
            { 423, LotteryPrize.PrizeCategory.equip },
            { 426, LotteryPrize.PrizeCategory.equip },
            { 436, LotteryPrize.PrizeCategory.equip },
            { 432, LotteryPrize.PrizeCategory.equip },
            { 430, LotteryPrize.PrizeCategory.equip },
            { 428, LotteryPrize.PrizeCategory.equip },
            { 425, LotteryPrize.PrizeCategory.equip },
            { 424, LotteryPrize.PrizeCategory.equip },
            { 190, LotteryPrize.PrizeCategory.equip },
            { 485, LotteryPrize.PrizeCategory.equip },
            { 486, LotteryPrize.PrizeCategory.equip },
            { 482, LotteryPrize.PrizeCategory.equip },
            { 487, LotteryPrize.PrizeCategory.equip },
            { 263, LotteryPrize.PrizeCategory.equip },
            { 249, LotteryPrize.PrizeCategory.equip },
            { 476, LotteryPrize.PrizeCategory.equip },
            { 328, LotteryPrize.PrizeCategory.equip },
            { 330, LotteryPrize.PrizeCategory.equip },
            { 340, LotteryPrize.PrizeCategory.equip },
            { 332, LotteryPrize.PrizeCategory.equip },
            { 335, LotteryPrize.PrizeCategory.equip },
            { 341, LotteryPrize.PrizeCategory.equip },
            { 337, LotteryPrize.PrizeCategory.equip },
            { 338, LotteryPrize.PrizeCategory.equip },
            { 336, LotteryPrize.PrizeCategory.equip },
        };
        
        /// <summary>
        /// Keys are negated coin amounts, so -10000 stands for 10000 coins, which keeps them apart
        /// from the positive item ids in the other tables. A caller wanting the amount must negate
        /// the key.
        /// </summary>
        public static readonly Dictionary<int, LotteryPrize.PrizeCategory> CoinPrizes = new Dictionary<int, LotteryPrize.PrizeCategory>()
        {
            // Pill Box - coins rarity
            { -10000, LotteryPrize.PrizeCategory.coins},
            { -15000, LotteryPrize.PrizeCategory.coins},
            { -30000, LotteryPrize.PrizeCategory.coins},
            { -40000, LotteryPrize.PrizeCategory.coins},
            { -50000, LotteryPrize.PrizeCategory.coins},
            { -100000, LotteryPrize.PrizeCategory.coins},
        };

        /// <summary>
        /// Picks a random entry from the table for the given rarity and returns its key and
        /// category. Each call copies the keys into a new list, so the draw is uniform over entries
        /// in the dictionary's enumeration order.
        /// </summary>
        public static KeyValuePair<int, LotteryPrize.PrizeCategory> GetRandomPrizeIdAndCategory(LotteryPrize.PrizeRarities rarities)
        {
            // A fresh System.Random is seeded from Unity's generator on each call. Range(int, int)
            // excludes its upper bound, so seeds run 0..99999 and the draws follow Unity's random
            // state.
            System.Random rand = new System.Random(UnityEngine.Random.Range(0, 100000));
            LotteryPrize.PrizeCategory prizeCategory;
            List<int> list;
            int random;
            switch (rarities)
            {
                case LotteryPrize.PrizeRarities.common:
                    list = new List<int>(CommonPrizes.Keys);
                    // Next(count) yields 0..count-1. For RarePrizes with 20 entries, a roll of 5
                    // picks the sixth key. An empty table would make Next(0) return 0 and list[0]
                    // throw.
                    random = rand.Next(list.Count);
                    prizeCategory = CommonPrizes[list[random]];
                    return new KeyValuePair<int, LotteryPrize.PrizeCategory>(list[random], prizeCategory);
                case LotteryPrize.PrizeRarities.rare:
                    list = new List<int>(RarePrizes.Keys);
                    random = rand.Next(list.Count);
                    prizeCategory = RarePrizes[list[random]];
                    return new KeyValuePair<int, LotteryPrize.PrizeCategory>(list[random], prizeCategory);
                // Coin draws return the negated amount as the key, e.g. -30000 paired with
                // category coins.
                case LotteryPrize.PrizeRarities.coins:
                    list = new List<int>(CoinPrizes.Keys);
                    random = rand.Next(list.Count);
                    prizeCategory = CoinPrizes[list[random]];
                    return new KeyValuePair<int, LotteryPrize.PrizeCategory>(list[random], prizeCategory);
                // Reached for PrizeRarities.None or any undefined cast value; the -1 matches the
                // PrizeId default in LotteryPrize.
                default:
                    return new KeyValuePair<int, LotteryPrize.PrizeCategory>(-1, LotteryPrize.PrizeCategory.None);
            }
        }
        #endregion

        /// <summary>
        /// Every id here comes from RarePrizes except 609 and 608, which are in CommonPrizes; the
        /// rare ids 36, 11 and 262 are not listed.
        /// </summary>
        public static int[] LotteryCollectionRealPrizesIds = new int[] { 631, 642, 75, 635, 622, 621, 645, 613, 614, 607, 606, 609, 608, 611, 4, 241, 234, 247, 242 };

        /// <summary>
        /// Item slots are built with a rarity only, so their PrizeId and reward stay -1 and their
        /// category None. Coin slots carry the amount as reward, category coins and PrizeId -1. The
        /// last argument equals each list's length: 5 for pools 0–2 and 10 for pool 3. Pools 1 and
        /// 2 hold identical contents. The prize objects are shared instances, so changing one
        /// changes it for every reader of this array.
        /// </summary>
        public static LotteryPool[] LotteryPoolValues = new LotteryPool[]
        {
            new LotteryPool(0, new List<LotteryPrize>
            {
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.rare),
                new LotteryPrize(LotteryPrize.PrizeRarities.rare),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,10000, LotteryPrize.PrizeCategory.coins),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,30000, LotteryPrize.PrizeCategory.coins)
            }, 5),
            new LotteryPool(1, new List<LotteryPrize>
            {
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.rare),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,15000, LotteryPrize.PrizeCategory.coins),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,40000, LotteryPrize.PrizeCategory.coins)
            }, 5),
            new LotteryPool(2, new List<LotteryPrize>
            {
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.rare),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,15000, LotteryPrize.PrizeCategory.coins),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,40000, LotteryPrize.PrizeCategory.coins)
            }, 5),
            new LotteryPool(3, new List<LotteryPrize>
            {
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.common),
                new LotteryPrize(LotteryPrize.PrizeRarities.rare),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,10000, LotteryPrize.PrizeCategory.coins),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,10000, LotteryPrize.PrizeCategory.coins),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,10000, LotteryPrize.PrizeCategory.coins),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,15000, LotteryPrize.PrizeCategory.coins),
                new LotteryPrize(LotteryPrize.PrizeRarities.coins,100000, LotteryPrize.PrizeCategory.coins)
            }, 10)
        };

        /// <summary>
        /// -1 marks that no pool is chosen. Only code that reads the property before the first
        /// write can see it, because the setter clamps every written value to 0 or above.
        /// </summary>
        private static int currentPoolIndexCache = -1;// no pool by default

        public static int CurrentPoolIndex
        {
            get { return currentPoolIndexCache; }
            // Clamping keeps the index inside LotteryPoolValues: writing 7 stores 3 and writing -1
            // stores 0, so callers cannot go back to the -1 start value through this setter.
            set { currentPoolIndexCache = Mathf.Clamp(value, 0, NUMBER_OF_POOLS - 1); }
        }

        private static int nextPrizeToOpenIndex = -1;

        public static int NextPrizeToOpenIndex
        {
            get { return nextPrizeToOpenIndex; }
            // Clamped to 0..11 whatever pool is active, e.g. writing 15 stores 11 and writing -3
            // stores 0. As with the pool index, -1 holds only until the first write.
            set { nextPrizeToOpenIndex = Mathf.Clamp(value, 0, 11); }
        }


        private static LotteryPool currentPoolValue;

        /// <summary>
        /// Plain holder with no validation; setting it does not update CurrentPoolIndex, and
        /// setting the index does not update it.
        /// </summary>
        public static LotteryPool CurrentPoolValue
        {
            get { return currentPoolValue; }
            set { currentPoolValue = value; }
        }

        /// <summary>
        /// Removes only the saved pool index key; currentPoolIndexCache in memory keeps its value
        /// until it is reassigned.
        /// </summary>
        public static void ClearPlayerPrefsOfPool()
        {
            PlayerPrefs.DeleteKey("LotteryCurrentPoolIndex");
        }

        /// <summary>
        /// Reverses LotteryPrizeToQuaternion. Each component is cast to int, which truncates toward
        /// zero, and is then read back as rarity, PrizeId, reward and category, in that order. E.g.
        /// (3, -1, 10000, 3) gives a coins-rarity prize with reward 10000 and category coins.
        /// </summary>
        public static LotteryPrize QuaternionToLotteryPrize(Quaternion quaternionData)
        {
            int x = (int)quaternionData.x;
            int y = (int)quaternionData.y;
            int z = (int)quaternionData.z;
            int w = (int)quaternionData.w;
            return new LotteryPrize((LotteryPrize.PrizeRarities)x, y, z, (LotteryPrize.PrizeCategory)w);
        }

        public static Quaternion LotteryPrizeToQuaternion(LotteryPrize prize)
        {
            // Stores x = rarity, y = PrizeId, z = reward, w = category as floats. A float holds
            // every integer up to 16,777,216 exactly, so rewards such as 100000 come back
            // unchanged; a rare part with id 36 becomes (2, 36, -1, 1).
            return new Quaternion((int)prize.prizeRarity, prize.PrizeId, prize.reward, (int)prize.prizeCategory);
        }
    }
}
