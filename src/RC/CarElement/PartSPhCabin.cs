/*
 * A cabin part that burns fuel every frame, tilts a rudder hinge according to the latest control
 * action, can act as a gyro on its own rigidbody, and tracks the battery indication regions it
 * overlaps. Each action sets stateCom and the hinge limits. Update resets stateCom to None, so if
 * no action ran since the previous Update, the hinge is pinned at zero. Turbo takes priority over
 * forward and back until that reset. Region enter and exit calls are paired through a dictionary,
 * so every entered region gets an exit call when the cabin is disabled or destroyed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhCabin : PartSpecialPhysics
    {
        private const int STATE_COM_NORMAL_MIN = 0;
        private const int STATE_COM_NORMAL_MAX = 0;
        private const int STATE_COM_TURBO_MIN = -12;
        private const int STATE_COM_TURBO_MAX = -16;
        private const int STATE_COM_FORVARD_MIN = -10;
        private const int STATE_COM_FORVARD_MAX = -6;
        private const int STATE_COM_BACK_MIN = 10;
        private const int STATE_COM_BACK_MAX = 6;
        [SerializeField]
        private PartSPrCabin partSPrCabin;
        private CarCompState stateCom;
        private Rigidbody2D rigidbody2d;
        /// <summary>
        /// Keyed by the region's GetHashCode. Checking before Add prevents a duplicate-key
        /// exception and makes CustomTriggerEnter fire once until the matching exit.
        /// </summary>
        private Dictionary<int, BatteryIndicationRegion> triggeredLoots = new Dictionary<int, BatteryIndicationRegion>();

        protected override void Awake()
        {
            base.Awake();
            this.rigidbody2d = base.GetComponent<Rigidbody2D>();
        }

        protected override void Update()
        {
            base.Update();
            this.SpendFuel(this.partSPrCabin.Properties.Consumption);
            if (this.stateCom == CarCompState.None)
            {
                JointAngleLimits2D limits = this.partSPrCabin.RudderHingtJoint.limits;
                limits.min = 0f;
                limits.max = 0f;
                this.partSPrCabin.RudderHingtJoint.limits = limits;
            }
            this.stateCom = CarCompState.None;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer == 12)
            {
                BatteryIndicationRegion component = other.GetComponent<BatteryIndicationRegion>();
                if (component != null)
                {
                    int hashCode = component.GetHashCode();
                    if (!this.triggeredLoots.ContainsKey(hashCode))
                    {
                        this.triggeredLoots.Add(hashCode, component);
                        component.CustomTriggerEnter();
                    }
                }
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.layer == 12)
            {
                BatteryIndicationRegion component = other.GetComponent<BatteryIndicationRegion>();
                if (component != null)
                {
                    int hashCode = component.GetHashCode();
                    if (this.triggeredLoots.ContainsKey(hashCode))
                    {
                        this.triggeredLoots.Remove(hashCode);
                    }
                    // Exit is forwarded even for a region that was never recorded, unlike enter,
                    // which is deduplicated.
                    component.CustomTriggerExit();
                }
            }
        }

        private void OnDisable()
        {
            // Both OnDisable and OnDestroy flush the regions. The dictionary is cleared after the
            // first flush, so regions never get a second exit call.
            this.sendExitEventForAllTriggeredObjects();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.sendExitEventForAllTriggeredObjects();
        }

        protected override void SpecialForwardAction()
        {
            // If turbo was set since the last Update, its hinge limits stay. Forward and back only
            // replace non-turbo states.
            if (this.stateCom != CarCompState.Turbo)
            {
                this.stateCom = CarCompState.Forvard;
                JointAngleLimits2D limits = this.partSPrCabin.RudderHingtJoint.limits;
                limits.min = -10f;
                limits.max = -6f;
                this.partSPrCabin.RudderHingtJoint.limits = limits;
            }
            // Gyro torque needs EnableSPhGiro and a game state other than pilotDown. The hinge
            // limits above are applied either way.
            if (!this.partSPrCabin.EnableSPhGiro || CoreData.gameState == CoreData.GameState.pilotDown)
            {
                return;
            }
            // Torque is added only while angular velocity is below GyroProperties.Max, which caps
            // spin in the positive direction. SpecialBackAction mirrors this with -Max and
            // negative torque.
            if (this.rigidbody2d.angularVelocity < this.partSPrCabin.GyroProperties.Max)
            {
                this.rigidbody2d.AddTorque((float) this.partSPrCabin.GyroProperties.Power);
            }
        }

        protected override void SpecialBackAction()
        {
            if (this.stateCom != CarCompState.Turbo)
            {
                this.stateCom = CarCompState.Back;
                JointAngleLimits2D limits = this.partSPrCabin.RudderHingtJoint.limits;
                limits.min = 10f;
                limits.max = 6f;
                this.partSPrCabin.RudderHingtJoint.limits = limits;
            }
            if (!this.partSPrCabin.EnableSPhGiro || CoreData.gameState == CoreData.GameState.pilotDown)
            {
                return;
            }
            if (this.rigidbody2d.angularVelocity > -this.partSPrCabin.GyroProperties.Max)
            {
                this.rigidbody2d.AddTorque((float) -this.partSPrCabin.GyroProperties.Power);
            }
        }

        protected override void SpecialTurboAction()
        {
            this.stateCom = CarCompState.Turbo;
            JointAngleLimits2D limits = this.partSPrCabin.RudderHingtJoint.limits;
            limits.min = -12f;
            limits.max = -16f;
            this.partSPrCabin.RudderHingtJoint.limits = limits;
        }

        private void sendExitEventForAllTriggeredObjects()
        {
            foreach (KeyValuePair<int, BatteryIndicationRegion> current in this.triggeredLoots)
            {
                // Unity objects that have been destroyed compare equal to null, so their exit call
                // is skipped.
                if (current.Value != null)
                {
                    current.Value.CustomTriggerExit();
                }
            }
            this.triggeredLoots.Clear();
        }

        private enum CarCompState
        {
            None,
            Back,
            Forvard,
            Turbo
        }
    }
}
