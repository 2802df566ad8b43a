/*
 * A jet part that pushes its own rigidbody along its local right axis while level energy remains.
 * After a Normal action fires with energy available, activeOnce makes FixedUpdate repeat the
 * Normal action every physics step. Thrust therefore continues until energy runs out, or until a
 * Drop or other state clears the flag. Drop destroys the part. Power is broadcast through the
 * static JetPowerActive event.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhJet : PartSpecialPhysics
    {
        private const float MIN_FORCE_SPEED = 2f;
        private const float MIN_ENERGY = 0f;
        private const int FIRE_PARTICLE_EMIT = 1;
        [SerializeField]
        private PartSPrTurbo partSPrTurbo;
        private bool activeOnce;
        public static System.Action<int, float> JetPowerActive = delegate (int instanceID, float power) {};
        private int instanceIDCache = -1;

        private int instanceID
        {
            get
            {
                if (this.instanceIDCache == -1)
                {
                    this.instanceIDCache = (base.gameObject).GetInstanceID();
                }
                return this.instanceIDCache;
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!this.ActiveJet)
            {
                // Zero is reported whenever ActiveJet is off. If activeOnce then repeats the
                // Normal action, that action reports its own power in the same step.
                JetPowerActive(this.instanceID, 0f);
            }
            if (this.activeOnce)
            {
                this.SpecialJetAction(RC.UI.CarController.BtnJetState.Normal);
            }
        }

        protected override void SpecialJetAction(RC.UI.CarController.BtnJetState jetState)
        {
            if (jetState == RC.UI.CarController.BtnJetState.Normal)
            {
                Rigidbody2D component = base.GetComponent<Rigidbody2D>();
                if (CoreData.CurrentLevel.energy > 0f)
                {
                    this.partSPrTurbo.FireParticle.Emit(1);
                    PartSPrTurbo.TurboSpecialProperties properties = this.partSPrTurbo.Properties;
                    float power = properties.Power;
                    // Force falls as speed rises. Speed is floored at 2, so the divisor is never
                    // below 0.2. Example: Power 10, fixedDeltaTime 0.02, speed 20 gives 60 × 10 ×
                    // 0.02 / 2 = 6 along the right axis.
                    float speed = (CarBlackBox.speed < 2f) ? 2f : CarBlackBox.speed;
                    Vector2 force = (Vector2) ((((60f * base.transform.right) * power) * Time.fixedDeltaTime) / (speed / 10f));
                    component.AddForce(force);
                    this.activeOnce = true;
                    if (CoreData.CurrentLevel.energy > 0f)
                    {
                        AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                    }
                }
                else
                {
                    this.activeOnce = false;
                    AudioManager.StopSpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                }
                // Fuel is spent and power reported on every Normal call, whether or not energy
                // remains. The reported power is Consumption × 200.
                this.SpendFuel(this.partSPrTurbo.Properties.Consumption);
                JetPowerActive(this.instanceID, this.partSPrTurbo.Properties.Consumption * 200f);
            }
            else if (jetState == RC.UI.CarController.BtnJetState.Drop)
            {
                this.activeOnce = false;
                Part component = base.GetComponent<Part>();
                if (component != null)
                {
                    // Drop tears the part off with the Collision reason, stops the boost sound and
                    // plays the crash sound.
                    component.OnPartDestroy(Part.DestroyReason.Collision);
                }
                AudioManager.StopSpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                AudioManager.PlayFx(AudioManager.ClipNameID.Part_crash);
            }
            else
            {
                this.activeOnce = false;
            }
        }
    }
}
