/*
 * A box part whose only behaviour is to switch its optional MeshCollider to convex on Start, after
 * the base setup.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhBox : PartSpecialPhysics
    {
        [SerializeField]
        private MeshCollider partMeshCollider;
        [SerializeField]
        private PartSPrBox partSPrBox;

        protected override void Start()
        {
            base.Start();
            if (partMeshCollider != null)
            {
                partMeshCollider.convex = true;
            }
        }
    }
}
