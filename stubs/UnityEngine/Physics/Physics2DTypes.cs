// Stand-in for the 2D physics value types of UnityEngine: ForceMode2D, the joint motor / suspension /
// angle-limit structs, ContactPoint2D and the Collision2D message parameter.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
        public float angle;
    }

    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    // Sent with OnCollisionEnter2D/Stay2D/Exit2D; collider and gameObject are the other side.
    public class Collision2D
    {
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
    }
}
