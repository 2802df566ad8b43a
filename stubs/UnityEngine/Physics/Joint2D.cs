// Stand-in for UnityEngine.Joint2D and the joints the game uses (FixedJoint2D, HingeJoint2D,
// WheelJoint2D). Physics2D moves jointed bodies as one compound body; a wheel joint lets its wheel
// spin and drives it with its motor; a joint breaks above breakForce.
namespace UnityEngine
{
    public abstract class Joint2D : Behaviour
    {
        [SerializeField] private Rigidbody2D m_ConnectedBody;
        [SerializeField] private float m_BreakForce = float.PositiveInfinity;

        internal bool broken;
        internal float stress;

        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; }
        }

        public float breakForce
        {
            get { return m_BreakForce; }
            set { m_BreakForce = value; }
        }
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        [SerializeField] private bool m_AutoConfigureConnectedAnchor = true;

        // Anchors are taken from the bodies' placement when the joint starts, so this only keeps its value.
        public bool autoConfigureConnectedAnchor
        {
            get { return m_AutoConfigureConnectedAnchor; }
            set { m_AutoConfigureConnectedAnchor = value; }
        }
    }

    public class FixedJoint2D : AnchoredJoint2D
    {
        [SerializeField] private float m_Frequency;
        [SerializeField] private float m_DampingRatio;

        // Spring settings are kept; the joint itself is rigid here.
        public float frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }

        public float dampingRatio
        {
            get { return m_DampingRatio; }
            set { m_DampingRatio = value; }
        }
    }

    // Held rigid; the limits are kept for the callers that read them back.
    public class HingeJoint2D : AnchoredJoint2D
    {
        [SerializeField] private JointAngleLimits2D m_Limits;

        public JointAngleLimits2D limits
        {
            get { return m_Limits; }
            set { m_Limits = value; }
        }
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        [SerializeField] private bool m_UseMotor;
        [SerializeField] private JointMotor2D m_Motor = new JointMotor2D { maxMotorTorque = 10000f };
        [SerializeField] private JointSuspension2D m_Suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };

        public bool useMotor
        {
            get { return m_UseMotor; }
            set { m_UseMotor = value; }
        }

        public JointMotor2D motor
        {
            get { return m_Motor; }
            set { m_Motor = value; }
        }

        // The wheel sits rigidly on its axle; the suspension settings are kept.
        public JointSuspension2D suspension
        {
            get { return m_Suspension; }
            set { m_Suspension = value; }
        }

        // Spin of the wheel relative to the body it is mounted on, degrees per second.
        public float jointSpeed
        {
            get
            {
                Rigidbody2D wheel, axle;
                return Sides(out wheel, out axle) ? wheel.angularVelocity - axle.angularVelocity : 0f;
            }
        }

        // The wheel is the side carrying a CircleCollider2D (the connected body when unclear).
        internal bool Sides(out Rigidbody2D wheel, out Rigidbody2D axle)
        {
            Rigidbody2D own = GetComponent<Rigidbody2D>();
            wheel = connectedBody;
            axle = own;
            if (own == null || wheel == null)
            {
                return false;
            }
            if (wheel.GetComponent<CircleCollider2D>() == null && own.GetComponent<CircleCollider2D>() != null)
            {
                wheel = own;
                axle = connectedBody;
            }
            return true;
        }
    }
}
