/*
 * Holds a wheel part's inspector data: four transforms for placing the wheel, engine, background
 * and wheel anchor, drive values (top RPM, acceleration, torque and consumption), and suspension
 * settings. UpgradeSpecialProperties adds the level-scaled upgrade coefficients to all four drive
 * values. BuffForSpecialProperties raises three of them by a percentage ten times larger than the
 * one the other parts use for the same buffCoeff. The drive values are a struct returned by copy;
 * the suspension settings are a class, so callers share this part's instance and can change it.
 */
namespace RC.CarElement
{
    using System;
    using UnityEngine;

    public class PartSPrWheel : PartSpecialProperties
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
        private WheelSpecialProperties properties;
        [SerializeField]
        private WheelSuspensionProperties suspensionProperties;
        [SerializeField]
        private WheelSpecialProperties upgradeCoeff;

        public Transform WheelTransform { get => wheelTransform; set => wheelTransform = value; }
        public Transform EngineTransform { get => engineTransform; set => engineTransform = value; }
        public Transform BgTransform { get => bgTransform; set => bgTransform = value; }
        public Transform AnchorWheelTransform { get => anchorWheelTransform; set => anchorWheelTransform = value; }

        public WheelSpecialProperties Properties
        {
            get => properties;
        }

        public WheelSuspensionProperties SuspensionProperties
        {
            get => suspensionProperties;
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Stacks with each call: max RPM 1000 with a coefficient of 50 at level 2 becomes
            // 1100.
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            // Each buffCoeff unit is worth 10 percent: buffCoeff 2 gives coeff 0.2, so max RPM
            // 1000 becomes 1200, and acceleration and torque grow by the same fifth. Consumption
            // is not buffed.
            float coeff = 10 * 0.01f * buffCoeff;

            properties.MaxRPM += (properties.MaxRPM * coeff);
            properties.Acceleration += (properties.Acceleration * coeff);
            properties.MaxTorque += (properties.MaxTorque * coeff);
        }

        [Serializable]
        public struct WheelSpecialProperties
        {
            [SerializeField]
            private float maxRPM;
            [SerializeField]
            private float acceleration;
            [SerializeField]
            private float maxTorque;
            [SerializeField]
            private float consumption;

            /// <summary>
            /// The parameter order puts consumption before maxTorque, unlike the field order. Both
            /// operators follow this order, and every new call must too, because all four are
            /// floats and a swapped pair would still compile.
            /// </summary>
            public WheelSpecialProperties(float maxRPM, float acceleration, float consumption, float maxTorque)
            {
                this.maxRPM = maxRPM;
                this.acceleration = acceleration;
                this.consumption = consumption;
                this.maxTorque = maxTorque;
            }

            public float MaxRPM { get => maxRPM; set => maxRPM = value; }
            public float Acceleration { get => acceleration; set => acceleration = value; }
            public float MaxTorque { get => maxTorque; set => maxTorque = value; }
            public float Consumption { get => consumption; set => consumption = value; }

            /// <summary>
            /// Sums each of the four fields, so an upgrade raises consumption along with the other
            /// three.
            /// </summary>
            public static WheelSpecialProperties operator +(WheelSpecialProperties v1, WheelSpecialProperties v2)
            {
                return new WheelSpecialProperties(
                    v1.MaxRPM + v2.MaxRPM,
                    v1.Acceleration + v2.Acceleration,
                    v1.Consumption + v2.Consumption,
                    v1.maxTorque + v2.maxTorque);
            }

            public static WheelSpecialProperties operator *(WheelSpecialProperties v1, int v2)
            {
                return new WheelSpecialProperties(
                    v1.MaxRPM * v2,
                    v1.Acceleration * v2,
                    v1.Consumption * v2,
                    v1.maxTorque * v2);
            }

            public override string ToString()
            {
                return "WheelSpecialProperties (MaxRPM: " + maxRPM + " Acceleration: " + acceleration + "Consumption: " + consumption + "MaxTorque: " + MaxTorque + ")";
            }
        }

        /// <summary>
        /// Has the same defaults as the generator's suspension class (top 0.5, bottom -0.3, free
        /// zone from -0.1 to 0.1, spring 4.5, damper 1) but is a distinct type, so one cannot be
        /// assigned to the other.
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
