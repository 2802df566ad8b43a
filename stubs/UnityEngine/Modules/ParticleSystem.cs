// Stand-in for UnityEngine.ParticleSystem with the Unity 5 module shapes the game uses (emission rate,
// colour over lifetime). No particles are simulated; the settings and the emitted count are kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] float m_EmissionRate = 10f;
        [SerializeField] bool m_ColorOverLifetimeEnabled;
        [SerializeField] Gradient m_ColorOverLifetime;
        int emitted;

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        // Module structs write through to their system, as in Unity.
        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule(this); }
        }

        public void Emit(int count)
        {
            emitted += count;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rate
            {
                get { return new MinMaxCurve(system.m_EmissionRate); }
                // Only constantMax is kept here. Unity keeps the whole curve, including its mode
                // and its minimum.
                set { system.m_EmissionRate = value.constantMax; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.m_ColorOverLifetimeEnabled; }
                set { system.m_ColorOverLifetimeEnabled = value; }
            }

            public MinMaxGradient color
            {
                get { return new MinMaxGradient(system.m_ColorOverLifetime); }
                set { system.m_ColorOverLifetime = value.gradient; }
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMax = constant;
            }

            public float constantMax { get; set; }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Gradient gradient)
            {
                this.gradient = gradient;
            }

            internal Gradient gradient { get; }
        }
    }
}
