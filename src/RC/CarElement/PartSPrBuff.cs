/*
 * Holds a buff part's settings: a gas particle, a roller transform and a struct pairing a list of
 * part categories with a float BuffEffect. Upgrading adds upgradeCoeff times the level to
 * BuffEffect, and buffing raises it by a percentage. Both write back to the stored struct, so
 * repeated calls accumulate.
 */
namespace RC.CarElement
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Properties of any buff part (trunk, misc).
    /// </summary>
    public class PartSPrBuff : PartSpecialProperties
    {
        [SerializeField]
        private ParticleSystem gasParticle;
        [SerializeField]
        private Transform roller;
        [SerializeField]
        private BuffSpecialProperties properties;
        [SerializeField]
        private BuffSpecialProperties upgradeCoeff;

        /// <summary>
        /// Not serialized, so it resets to false on each load.
        /// </summary>
        private bool wasCalculate = false;

        public ParticleSystem GasParticle
        {
            get
            {
                return gasParticle;
            }

            set
            {
                gasParticle = value;
            }
        }

        public Transform Roller {
             get
            {
                return roller;
            }
            set
            {
                roller = value;
            }
        }

        public BuffSpecialProperties Properties
        {
            get
            {
                return properties;
            }
        }

        public bool WasCalculate {
            get
            {
                return wasCalculate;
            }
            set
            {
                wasCalculate = value;
            }
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // BuffEffect 5, upgradeCoeff 2 and level 3 give 5 + 2 * 3 = 11; the categories stay
            // those of the current properties.
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            // buffCoeff is a percentage: 20 becomes 0.2, raising a BuffEffect of 10 to 12.
            var buff = 0.01f * buffCoeff;
            properties.BuffEffect += properties.BuffEffect * buff;
        }

        [System.Serializable]
        public struct BuffSpecialProperties
        {
            [SerializeField]
            private List<CoreDataShop.PartCategory> partCategories;
            [SerializeField]
            private float buffEffect;

            public BuffSpecialProperties(List<CoreDataShop.PartCategory> partCategories, float buffEffect)
            {
                this.partCategories = partCategories;
                this.buffEffect = buffEffect;
            }

            public List<CoreDataShop.PartCategory> PartCategories
            {
                get
                {
                    // Creates the list on first read when it is null; a struct reached through the
                    // Properties getter is a copy, so a list made there is kept only in that copy.
                    if (partCategories == null)
                    {
                        partCategories = new List<CoreDataShop.PartCategory>();
                    }
                    return partCategories;
                }
                set
                {
                    partCategories = value;
                }
            }

            public float BuffEffect
            {
                get
                {
                    return buffEffect;
                }

                set
                {
                    buffEffect = value;
                }
            }

            public static BuffSpecialProperties operator +(BuffSpecialProperties v1, BuffSpecialProperties v2)
            {
                // Sums the effects and keeps v1's list reference, so the result shares the same
                // list object rather than a copy.
                return new BuffSpecialProperties(v1.PartCategories, v1.buffEffect + v2.buffEffect);
            }

            public static BuffSpecialProperties operator *(BuffSpecialProperties v1, int v2)
            {
                return new BuffSpecialProperties(v1.PartCategories, v1.buffEffect * v2);
            }

            public override string ToString()
            {
                // Concatenating the list writes its type name rather than its items, and a null
                // list adds nothing.
                return "BuffSpecialProperties (PartCategories: " + partCategories
                    + "BuffEffect: " + buffEffect + ")";
            }
        }
    }
}
