/*
 * Drives a tracked part that spans several WheelJoint2D joints. A forward or back action returns
 * early when MaxRPM is near zero; otherwise it starts a coroutine that motors the joints one after
 * another, spends fuel and reports a power value through the static WheelPowerActive event, keyed
 * by the game object's instance ID. Each physics step with neither direction active reports zero
 * power and switches each assigned motor off. Every step sets the non-driven wheels to the mean
 * angular velocity of the joints' connected bodies, each frame that same mean scrolls the track
 * texture, and Start sets the suspension angles once.
 */
namespace RC.CarElement
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Physics of toggled tire/wheel/caterpillar part.
    /// </summary>
    public class PartSPhTrack : PartSpecialPhysics
    {
        /// <summary>
        /// Starts as an empty lambda so invoking it with no subscribers does not throw; being
        /// static, it is shared by all tracks, and the instance ID tells listeners which one sent
        /// the value.
        /// </summary>
        public static System.Action<int, float> WheelPowerActive = (instanceID, power) => { };

        [System.Serializable]
        public class TrackRollersData
        {
            public List<Transform> rollersList = new List<Transform>();
        }

        /// <summary>
        /// Scales Acceleration into a motor speed step: Acceleration 0.5 with a delta time of 0.02
        /// changes the target speed by 0.5 * 1000 * 0.02 = 10.
        /// </summary>
        private const int ACCELERATION_COEFF = 1000;
        private const float POWER_COEFF = 0.01f;

        [SerializeField]
        private PartSPrWheel partSPrWheel;
        [SerializeField]
        private Transform wheelBgTransform;
        [SerializeField]
        private Transform wheelTransform;
        [SerializeField]
        private WheelJoint2D[] allWheelJoints;
        [SerializeField]
        private Rigidbody2D[] nonDrivenWheels;
        /// <summary>
        /// Holds the absolute speed of the first joint after a drive action and its signed speed
        /// after an idle step.
        /// </summary>
        [SerializeField]
        private float CurrentWheelPower;
        [SerializeField]
        private float tweakCoeff =  1f;
        /// <summary>
        /// Sums the angular velocity of every joint's connected body, then divides by the joint
        /// count. With three joints at 30, 30 and 30 it returns 30.
        /// </summary>
        [SerializeField]
        private float avgWheelAngularVelocity
        {
            get
            {
                var avgAngle = 0f;
                for (int i = 0; i < allWheelJoints.Length; i++)
                {
                    var joint = allWheelJoints[i];
                    avgAngle += joint.connectedBody.angularVelocity;
                }
                return avgAngle / allWheelJoints.Length;
            }
        }
        [SerializeField]
        private LineRendererController trackRenderer;
        public TrackRollersData trackRollersData;

        private int instanceIDCache = -1;

        private int instanceID
        {
            get
            {
                // -1 marks the ID as not yet read, so GetInstanceID is called once and the result
                // reused.
                if (instanceIDCache == -1)
                {
                    instanceIDCache = gameObject.GetInstanceID();
                }
                return instanceIDCache;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            SetSuspensionAngles();
        }

        protected override void Update()
        {
            base.Update();
            // With a mean of 200 and tweakCoeff 1, the texture shifts by 200 * 1 * 0.001 = 0.2.
            trackRenderer.OffsetTexture(avgWheelAngularVelocity * tweakCoeff * 0.001f);
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            if (!ActiveForward && !ActiveBack)
            {
                WheelPowerActive(instanceID, 0f);
                // Reads joint 0 without a null check, so the array needs an assigned first joint
                // here, while the loop below tolerates null entries.
                CurrentWheelPower = allWheelJoints[0].jointSpeed;

                foreach (var joint in allWheelJoints)
                {
                    if (joint != null)
                    {
                        joint.useMotor = false;
                    }
                }
            }
            // Runs every physics step whatever the input, so the non-driven wheels roll along with
            // the driven ones.
            for (int i = 0; i < nonDrivenWheels.Length; i++)
            {
                var wheel = nonDrivenWheels[i];
                wheel.angularVelocity = avgWheelAngularVelocity;
            }
        }

        protected override void SpecialForwardAction()
        {
            var wheelSpring = allWheelJoints[0]; // Temp solution
            
            var properties = partSPrWheel.Properties;
            
            // A part with MaxRPM near zero cannot drive: it spends no fuel and reports no power.
            if(Mathf.Abs(properties.MaxRPM) < 0.01f) return;
            var consumption = partSPrWheel.Properties.Consumption;

            StartCoroutine(IEForwardAction());
            SpendFuel(consumption);

            var currentAngularVelocity = Mathf.Abs(wheelSpring.jointSpeed);
            CurrentWheelPower = currentAngularVelocity;

            float carSpeed = Mathf.Abs(CarBlackBox.exactSpeed);
            // Power grows with consumption, car speed and joint speed: 2 * 10 * 300 * 0.01 = 60.
            var wheelPower = consumption * carSpeed * CurrentWheelPower * POWER_COEFF;

            WheelPowerActive(instanceID, wheelPower);
        }

        /// <summary>
        /// Handles one joint per physics step: it switches the motor on, waits for the next fixed
        /// update, switches it off and moves on, so N joints take N steps and each motor is off
        /// after its turn even when the speed check skipped it.
        /// </summary>
        private IEnumerator IEForwardAction()
        {
            for (int i = 0; i < allWheelJoints.Length; i++)
            {
                var wheelSpring = allWheelJoints[i];
                var angularVelocity = wheelSpring.connectedBody.angularVelocity;
                var newMotor = wheelSpring.motor;

                // Forward spin is negative, so the motor is driven only while the body turns
                // slower than MaxRPM that way: with MaxRPM 500, -400 passes and -600 does not.
                if (angularVelocity > -partSPrWheel.Properties.MaxRPM)
                {
                    wheelSpring.useMotor = true;
                    // Pushes the target a step further negative: -100 - 0.5 * 1000 * 0.02 = -110.
                    var angVel = angularVelocity - partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF * Time.deltaTime;
                    newMotor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
                    newMotor.motorSpeed = angVel;
                    wheelSpring.motor = newMotor;
                }

                yield return new WaitForFixedUpdate();

                wheelSpring.useMotor = false;
            }
        }

        protected override void SpecialBackAction()
        {
            var wheelSpring = allWheelJoints[0]; // Temp solution
            
            var properties = partSPrWheel.Properties;
            
            if(Mathf.Abs(properties.MaxRPM) < 0.01f) return;
            var consumption = partSPrWheel.Properties.Consumption;

            StartCoroutine(IEBackwardAction());
            SpendFuel(consumption);
            
            var currentAngularVelocity = Mathf.Abs(wheelSpring.jointSpeed);
            CurrentWheelPower = currentAngularVelocity;

            float carSpeed = Mathf.Abs(CarBlackBox.exactSpeed);
            var wheelPower = consumption * carSpeed * CurrentWheelPower * POWER_COEFF;

            WheelPowerActive(instanceID, wheelPower);
        }

        private IEnumerator IEBackwardAction()
        {
            for (int i = 0; i < allWheelJoints.Length; i++)
            {
                var wheelSpring = allWheelJoints[i];
                var angularVelocity = wheelSpring.connectedBody.angularVelocity;
                var newMotor = wheelSpring.motor;

                // Mirrors the forward check for positive spin; the target speed below rises by the
                // same step.
                if (angularVelocity < partSPrWheel.Properties.MaxRPM)
                {
                    wheelSpring.useMotor = true;
                    var angVel = angularVelocity + partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF * Time.deltaTime;
                    newMotor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
                    newMotor.motorSpeed = angVel;
                    wheelSpring.motor = newMotor;
                }

                yield return new WaitForFixedUpdate();

                wheelSpring.useMotor = false;
            }
        }

        private void SetSuspensionAngles()
        {
            for (int i = 0; i < allWheelJoints.Length; i++)
            {
                var wheelSpring = allWheelJoints[i];
                // The suspension is a struct, so it is copied, changed and assigned back for the
                // joint to use the new angle.
                var suspension = wheelSpring.suspension;
                suspension.angle = 90f;
                wheelSpring.suspension = suspension;
            }
            for (int i = 0; i < nonDrivenWheels.Length; i++)
            {
                var wheelSpring = allWheelJoints[i];
                var suspension = wheelSpring.suspension;
                suspension.angle = 90f;
                wheelSpring.suspension = suspension;
            }
        }
    }
}
