// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject;
// Behaviour adds the enabled switch that sends OnEnable/OnDisable.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        // Lifecycle state kept by the engine.
        internal bool awoken;
        internal bool enableSent;
        internal bool started;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.ownTransform; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        // Plain components are always on; Behaviour overrides.
        internal virtual bool IsOn
        {
            get { return true; }
        }
    }

    public class Behaviour : Component
    {
        // Serialized so that Instantiate copies it.
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                {
                    return;
                }
                m_Enabled = value;
                if (owner != null && awoken && !destroyed && owner.activeInHierarchy)
                {
                    if (value)
                    {
                        Lifecycle.Wake(this);
                    }
                    else
                    {
                        Lifecycle.SendDisable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && owner != null && owner.activeInHierarchy; }
        }

        internal override bool IsOn
        {
            get { return m_Enabled; }
        }
    }
}
