/*
 * Drives a motorized, sprung wheel. The forward and back actions each push a WheelJoint2D motor
 * toward a signed speed limit for one physics step, spend fuel, and broadcast a power figure
 * through the static WheelPowerActive event, keyed by the object's instance ID. FixedUpdate
 * rewrites the suspension from the wheel part's settings every step. When neither action is
 * active, it reports zero power and turns the motor off. Update keeps an optional attached
 * transform at a fixed offset from the wheel, and LateUpdate snaps the anchor and engine visuals
 * onto the wheel and its background.
 */
using UnityEngine;
using System.Collections;

namespace RC.CarElement {
	public class PartSPhBigfootWheel : PartSpecialPhysics {
		private const int ACCELERATION_COEFF = 1000;
		private const float POWER_COEFF = 0.01f;

		[System.Serializable]
		public class BigfootFrontwheelData {
			public Transform bigfootWheelAttachTranform;
			[HideInInspector]
			public Vector3 bigfootWheelAttachTranformDeltaPos;
		}
		[System.Serializable]
		public class BigfootBackwheelData {			
		}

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

		public BigfootFrontwheelData bigfootFrontwheelData;
		public BigfootBackwheelData bigfootBackwheelData;

		private Rigidbody2D CachedRigidbody2D;

		/// <summary>
		/// Subscribers receive the instance ID and the power. The empty default handler lets Invoke
		/// run with no subscribers and no null check.
		/// </summary>
		public static System.Action<int, float> WheelPowerActive = (instanceID, power) => { };

		/// <summary>
		/// -1 means the ID has not been read yet. The getter calls GetInstanceID on first use and
		/// reuses the cached value afterwards.
		/// </summary>
		private int instanceIDCache = -1;
		private int instanceID {
			get {
				if (instanceIDCache == -1) {
					instanceIDCache = gameObject.GetInstanceID ();
				}
				return instanceIDCache;
			}
		}
			

		private float MAX_SPRING = 4.5f;

		protected override void Awake() {
			base.Awake ();

			// The angular velocity comes from the rigidbody on the wheel transform, not from this
			// object. Both motor coroutines start from that value.
			CachedRigidbody2D = partSPrWheel.WheelTransform.GetComponent<Rigidbody2D> ();

			if (bigfootFrontwheelData.bigfootWheelAttachTranform != null) {
				// The offset is captured once, in world space. Update reapplies it, so the
				// attached transform follows the wheel's position but not its rotation.
				bigfootFrontwheelData.bigfootWheelAttachTranformDeltaPos = bigfootFrontwheelData.bigfootWheelAttachTranform.position - partSPrWheel.WheelTransform.position;
			}
		}

		protected override void Update() {
			base.Update ();

			if (bigfootFrontwheelData.bigfootWheelAttachTranform != null) {
				bigfootFrontwheelData.bigfootWheelAttachTranform.position = partSPrWheel.WheelTransform.position + bigfootFrontwheelData.bigfootWheelAttachTranformDeltaPos;
			}
		}

		protected override void LateUpdate() {
			if (partSPrWheel.AnchorWheelTransform != null) {
				// The anchor keeps its own z depth. Its rotation is reset to identity so it does
				// not spin with the wheel.
				Vector3 newPosAnchor = new Vector3 (partSPrWheel.WheelTransform.position.x, partSPrWheel.WheelTransform.position.y, partSPrWheel.AnchorWheelTransform.position.z);
				partSPrWheel.AnchorWheelTransform.position = newPosAnchor;
				partSPrWheel.AnchorWheelTransform.rotation = Quaternion.Euler (0, 0, 0);
			}
			if (partSPrWheel.EngineTransform != null) {
				Vector3 newPosEngine = new Vector3 (partSPrWheel.BgTransform.position.x + Random.Range(-0.1f, SpendFuelTime), partSPrWheel.BgTransform.position.y, partSPrWheel.EngineTransform.position.z);
				partSPrWheel.EngineTransform.rotation = partSPrWheel.BgTransform.rotation;
				partSPrWheel.EngineTransform.position = newPosEngine;
			}
		}

		protected override void FixedUpdate(){
			base.FixedUpdate ();

			springProgressiveCharactersCalculating ();

			// When no action flag is set, power is reported as zero and the motor is released.
			// Here CurrentWheelPower stores the signed joint speed, while the actions store its
			// absolute value.
			if (!ActiveForward && !ActiveBack) {
				WheelPowerActive.Invoke (instanceID, 0f);
				if (wheelSpring != null) {
					CurrentWheelPower = wheelSpring.jointSpeed;
					wheelSpring.useMotor = false;
				}
			}
		}

		protected override void SpecialForwardAction(){
			PartSPrWheel.WheelSpecialProperties partProperties = partSPrWheel.Properties;
			// A MaxRPM within 0.01 of zero means the wheel has no drive. Nothing runs: no motor,
			// no fuel spent, no power event.
			if (Mathf.Abs (partProperties.MaxRPM) < 0.01f) {
				return;
			}

			float fuel = partSPrWheel.Properties.Consumption;

			StartCoroutine (IEForwardAction ());

			SpendFuel(fuel);

			CurrentWheelPower = Mathf.Abs(wheelSpring.jointSpeed);

			float speed = Mathf.Abs(CarBlackBox.exactSpeed);

			// Example: Consumption 2, car speed 10, joint speed 300 gives 2 × 10 × 300 × 0.01 =
			// 60. A standing car reports zero power.
			float power = fuel * speed * CurrentWheelPower * POWER_COEFF;
			WheelPowerActive.Invoke (instanceID, power);
		}

		private IEnumerator IEForwardAction(){
			float currentAngularVelocity = CachedRigidbody2D.angularVelocity;
			JointMotor2D motor = wheelSpring.motor;
			// Forward is negative angular velocity. The motor is engaged only while the wheel is
			// still slower than -MaxRPM.
			if (currentAngularVelocity > - partSPrWheel.Properties.MaxRPM) {
				wheelSpring.useMotor = true;

				// Example: angular velocity -100, Acceleration 2, deltaTime 0.02 gives -100 - 2 ×
				// 1000 × 0.02 = -140 as the motor target.
				float newVelocity = currentAngularVelocity - partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF * Time.deltaTime;
				motor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
				motor.motorSpeed = newVelocity;

				wheelSpring.motor = motor;
			}

			// The motor is released after the next physics step. Each action call therefore drives
			// the wheel for one step, and sustained drive needs repeated calls.
			yield return new WaitForFixedUpdate ();

			wheelSpring.useMotor = false;
		}

		protected override void SpecialBackAction(){
			PartSPrWheel.WheelSpecialProperties partProperties = partSPrWheel.Properties;
			if (Mathf.Abs (partProperties.MaxRPM) < 0.01f) {
				return;
			}

			float fuel = partSPrWheel.Properties.Consumption;

			StartCoroutine (IEBackwardAction ());

			SpendFuel(fuel);

			CurrentWheelPower = Mathf.Abs(wheelSpring.jointSpeed);

			float speed = Mathf.Abs(CarBlackBox.exactSpeed);

			float power = fuel * speed * CurrentWheelPower * POWER_COEFF;
			WheelPowerActive.Invoke (instanceID, power);
		}

		private IEnumerator IEBackwardAction(){
			float currentAngularVelocity = CachedRigidbody2D.angularVelocity;
			JointMotor2D motor = wheelSpring.motor;
			if (currentAngularVelocity < partSPrWheel.Properties.MaxRPM) {
				wheelSpring.useMotor = true;

				float newVelocity = currentAngularVelocity + partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF * Time.deltaTime;
				motor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
				motor.motorSpeed = newVelocity;

				wheelSpring.motor = motor;
			}

			yield return new WaitForFixedUpdate ();

			wheelSpring.useMotor = false;
		}

		/// <summary>
		/// If MAX_SPRING has magnitude above 0.01 it becomes the frequency; otherwise the previous
		/// frequency is kept. Damping is fixed at 1 and the suspension angle at 90 degrees.
		/// </summary>
		private void springProgressiveCharactersCalculating() {
			MAX_SPRING = partSPrWheel.SuspensionProperties.MAX_SPRING;
			if (wheelTransform == null || wheelSpring == null || wheelBgTransform == null) {
				return;
			}

			JointSuspension2D newSuspension = wheelSpring.suspension;
			float newFrequency = MAX_SPRING;
			float newDampingRatio = 1.0f;
			if (Mathf.Abs (newFrequency) > 0.01f) {
				newSuspension.frequency = newFrequency;
			}			
			newSuspension.dampingRatio = newDampingRatio >= 0.0f ? newDampingRatio : 0.0f;
			newSuspension.angle = 90f;

			wheelSpring.suspension = newSuspension;
		}
	}
}
