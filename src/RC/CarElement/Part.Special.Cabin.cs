/*
 * Holds a cabin part's tunable values for the inspector: a consumption figure that grows with part
 * level, references to a rudder hinge, a roof joint and head fire particles, and a set of gyro
 * values. UpgradeSpecialProperties scales the serialized upgrade coefficient by the level and adds
 * it to the current value, and the nested struct's + and * operators let that happen in one line.
 * Properties returns a struct, so callers get a copy and cannot change the part's values through
 * it.
 */
namespace RC.CarElement
{
    using System;
    using UnityEngine;

    public class PartSPrCabin : PartSpecialProperties
    {
        [SerializeField]
        private GameObject headFireParticles;
        [SerializeField]
        private HingeJoint2D rudderHingtJoint;
        [SerializeField]
        private RoofJoint _roofJoint;
        [SerializeField]
        private CabinSpecialProperties properties;
        [SerializeField]
        private CabinSpecialProperties upgradeCoeff;
        public bool EnableSPhGiro;
        /// <summary>
        /// These gyro values reuse the gyro part's struct, but the cabin's upgrade method never
        /// touches them, so they keep whatever the inspector set.
        /// </summary>
        [SerializeField]
        private PartSPrGyro.GyroSpecialProperties gyroProperties;

        public HingeJoint2D RudderHingtJoint { get => rudderHingtJoint; set => rudderHingtJoint = value; }
        public GameObject HeadFireParticles { get => headFireParticles; set => headFireParticles = value; }
        public RoofJoint roofJoint { get => _roofJoint; set => _roofJoint = value; }
        public CabinSpecialProperties Properties
        {
            get => properties;
        }
        public PartSPrGyro.GyroSpecialProperties GyroProperties => gyroProperties;

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Each call adds on top of the current value, so repeated calls stack: consumption 2,
            // coefficient 0.5 and level 3 give 2 + 1.5 = 3.5, and a second call gives 5.
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Its bool parameter matches RoofJoint.RoofStateAction, the signature of the static roof
        /// event.
        /// </summary>
        private void OnRoofStateChanged(bool state)
        {
        }

        [Serializable]
        public struct CabinSpecialProperties
        {
            [SerializeField]
            private float consumption;

            public CabinSpecialProperties(float consumption)
            {
                this.consumption = consumption;
            }


            public float Consumption { get => consumption; set => consumption = value; }

            public static CabinSpecialProperties operator +(CabinSpecialProperties v1, CabinSpecialProperties v2)
            {
                return new CabinSpecialProperties(
                    v1.Consumption + v2.Consumption);
            }

            public static CabinSpecialProperties operator *(CabinSpecialProperties v1, int v2)
            {
                return new CabinSpecialProperties(
                    v1.Consumption * v2);
            }

            public override string ToString()
            {
                return "CabinSpecialProperties (Consumption: " + consumption + ")";
            }
        }
    }
}
