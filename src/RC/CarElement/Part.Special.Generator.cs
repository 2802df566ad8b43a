/*
 * Holds the inspector data for a generator part: four transforms for its wheel, engine, background
 * and wheel anchor, the generator's reconsumption and capacity values, and suspension settings.
 * UpgradeSpecialProperties multiplies the upgrade coefficients by the part level and adds them to
 * the stored values through the struct's operators. The value struct is handed out by copy through
 * Properties. The suspension settings are a class, so the SuspensionProperties getter returns the
 * same object each time and its setters change this part directly.
 */
namespace RC.CarElement
{
    using System;
    using UnityEngine;

    public class PartSPrGenerator : PartSpecialProperties
    {
        [SerializeField]
        private Transform wheelTransform;
        [SerializeField]
        private Transform engineTransform;
        [SerializeField]
        private Transform bgTransform;
        [SerializeField]
        private Transform anchorWheelTransform;
        [SerializeField]
        private DynamoSpecialProperties properties;
        [SerializeField]
        private WheelSuspensionProperties suspensionProperties;

        [SerializeField]
        private DynamoSpecialProperties upgradeCoeff;

        public Transform WheelTransform { get => wheelTransform; set => wheelTransform = value; }
        public Transform EngineTransform { get => engineTransform; set => engineTransform = value; }
        public Transform BgTransform { get => bgTransform; set => bgTransform = value; }
        public Transform AnchorWheelTransform { get => anchorWheelTransform; set => anchorWheelTransform = value; }

        public DynamoSpecialProperties Properties
        {
            get => properties;
        }

        public WheelSuspensionProperties SuspensionProperties
        {
            get => suspensionProperties;
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Stacks with every call: reconsumption 1.5 and capacity 100, with coefficients 0.25
            // and 20 at level 4, become 2.5 and 180.
            properties += upgradeCoeff * partLevel;
        }

        [Serializable]
        public struct DynamoSpecialProperties
        {
            [SerializeField]
            private float reconsumption;
            [SerializeField]
            private int capacity;

            public DynamoSpecialProperties(float reconsumption, int capacity)
            {
                this.reconsumption = reconsumption;
                this.capacity = capacity;
            }

            public float Reconsumption { get => reconsumption; set => reconsumption = value; }
            public int Capacity { get => capacity; set => capacity = value; }

            /// <summary>
            /// Adds field by field; capacity is summed as an int and reconsumption as a float, so
            /// neither is rounded.
            /// </summary>
            public static DynamoSpecialProperties operator +(DynamoSpecialProperties v1, DynamoSpecialProperties v2)
            {
                return new DynamoSpecialProperties(
                    v1.Reconsumption + v2.Reconsumption,
                    v1.Capacity + v2.Capacity);
            }

            /// <summary>
            /// Multiplying by an int keeps capacity whole; at level 0 both fields become 0, so an
            /// upgrade at level 0 adds nothing.
            /// </summary>
            public static DynamoSpecialProperties operator *(DynamoSpecialProperties v1, int v2)
            {
                return new DynamoSpecialProperties(
                    v1.Reconsumption * v2,
                    v1.Capacity * v2);
            }

            public override string ToString()
            {
                return "GeneratorSpecialProperties (Reconsumption: " + reconsumption + " Capacity" + capacity + ")";
            }
        }

        /// <summary>
        /// A class with field initializers, so a part whose inspector data never sets these still
        /// gets top 0.5, bottom -0.3, a free zone from -0.1 to 0.1, spring 4.5 and damper 1. It is
        /// a separate type from the wheel part's class of the same name, even though the fields
        /// match.
        /// </summary>
        [Serializable]
        public class WheelSuspensionProperties
        {
            [SerializeField]
            private float top_wheel_position = 0.5f;
            [SerializeField]
            private float bottom_wheel_position = -0.3f;
            [SerializeField]
            private float free_wheel_zone_top = 0.1f;
            [SerializeField]
            private float free_wheel_zone_bottom = -0.1f;
            [SerializeField]
            private float max_spring = 4.5f;
            [SerializeField]
            private float max_damper = 1;

            public float TOP_WHEEL_POSITION { get => top_wheel_position; set => top_wheel_position = value; }
            public float BOTTOM_WHEEL_POSITION { get => bottom_wheel_position; set => bottom_wheel_position = value; }
            public float FREE_WHEEL_ZONE_TOP { get => free_wheel_zone_top; set => free_wheel_zone_top = value; }
            public float FREE_WHEEL_ZONE_BOTTOM { get => free_wheel_zone_bottom; set => free_wheel_zone_bottom = value; }
            public float MAX_SPRING { get => max_spring; set => max_spring = value; }
            public float MAX_DAMPER { get => max_damper; set => max_damper = value; }
        }
    }
}
