/*
 * A spoiler part that presses its rigidbody along its negative up axis every physics step, scaled
 * by LiftCoefficient and by how horizontal the velocity is. On Start, its optional MeshCollider is
 * made convex.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhSpoiler : PartSpecialPhysics
    {
        [SerializeField]
        private PartSPrSpoiler properties;
        [SerializeField]
        private MeshCollider SPhCollider;
        private Rigidbody2D thisRigidbody;

        protected override void Start()
        {
            base.Start();
            if (this.SPhCollider != null)
            {
                this.SPhCollider.convex = true;
            }
            this.thisRigidbody = base.GetComponent<Rigidbody2D>();
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            // The factor is 1 when velocity is perpendicular to world up and 0 when it points
            // straight up or down. At 90 degrees: 1 - |0.5 - 0.5| × 2 = 1. At 0 degrees: 1 - |0 -
            // 0.5| × 2 = 0.
            float factor = 1f - (Mathf.Abs((Vector3.Angle(Vector3.up, this.thisRigidbody.velocity) / 180f) - 0.5f) * 2f);
            this.thisRigidbody.AddForce(-base.transform.up * factor * this.properties.Properties.LiftCoefficient);
        }
    }
}
