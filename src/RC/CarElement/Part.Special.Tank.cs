/*
 * Holds a tank part's integer capacity. UpgradeSpecialProperties adds the level-scaled upgrade
 * capacity to it, and BuffForSpecialProperties raises it by a percentage.
 */
namespace RC.CarElement
{
    using System;
    using UnityEngine;

    public class PartSPrTank : PartSpecialProperties
    {
        [SerializeField]
        private TankSpecialProperties properties;

        [SerializeField]
        private TankSpecialProperties upgradeCoeff;

        /// <summary>
        /// A per-instance flag exposed through WasCalculate; nothing in this class sets or reads
        /// it.
        /// </summary>
        private bool wasCalculate;

        public TankSpecialProperties Properties
        {
            get => properties;
        }

        public bool WasCalculate { get => wasCalculate; set => wasCalculate = value; }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Stacks on the current capacity with each call.
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            float coeff = 1 * 0.01f * buffCoeff;

            // buffCoeff acts as a percent and the increase is truncated to int: capacity 150 with
            // a 10 percent buff gains 15 to reach 165, while capacity 9 with the same buff gains
            // (int)0.9 = 0.
            properties.Capacity += (int)(properties.Capacity* coeff);
        }

        [Serializable]
        public struct TankSpecialProperties
        {
            [SerializeField]
            private int capacity;

            public TankSpecialProperties(int capacity)
            {
                this.capacity = capacity;
            }

            public int Capacity { get => capacity; set => capacity = value; }

            public static TankSpecialProperties operator +(TankSpecialProperties v1, TankSpecialProperties v2)
            {
                return new TankSpecialProperties(
                    v1.Capacity + v2.Capacity);
            }

            public static TankSpecialProperties operator *(TankSpecialProperties v1, int v2)
            {
                return new TankSpecialProperties(
                    v1.Capacity * v2);
            }

            public override string ToString()
            {
                return "TankSpecialProperties (Capacity: " + capacity + ")";
            }
        }
    }
}
