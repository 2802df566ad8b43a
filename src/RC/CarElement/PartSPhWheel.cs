/*
 * Drives a single WheelJoint2D wheel and shapes its suspension. Forward and back actions follow
 * the same path as the track part but motor one joint for one physics step. Each physics step
 * first recomputes the suspension spring from how far the wheel sits above or below its background
 * transform, then, with neither direction active, reports zero power and switches the motor off.
 * LateUpdate keeps the anchor transform on the wheel's x and y with no rotation and places the
 * engine transform on the background with a random x jitter.
 */
namespace RC.CarElement
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Physics of toggled tire/wheel part.
    /// </summary>
    public class PartSPhWheel : PartSpecialPhysics
    {
        /// <summary>
        /// Separate from the track's event of the same name; listeners of one do not hear the
        /// other.
        /// </summary>
        public static System.Action<int, float> WheelPowerActive = (instanceID, power) => { };

        private const int ACCELERATION_COEFF = 1000;
        private const float POWER_COEFF = 0.01f;

        [SerializeField]
        private PartSPrWheel partSPrWheel;
        [SerializeField]
        private Transform wheelBgTransform;
        [SerializeField]
        private Transform wheelTransform;
        [SerializeField]
        private WheelJoint2D wheelSpring;
        [SerializeField]
        private float CurrentWheelPower;
        private Rigidbody2D CachedRigidbody2D;

        private int instanceIDCache = -1;

        private int instanceID
        {
            get
            {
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
            // Cached here because both coroutines read this body's angular velocity when they
            // start.
            CachedRigidbody2D = partSPrWheel.WheelTransform.GetComponent<Rigidbody2D>();
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void LateUpdate()
        {
            if (partSPrWheel.AnchorWheelTransform != null)
            {
                // Keeps the anchor's own z, so only x and y follow the wheel, and resets rotation
                // so the anchor does not spin with it.
                var wheelAnchorPos = new Vector3(partSPrWheel.WheelTransform.position.x, partSPrWheel.WheelTransform.position.y, partSPrWheel.AnchorWheelTransform.position.z);
                partSPrWheel.AnchorWheelTransform.position = wheelAnchorPos;
                partSPrWheel.AnchorWheelTransform.rotation = Quaternion.Euler(0, 0, 0);
            }

            if (partSPrWheel.EngineTransform != null)
            {
                // x gets a fresh random offset between -0.1 and SpendFuelTime every frame, while y
                // and rotation copy the background.
                var engineTransformPos = new Vector3(partSPrWheel.BgTransform.position.x + Random.Range(-0.1f, SpendFuelTime), partSPrWheel.BgTransform.position.y, partSPrWheel.EngineTransform.position.z);
                partSPrWheel.EngineTransform.rotation = partSPrWheel.BgTransform.rotation;
                partSPrWheel.EngineTransform.position = engineTransformPos;
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            // Runs before the idle check, so the spring updates whether or not the wheel is
            // driven.
            springProgressiveCharactersCalculating();
            if (!ActiveForward && !ActiveBack)
            {
                WheelPowerActive(instanceID, 0f);
                if (wheelSpring != null)
                {
                    CurrentWheelPower = wheelSpring.jointSpeed;
                    wheelSpring.useMotor = false;
                }
            }
        }

        protected override void SpecialForwardAction()
        {
            var properties = partSPrWheel.Properties;

            // MaxRPM near zero returns before any fuel is spent or power reported.
            if (Mathf.Abs(properties.MaxRPM) < 0.01f) return;
            var consumption = partSPrWheel.Properties.Consumption;

            StartCoroutine(IEForwardAction());
            SpendFuel(consumption);

            var currentAngularVelocity = Mathf.Abs(wheelSpring.jointSpeed);
            CurrentWheelPower = currentAngularVelocity;

            float carSpeed = Mathf.Abs(CarBlackBox.exactSpeed);
            var wheelPower = consumption * carSpeed * CurrentWheelPower * POWER_COEFF;

            WheelPowerActive(instanceID, wheelPower);
        }

        /// <summary>
        /// Unlike the track version, this drives only the one joint and takes its speed from the
        /// cached body; the motor is switched off again after the next fixed update.
        /// </summary>
        private IEnumerator IEForwardAction()
        {
            var angularVelocity = CachedRigidbody2D.angularVelocity;
            var newMotor = wheelSpring.motor;

            if (angularVelocity > -partSPrWheel.Properties.MaxRPM)
            {
                wheelSpring.useMotor = true;
                var angVel = angularVelocity - partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF * Time.deltaTime;
                newMotor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
                newMotor.motorSpeed = angVel;
                wheelSpring.motor = newMotor;
            }

            yield return new WaitForFixedUpdate();

            wheelSpring.useMotor = false;
        }

        protected override void SpecialBackAction()
        {
            var properties = partSPrWheel.Properties;

            if (Mathf.Abs(properties.MaxRPM) < 0.01f) return;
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
            var angularVelocity = CachedRigidbody2D.angularVelocity;
            var newMotor = wheelSpring.motor;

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


        /// <summary>
        /// Defaults only; each suspension pass overwrites them from SuspensionProperties.
        /// </summary>
        float MAX_SPRING = 4.5f;
        float MAX_DAMPER = 1f;
        float TOP_WHEEL_POSITION = 0.5f;
        float BOTTOM_WHEEL_POSITION = -0.3f;
        float FREE_WHEEL_ZONE_TOP = 0.1f;
        float FREE_WHEEL_ZONE_BOTTOM = -0.1f;
        private void springProgressiveCharactersCalculating()
        {
            MAX_SPRING = partSPrWheel.SuspensionProperties.MAX_SPRING;
            MAX_DAMPER = partSPrWheel.SuspensionProperties.MAX_DAMPER;
            FREE_WHEEL_ZONE_TOP = partSPrWheel.SuspensionProperties.FREE_WHEEL_ZONE_TOP;
            FREE_WHEEL_ZONE_BOTTOM = partSPrWheel.SuspensionProperties.FREE_WHEEL_ZONE_BOTTOM;
            TOP_WHEEL_POSITION = partSPrWheel.SuspensionProperties.TOP_WHEEL_POSITION;
            BOTTOM_WHEEL_POSITION = partSPrWheel.SuspensionProperties.BOTTOM_WHEEL_POSITION;

            // With a missing transform or joint the pass ends after copying the settings and
            // leaves the suspension untouched.
            if (wheelTransform == null || wheelSpring == null || wheelBgTransform == null) return;
            var serializedSpringValues = wheelSpring.suspension;

            float wheelDistance;
            float springFrequency = 0f;
            wheelDistance = wheelTransform.localPosition.y - wheelBgTransform.localPosition.y;
            // Between the two free-zone bounds the frequency stays 0; outside them, InverseLerp
            // maps the distance to a clamped 0 to 1. With the defaults, 0.3 gives (0.3 - 0.1) /
            // (0.5 - 0.1) = 0.5, so frequency 0.5 * 4.5 = 2.25, and -0.2 gives 0.5 the same way.
            if (wheelDistance > FREE_WHEEL_ZONE_TOP) // выше типа...
            {
                springFrequency = Mathf.InverseLerp(FREE_WHEEL_ZONE_TOP, TOP_WHEEL_POSITION, wheelDistance);
            }
            else if (wheelDistance < FREE_WHEEL_ZONE_BOTTOM) // ниже типа...
            {
                springFrequency = Mathf.InverseLerp(FREE_WHEEL_ZONE_BOTTOM, BOTTOM_WHEEL_POSITION, wheelDistance);
            }
            var springFrequencyResult = springFrequency * MAX_SPRING;
            var springDamperResult = MAX_DAMPER;

            // Inside the free zone the joint keeps its previous frequency instead of being set to
            // 0.
            if (springFrequencyResult != 0f) serializedSpringValues.frequency = springFrequencyResult;
            // A negative damper setting is clamped to 0.
            serializedSpringValues.dampingRatio = (springDamperResult < 0f) ? 0f : (springDamperResult);

            serializedSpringValues.angle = 90f;
            // The suspension is a struct copy, so it must be assigned back; the angle is forced to
            // 90 on every pass.
            wheelSpring.suspension = serializedSpringValues;
        }
    }
}
