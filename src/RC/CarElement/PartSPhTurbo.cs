/*
 * Pushes the car forward while turbo is active and reports the turbo's power. Each turbo action,
 * when the level's energy is above zero, emits one fire particle and adds a force along this
 * object's local x axis that weakens as speed rises; it then spends fuel and reports consumption *
 * 50 through the static TurboPowerActive event. Each physics step without turbo reports zero.
 */
namespace RC.CarElement
{
    using UnityEngine;

    /// <summary>
    /// Physics of turbo part.
    /// </summary>
    public class PartSPhTurbo : PartSpecialPhysics
    {
        public static System.Action<int, float> TurboPowerActive = (instanceID, power) => { };

        [SerializeField]
        private PartSPrTurbo partSPrTurbo;

        private const float MIN_FORCE_SPEED = 2f;
        private const float MIN_ENERGY = 0f;
        private const int FIRE_PARTICLE_EMIT = 1;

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

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!ActiveTurbo)
            {
                TurboPowerActive(instanceID, 0f);
            }
        }

        protected override void SpecialTurboAction()
        {
            var carRigidbody = GetComponent<Rigidbody2D>();

            if (CoreData.CurrentLevel.energy > MIN_ENERGY)
            {
                partSPrTurbo.FireParticle.Emit(FIRE_PARTICLE_EMIT);
                var turboPower = partSPrTurbo.Properties.Power;
                var speed = Mathf.Abs(CarBlackBox.speed) < MIN_FORCE_SPEED ? MIN_FORCE_SPEED : Mathf.Abs(CarBlackBox.speed);
                // Speed is floored at 2 so the divisor never nears zero: power 10, fixed delta
                // 0.02 and speed 10 give 60 * 10 * 0.02 / 2 = 6.
                var boostForce = 60.0f * Vector2.right * turboPower * Time.fixedDeltaTime / (speed / 5.0f);
                carRigidbody.AddRelativeForce(boostForce);
            }

            // Fuel is spent and power reported even when the energy check above failed.
            SpendFuel(partSPrTurbo.Properties.Consumption);
            TurboPowerActive(instanceID, partSPrTurbo.Properties.Consumption * 50f);
        }
    }
}
