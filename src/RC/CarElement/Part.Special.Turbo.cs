/*
 * Holds a turbo part's power and consumption values and a reference to a fire particle system.
 * UpgradeSpecialProperties adds the upgrade coefficients times the part level to both values,
 * while BuffForSpecialProperties raises only power by a percentage. The struct's operators work
 * field by field, and Properties hands callers a copy.
 */
namespace RC.CarElement
{
    using System;
    using UnityEngine;

    public class PartSPrTurbo : PartSpecialProperties
    {
        [SerializeField]
        private ParticleSystem fireParticle;

        [SerializeField]
        private TurboSpecialProperties properties;

        [SerializeField]
        private TurboSpecialProperties upgradeCoeff;

        /// <summary>
        /// A plain per-instance flag reached through WasCalculate; this class itself never changes
        /// or reads it.
        /// </summary>
        private bool wasCalculate;

        public ParticleSystem FireParticle { get => fireParticle; set => fireParticle = value; }
        public TurboSpecialProperties Properties
        {
            get => properties;
        }
        public bool WasCalculate { get => wasCalculate; set => wasCalculate = value; }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            float coeff = 1 * 0.01f * buffCoeff;

            // Consumption is left as it is, so a buff raises power without raising cost: power 50
            // with buffCoeff 20 becomes 60.
            properties.Power += (properties.Power * coeff);
        }

        [Serializable]
        public struct TurboSpecialProperties
        {
            [SerializeField]
            private float power;
            [SerializeField]
            private float consumption;

            public TurboSpecialProperties(float power, float consumption)
            {
                this.power = power;
                this.consumption = consumption;
            }

            public float Power { get => power; set => power = value; }
            public float Consumption { get => consumption; set => consumption = value; }

            public static TurboSpecialProperties operator +(TurboSpecialProperties v1, TurboSpecialProperties v2)
            {
                return new TurboSpecialProperties(
                    v1.Power + v2.Power,
                    v1.Consumption + v2.Consumption);
            }

            /// <summary>
            /// Scaling by level 0 zeroes both fields, so an upgrade at level 0 adds nothing.
            /// </summary>
            public static TurboSpecialProperties operator *(TurboSpecialProperties v1, int v2)
            {
                return new TurboSpecialProperties(
                    v1.Power * v2,
                    v1.Consumption * v2);
            }

            public override string ToString()
            {
                return "TurboSpecialProperties (Power: " + power + "Consumption: " + consumption + ")";
            }
        }
    }
}
