/*
 * A dynamo part that turns wheel spin into level energy. While recharging, spin above
 * MIN_ANGULAR_VELOCITY fills an internal tank in steps about every 0.1 seconds. When the tank
 * reaches Capacity, its whole amount is added to CoreData.CurrentLevel.energy. The part then
 * blinks its top indicator for a few steps and drains the tank before recharging again. The Tank
 * setter holds the full and empty transitions, Update maps the tank onto the
 * levelsOfRechargeTransform indicators, and FixedUpdate applies friction torque and chooses
 * recharge or discharge.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhGenerator : PartSpecialPhysics
    {
        [SerializeField]
        private PartSPrGenerator partSProperties;
        [SerializeField]
        private Transform dynamoBgTransform;
        [SerializeField]
        private Transform dynamoTransform;
        [SerializeField]
        private WheelJoint2D dynamoSpring;
        [SerializeField]
        private Transform[] levelsOfRechargeTransform;
        protected const float RechargeFuelTime = 0.1f;
        /// <summary>
        /// Accumulates Time.deltaTime between tank steps. Recharge and discharge share it, and it
        /// resets to 0 after each step.
        /// </summary>
        protected float RechargeFuelTimer;
        /// <summary>
        /// Blink steps left after a fill. It is set to 4 and decremented once per discharge step.
        /// Draining begins only after it goes negative.
        /// </summary>
        protected int blink;
        protected float tankCashe;
        private Rigidbody2D thisRigidbody;
        [SerializeField]
        private float LAMBDA = 1.5f;
        [SerializeField]
        private float MIN_ANGULAR_VELOCITY = 5f;
        [SerializeField]
        private float ANGULAR_FRICTION_COEFFICIENT = 0.05f;
        private float MAX_SPRING = 4.5f;
        private float MAX_DAMPER = 1f;
        private float TOP_WHEEL_POSITION = 0.5f;
        private float BOTTOM_WHEEL_POSITION = -0.3f;
        private float FREE_WHEEL_ZONE_TOP = 0.1f;
        private float FREE_WHEEL_ZONE_BOTTOM = -0.1f;
        /// <summary>
        /// True while filling and false while blinking or draining. Only the Tank setter changes
        /// it.
        /// </summary>
        protected bool isRecharge = true;

        protected float Tank
        {
            get
            {
                return this.tankCashe;
            }
            set
            {
                this.tankCashe = value;
                // At Capacity the tank is clamped, its full amount is credited to the level
                // energy, and the part switches to blink-then-drain. At zero it switches back to
                // recharging.
                if (this.tankCashe >= this.partSProperties.Properties.Capacity)
                {
                    this.tankCashe = this.partSProperties.Properties.Capacity;
                    CoreData.CurrentLevel.energy += this.tankCashe;
                    this.blink = 4;
                    this.isRecharge = false;
                }
                else if (this.tankCashe <= 0f)
                {
                    this.tankCashe = 0f;
                    this.isRecharge = true;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.thisRigidbody = this.partSProperties.WheelTransform.GetComponent<Rigidbody2D>();
        }

        protected override void Update()
        {
            base.Update();
            int lastIndex = this.levelsOfRechargeTransform.Length - 1;
            if (this.isRecharge)
            {
                // While filling, the lit count is scaled to Length - 1, so the top indicator stays
                // dark until full. Example: 5 indicators with tank 60 of 100 gives (int)(4 × 0.6)
                // = 2, so indexes 0 and 1 are lit and 2 to 4 are off.
                int activeCount = (int) (((float) (this.levelsOfRechargeTransform.Length - 1)) * this.Tank / this.partSProperties.Properties.Capacity);
                for (int i = 0; i < activeCount; i++)
                {
                    this.levelsOfRechargeTransform[i].gameObject.SetActive(true);
                }
                for (int j = activeCount; j <= lastIndex; j++)
                {
                    this.levelsOfRechargeTransform[j].gameObject.SetActive(false);
                }
            }
            else if (this.blink >= 0)
            {
                // During blinking, the lower indicators stay lit. The top one is on for even blink
                // values 4, 2 and 0.
                this.levelsOfRechargeTransform[lastIndex].gameObject.SetActive(this.blink % 2 == 0);
                for (int k = 0; k < lastIndex; k++)
                {
                    this.levelsOfRechargeTransform[k].gameObject.SetActive(true);
                }
            }
            else
            {
                // While draining, lit indicators are counted from the top down over the full
                // Length. Example: 5 indicators with tank 50 of 100 gives 2, so indexes 4 and 3
                // are lit and 2 to 0 are off.
                int dischargeCount = (int) (((float) this.levelsOfRechargeTransform.Length) * this.Tank / this.partSProperties.Properties.Capacity);
                for (int m = lastIndex; m >= (lastIndex - dischargeCount) + 1; m--)
                {
                    this.levelsOfRechargeTransform[m].gameObject.SetActive(true);
                }
                for (int n = lastIndex - dischargeCount; n >= 0; n--)
                {
                    this.levelsOfRechargeTransform[n].gameObject.SetActive(false);
                }
            }
        }

        protected override void LateUpdate()
        {
            if (this.partSProperties.AnchorWheelTransform != null)
            {
                Vector3 anchorPosition = new Vector3(this.partSProperties.WheelTransform.position.x, this.partSProperties.WheelTransform.position.y, this.partSProperties.AnchorWheelTransform.position.z);
                this.partSProperties.AnchorWheelTransform.position = anchorPosition;
                this.partSProperties.AnchorWheelTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            if (this.partSProperties.EngineTransform != null)
            {
                // The engine is jittered by up to ±0.1 in x around the background and keeps its
                // own z depth.
                Vector3 enginePosition = new Vector3(this.partSProperties.BgTransform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), this.partSProperties.BgTransform.position.y, this.partSProperties.EngineTransform.position.z);
                this.partSProperties.EngineTransform.rotation = this.partSProperties.BgTransform.rotation;
                this.partSProperties.EngineTransform.position = enginePosition;
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            this.springProgressiveCharactersCalculating();
            float angularVelocity = this.thisRigidbody.angularVelocity;
            float absAngularVelocity = Math.Abs(angularVelocity);
            // While draining, spin is ignored and the tank loses ten times Reconsumption per step.
            // No friction torque is applied in this phase.
            if (!this.isRecharge)
            {
                this.Discharge(this.partSProperties.Properties.Reconsumption * 10f);
            }
            else if (absAngularVelocity > this.MIN_ANGULAR_VELOCITY)
            {
                // The rate rises toward 1 as spin grows. With LAMBDA 1.5 and spin 6, 1 - e^-9 ≈
                // 0.9999, so almost the full Reconsumption is added per step.
                float rechargeRate = 1f - ((float) Math.Exp((double) (-this.LAMBDA * absAngularVelocity)));
                if (rechargeRate < 0f)
                {
                    rechargeRate = 0f;
                }
                this.RechargeFuel(this.partSProperties.Properties.Reconsumption * rechargeRate);
                // Above the threshold, drag is a constant torque (0.05 × 5 = 0.25 with the
                // defaults) opposing the spin. Below it, drag is proportional to velocity. The two
                // match at a spin of 5.
                this.thisRigidbody.AddTorque((-this.ANGULAR_FRICTION_COEFFICIENT * this.MIN_ANGULAR_VELOCITY) * Math.Sign(angularVelocity));
            }
            else
            {
                this.thisRigidbody.AddTorque(-this.ANGULAR_FRICTION_COEFFICIENT * angularVelocity);
            }
        }

        private void springProgressiveCharactersCalculating()
        {
            this.MAX_SPRING = this.partSProperties.SuspensionProperties.MAX_SPRING;
            this.MAX_DAMPER = this.partSProperties.SuspensionProperties.MAX_DAMPER;
            this.FREE_WHEEL_ZONE_TOP = this.partSProperties.SuspensionProperties.FREE_WHEEL_ZONE_TOP;
            this.FREE_WHEEL_ZONE_BOTTOM = this.partSProperties.SuspensionProperties.FREE_WHEEL_ZONE_BOTTOM;
            this.TOP_WHEEL_POSITION = this.partSProperties.SuspensionProperties.TOP_WHEEL_POSITION;
            this.BOTTOM_WHEEL_POSITION = this.partSProperties.SuspensionProperties.BOTTOM_WHEEL_POSITION;
            if (((this.dynamoTransform == null) || (this.dynamoSpring == null)) || (this.dynamoBgTransform == null))
            {
                return;
            }
            JointSuspension2D suspension = this.dynamoSpring.suspension;
            float springFactor = 0f;
            // Offset is the dynamo's height relative to its background. Inside the free zone,
            // springFactor stays 0 and the frequency is left unchanged. Outside it, the factor
            // rises linearly to 1 at the top or bottom position. Example: top zone 0.1, top
            // position 0.5, offset 0.3 gives InverseLerp = 0.5, so the frequency is half of
            // MAX_SPRING.
            float offset = this.dynamoTransform.localPosition.y - this.dynamoBgTransform.localPosition.y;
            if (offset > this.FREE_WHEEL_ZONE_TOP)
            {
                springFactor = Mathf.InverseLerp(this.FREE_WHEEL_ZONE_TOP, this.TOP_WHEEL_POSITION, offset);
            }
            else if (offset < this.FREE_WHEEL_ZONE_BOTTOM)
            {
                springFactor = Mathf.InverseLerp(this.FREE_WHEEL_ZONE_BOTTOM, this.BOTTOM_WHEEL_POSITION, offset);
            }
            float frequency = springFactor * this.MAX_SPRING;
            float dampingRatio = this.MAX_DAMPER;
            if (frequency != 0f)
            {
                suspension.frequency = frequency;
            }
            suspension.dampingRatio = (dampingRatio >= 0f) ? dampingRatio : 0f;
            suspension.angle = 90f;
            this.dynamoSpring.suspension = suspension;
        }

        protected virtual void RechargeFuel(float reconsumption = 0f)
        {
            if (this.RechargeFuelTimer >= 0.1f)
            {
                this.Tank += reconsumption;
                this.RechargeFuelTimer = 0f;
            }
            else
            {
                this.RechargeFuelTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// While blink is 0 or more, each step decrements it instead of draining. That gives five
        /// steps (4 down to 0) before the tank starts to fall.
        /// </summary>
        protected virtual void Discharge(float consumption = 0f)
        {
            if (this.RechargeFuelTimer >= 0.1f)
            {
                if (this.blink < 0)
                {
                    this.Tank -= consumption;
                }
                else
                {
                    this.blink--;
                }
                this.RechargeFuelTimer = 0f;
            }
            else
            {
                this.RechargeFuelTimer += Time.deltaTime;
            }
        }
    }
}
