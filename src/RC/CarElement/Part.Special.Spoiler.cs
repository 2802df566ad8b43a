/*
 * Holds a spoiler part's lift coefficient. UpgradeSpecialProperties adds the level-scaled upgrade
 * coefficient to it, and BuffForSpecialProperties raises it by a percentage. Properties returns
 * the struct by value, so any edits a caller makes stay on its own copy.
 */
namespace RC.CarElement
{
    using System;
    using UnityEngine;

    public class PartSPrSpoiler : PartSpecialProperties
    {
        [SerializeField]
        private SpoilerSpecialProperties properties;

        [SerializeField]
        private SpoilerSpecialProperties upgradeCoeff;

        public SpoilerSpecialProperties Properties
        {
            get => properties;
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Each call adds on top of the last, so calling it twice applies the upgrade twice.
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            // buffCoeff is read as a percentage: 25 gives 0.25, so a lift coefficient of 2 becomes
            // 2.5; the value stays a float, so nothing is truncated.
            float coeff = 1 * 0.01f * buffCoeff;

            properties.LiftCoefficient += (properties.LiftCoefficient * coeff);
        }

        [Serializable]
        public struct SpoilerSpecialProperties
        {
            [SerializeField]
            private float liftCoefficient;

            public SpoilerSpecialProperties(float power)
            {
                liftCoefficient = power;
            }

            public float LiftCoefficient { get => liftCoefficient; set => liftCoefficient = value; }

            public static SpoilerSpecialProperties operator +(SpoilerSpecialProperties v1, SpoilerSpecialProperties v2)
            {
                return new SpoilerSpecialProperties(
                    v1.LiftCoefficient + v2.liftCoefficient);
            }

            public static SpoilerSpecialProperties operator *(SpoilerSpecialProperties v1, int v2)
            {
                return new SpoilerSpecialProperties(
                    v1.LiftCoefficient * v2);
            }

            public override string ToString()
            {
                return "SpoilerSpecialProperties (power: " + liftCoefficient + ")";
            }
        }
    }
}
