/*
 * Drives a voltmeter needle from the power that wheel, turbo and jet parts report through static
 * events. Each part's latest report is kept by instance ID, and the displayed power eases toward
 * the total with a frame-time lerp. The result is clamped to 0..150 and mapped linearly onto a
 * needle angle from -250 to -470 degrees. Subscriptions follow OnEnable and OnDisable, and the
 * needle is reset to its start angle on Awake and on every enable.
 */
using RC.CarElement;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RC
{
    public class Voltmeter : BaseCarIndicator
    {      
        [SerializeField]
        private Transform needleTransform;
        [SerializeField]
        private Transform needleShadowTransform;

        /// <summary>
        /// The setter clamps to 0..maxVoltage; NaN fails both comparisons, reaches the IsNaN check
        /// and keeps the old value.
        /// </summary>
        private float power
        {
            get
            {
                return powerCahce;
            }
            set
            {
                if (value < 0f)
                {
                    powerCahce = 0f;
                    return;
                }
                if (value > maxVoltage)
                {
                    powerCahce = maxVoltage;
                    return;
                }
                if (Single.IsNaN(value))
                {                    
                    return;
                }
                powerCahce = value;
            }
        }

        [SerializeField]
        private float CurrentVoltage;
        [SerializeField]
        private float CurrentAngle;
        private Vector3 needleStartRotation = new Vector3(0, 0, -250);
        private Vector3 needleMaxRotation = new Vector3(0, 0, -470);

        private const float SmoothCoefficient = 0.5f;

        private const float maxVoltage = 150f;

        private float powerCahce = 0;

        /// <summary>
        /// Assigning a new tween kills the previous one first.
        /// </summary>
        private DG.Tweening.Tweener needleTweenAnimation
        {
            get
            {
                return needleTweenAnimationCache;
            }
            set
            {
                if (needleTweenAnimationCache != null)
                {
                    needleTweenAnimationCache.Kill();
                }
                needleTweenAnimationCache = value;
            }
        }

        private DG.Tweening.Tweener needleTweenAnimationCache;

        /// <summary>
        /// Holds the last reported power for each part instance; a report of 0.01 or less removes
        /// the part, so the sum covers only active parts.
        /// </summary>
        private Dictionary<int, float> objectIDperForce = new Dictionary<int, float>();

        void Awake()
        {
            Quaternion needleRorataion = Quaternion.Euler(needleStartRotation);
            needleTransform.localRotation = needleRorataion;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            Quaternion needleRorataion = Quaternion.Euler(needleStartRotation);
            needleTransform.localRotation = needleRorataion;

            PartSPhWheel.WheelPowerActive += partIsActive;
            PartSPhTurbo.TurboPowerActive += partIsActive;
            PartSPhJet.JetPowerActive += partIsActive;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            PartSPhWheel.WheelPowerActive -= partIsActive;
            PartSPhTurbo.TurboPowerActive -= partIsActive;
            PartSPhJet.JetPowerActive -= partIsActive;
        }      

        /// <summary>
        /// Called by every part event; summPower starts from the stored total and swaps this part's
        /// stored report for the new one.
        /// </summary>
        private void partIsActive(int instanceID, float power)
        {
            // For example, with stored {A: 40, B: 30} and A now reporting 50, the sum is 70 - 40 +
            // 50 = 80, which matches the updated dictionary.
            float summPower = objectIDperForce.Values.Sum();

            if (power <= 0.01f)
            {
                if (objectIDperForce.ContainsKey(instanceID))
                {
                    summPower -= objectIDperForce[instanceID];
                    objectIDperForce.Remove(instanceID);
                }
            }
            else
            {
                if (objectIDperForce.ContainsKey(instanceID))
                {
                    summPower -= objectIDperForce[instanceID];
                    objectIDperForce[instanceID] = power;
                }
                else
                {
                    objectIDperForce.Add(instanceID, power);
                }

                summPower += power;
                
            }
            // Each event closes only Time.deltaTime * 0.5 of the gap; at 0.02 s that is 1%, so
            // power moving from 0 toward 80 becomes 0.8.
            this.power = Mathf.Lerp(this.power, summPower, Time.deltaTime * SmoothCoefficient);            

            updateState();
        }    

        void updateState()
        {
            // CurrentVoltage is a separately smoothed, serialized value; the needle angle uses
            // power, not this field.
            CurrentVoltage = Mathf.Lerp(CurrentVoltage, power, Time.deltaTime);
            float angle = rotainConverter(power);
            needleTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }

        private float rotainConverter(float voltage)
        {
            if (voltage >= maxVoltage)
            {
                // At full scale the needle jitters to a random angle between -477 and -468
                // degrees.
                return UnityEngine.Random.Range(needleMaxRotation.z - 7, needleMaxRotation.z + 2);
            }
            else if (voltage <= 0)
            {
                return needleStartRotation.z;
            }
            else
            {
                // The 220-degree span over 150 volts gives about -1.4667 degrees per volt; e.g. 75
                // maps to -110 - 250 = -360.
                CurrentAngle = ((-Math.Abs(needleMaxRotation.z - needleStartRotation.z)) / maxVoltage) * ((float)Math.Round(voltage, 2)) + needleStartRotation.z;
                return CurrentAngle;
            }
        }
    }
}
