/*
 * Holds a box part's serialized properties, which carry only a destroyable flag, plus an in-memory
 * WasCalculate flag. Upgrading combines the properties with upgradeCoeff scaled by the level, but
 * the struct's + and * operators both return a copy of the left operand's flag, so an upgrade
 * leaves Destroyable as it was.
 */
namespace RC.CarElement
{
    using UnityEngine;

    /// <summary>
    /// Properties of any box part.
    /// </summary>
    public class PartSPrBox : PartSpecialProperties
    {
        [SerializeField]
        private BoxSpecialProperties properties;
        [SerializeField]
        private BoxSpecialProperties upgradeCoeff;

        /// <summary>
        /// Private and not marked for serialization, so Unity does not save it and it starts false
        /// on each load.
        /// </summary>
        private bool wasCalculate = false;

        public BoxSpecialProperties Properties
        {
            get
            {
                return properties;
            }
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            properties += upgradeCoeff * partLevel;
        }

        public bool WasCalculate 
        {
            get
            {
                return wasCalculate;
            }
            set
            {
                wasCalculate = value;
            }
        }


        [System.Serializable]
        public struct BoxSpecialProperties
        {
            [SerializeField]
            private bool destroyable;

            public BoxSpecialProperties(bool destroyable)
            {
                this.destroyable = destroyable;
            }
            
            public bool Destroyable
            {
                get
                {
                    return destroyable;
                }

                set
                {
                    destroyable = value;
                }
            }

            /// <summary>
            /// Ignores v2: true + false gives true, and false + true gives false.
            /// </summary>
            public static BoxSpecialProperties operator +(BoxSpecialProperties v1, BoxSpecialProperties v2)
            {
                return new BoxSpecialProperties(v1.destroyable);
            }

            /// <summary>
            /// Ignores the level factor and copies the flag.
            /// </summary>
            public static BoxSpecialProperties operator *(BoxSpecialProperties v1, int v2)
            {
                return new BoxSpecialProperties(v1.destroyable);
            }

            public override string ToString()
            {
                return "GyroSpecialProperties (Max: )";
            }
        }
    }
}
