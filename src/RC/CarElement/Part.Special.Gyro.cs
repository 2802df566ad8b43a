/*
 * Holds a gyro part's integer max and power values. UpgradeSpecialProperties grows them by level,
 * and BuffForSpecialProperties raises them by a percentage. The nested struct's operators combine
 * values field by field, so an upgrade is a single scaled addition.
 */
namespace RC.CarElement
{
    using System;
    using UnityEngine;

    public class PartSPrGyro : PartSpecialProperties
    {
        [SerializeField]
        private GyroSpecialProperties properties;

        [SerializeField]
        private GyroSpecialProperties upgradeCoeff;

        public GyroSpecialProperties Properties
        {
            get => properties;
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Repeated calls stack on the current values rather than starting from a base.
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            // buffCoeff is read as a percentage: 15 gives coeff 0.15, so max 200 becomes 230.
            float coeff = 1 * 0.01f * buffCoeff;

            // Each increase is cast to int, which truncates toward zero: max 10 with a 5 percent
            // buff adds (int)0.5 = 0 and stays 10.
            properties.Max += (int)(properties.Max * coeff);
            properties.Power += (int)(properties.Power * coeff);
        }

        [Serializable]
        public struct GyroSpecialProperties
        {
            [SerializeField]
            private int max;
            [SerializeField]
            private int power;

            public GyroSpecialProperties(int max, int power)
            {
                this.max = max;
                this.power = power;
            }

            public int Max { get => max; set => max = value; }
            public int Power { get => power; set => power = value; }

            public static GyroSpecialProperties operator +(GyroSpecialProperties v1, GyroSpecialProperties v2)
            {
                return new GyroSpecialProperties(
                    v1.Max + v2.Max,
                    v1.Power + v2.Power);
            }

            public static GyroSpecialProperties operator *(GyroSpecialProperties v1, int v2)
            {
                return new GyroSpecialProperties(
                    v1.Max * v2,
                    v1.Power * v2);
            }

            public override string ToString()
            {
                return "GyroSpecialProperties (Max: " + max + " power" + power + ")";
            }
        }
    }
}
