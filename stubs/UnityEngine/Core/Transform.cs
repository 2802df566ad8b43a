// Stand-in for UnityEngine.Transform: parent/children hierarchy and position, rotation and scale,
// kept local and composed up the parents for world values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        // Product of the local scales up the hierarchy (rotation ignored, as Unity's is approximate).
        internal Vector3 lossyScale
        {
            get { return parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; t is not null; t = t.parentTransform)
            {
                point = t.localPos + t.localRot * Vector3.Scale(t.localScl, point);
            }
            return point;
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform is not null)
            {
                point = parentTransform.InverseTransformPoint(point);
            }
            Vector3 p = Quaternion.Inverse(localRot) * (point - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        // worldPositionStays keeps the world position, rotation and (approximately) scale.
        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform))
            {
                return;
            }
            for (Transform t = newParent; t is not null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = owner.activeInHierarchy;
            int scene = owner.Root.sceneHandle;
            if (parentTransform is not null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent is not null)
            {
                newParent.children.Add(this);
            }
            else
            {
                owner.sceneHandle = scene;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Lifecycle.ActiveChanged(owner, wasActive);
        }

        // Direct child by name, or a "a/b" path of children.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.owner.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        // Enumerates a snapshot of the direct children.
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
