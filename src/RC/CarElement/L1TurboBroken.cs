/*
 * Drives a burning thruster fragment. Each frame while energy is above zero, it emits one fire
 * particle and pushes the attached Rigidbody2D along its local right axis, with force scaled by
 * power and frame time. It also applies a constant torque whose sign is picked at random in Awake.
 * Energy drops by consumption in steps about every 0.1 seconds, and power falls by 10 per second,
 * so the push weakens until energy runs out.
 */
using UnityEngine;

namespace RC.CarElement
{
    public class L1TurboBroken : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem fireParticle;

        [SerializeField]
        private float power;
        [SerializeField]
        private float energy;
        [SerializeField]
        private float consumption;

        Vector2 force;
        private Vector2 rndVector = Vector2.zero;
        private float randomTorque;
        private float spendFuelTimer;

        private Rigidbody2D cachedRigidbody2d;

        public ParticleSystem FireParticle { get => fireParticle; set => fireParticle = value; }

        public float Power { get => power; set => power = value; }
        public float Energy { get => energy; set => energy = value; }
        public float Consumption { get => consumption; set => consumption = value; }

        private void Awake()
        {
            // rndVector is still zero here, so a coin flip picks down or up, and its y value (-1
            // or +1) sets the torque direction.
            if (rndVector == Vector2.zero)
            {
                rndVector = UnityEngine.Random.Range(0, 2) != 0 ? Vector2.down : Vector2.up;                
            }            

            cachedRigidbody2d = gameObject.GetComponent<Rigidbody2D>();
            randomTorque = UnityEngine.Random.Range(0f, 2f) * 5f;
        }

        private void Update()
        {
            if (energy > 0)
            {
                fireParticle.Emit(1);
                // Example at power 102 and 60 frames per second: 60 * 102 * (1/60) / 10.2 = 10
                // units of force this frame.
                force = 60 * Vector2.right * power * Time.deltaTime / 10.2f;
                cachedRigidbody2d.AddRelativeForce(force);
                cachedRigidbody2d.AddTorque(randomTorque * rndVector.y);
                spendFuel(consumption);
                power -= 10 * Time.deltaTime;
            }
        }

        /// <summary>
        /// Time accumulates until it reaches 0.1 s, then the next call subtracts consumption and
        /// restarts the count, so energy falls in steps rather than smoothly.
        /// </summary>
        private void spendFuel(float consumption = 0)
        {
            if (spendFuelTimer >= 0.1f)
            {
                energy -= consumption;
                spendFuelTimer = 0;
            }
            else
            {
                spendFuelTimer += Time.deltaTime;
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.DrawLine(transform.position, transform.position + (Vector3)force);
        }
    }
}
