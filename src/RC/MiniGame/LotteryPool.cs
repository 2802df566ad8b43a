/*
 * Keeps one pool's prize list and a parallel list of per-slot "used" flags, and picks a random
 * unused slot as the real prize. GetRandomUnusedRealPrize relies on GetRandomUnusedRealPrizeId to
 * choose the slot. It then records the chosen index on LotteryPoolData.CurrentPoolValue, which may
 * not be this instance, and saves it to PlayerPrefs. The constructor does not fill
 * PoolPrizeStatusList, so it must be populated first, otherwise every pick returns -1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RC.MiniGame
{
    /// <summary>
    /// Stores 5 prizes, like a small independent pool, some can be real, some are always empty
    /// </summary>
    public class LotteryPool
    {
        public int poolPrizesCount = 5;
        //Test par
        public int poolNumber = -1; 
        public List<LotteryPrize> poolPrizeList = new List<LotteryPrize>();
        /// <summary>
        /// Index i matches poolPrizeList index i; false marks a slot not yet used.
        /// </summary>
        public List<bool> PoolPrizeStatusList = new List<bool>();
        //рандомное значение реальной выйгранной награды в данном пуле
        public int poolRealPrizeIndex = -1;

        //Количество реальных призов в пуле 5 по умолчанию
        public LotteryPool(int _poolNumber, List<LotteryPrize> _poolPrizeList, int _poolPrizesCount = 5) 
        {    
            poolNumber = _poolNumber;
            poolPrizesCount = _poolPrizesCount;
            poolPrizeList = _poolPrizeList;
        }

        /// <summary>
        /// Gathers every index whose flag is false and picks one uniformly, because the int
        /// Random.Range excludes its maximum. Example: flags [true,false,false] give candidates
        /// [1,2], Range(0,2) yields 0 or 1, so the result is 1 or 2. If there are no candidates, it
        /// resets this instance's poolRealPrizeIndex and returns -1.
        /// </summary>
        public int GetRandomUnusedRealPrizeId()
        {
            List<int> _unusedIDList = new List<int>();
            for (int i=0; i<PoolPrizeStatusList.Count; i++)
            {
                if (!PoolPrizeStatusList[i])
                {
                    _unusedIDList.Add(i);
                }
            }

            if (_unusedIDList.Count > 0)
            {
                int _index = Random.Range(0, _unusedIDList.Count);
                return _unusedIDList[_index];
            }
            else
            {
                poolRealPrizeIndex = -1;
                return -1;
            }
        }

        //Выбор рандомного приза из пула 
        public LotteryPrize GetRandomUnusedRealPrize()
        {
            int _prizeID = GetRandomUnusedRealPrizeId(); 
            if (_prizeID != -1)
            {
                // Returns null when no unused slot remains.
                LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex = _prizeID;
                PlayerPrefs.SetInt("LotteryPoolRealPrizeIndex", LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex);
                return poolPrizeList[_prizeID];
            }
            return null;
        }

        public static void LoadConfigParam(int number, int value, float probability)
        {

        }
    }
}
