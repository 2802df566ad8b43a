/*
 * Defines two track components. TrackElement lazily caches its own Rigidbody2D and Transform and
 * has a roller search that compares squared distances from its position to each roller's cached
 * transform. TrackRoller copies its wheel's position onto its own transform every frame in
 * LateUpdate, so it follows the wheel after that frame's Update work.
 */
namespace RC.CarElement
{
    using UnityEngine;

    public class TrackElement : MonoBehaviour
    {
        [SerializeField]
        private PartSPhTrack myTrack;
        private Rigidbody2D _cachedRigidbody2d;
        private Transform _cachedTransform;

        public Rigidbody2D cachedRigidbody2d
        {
            get
            {
                // Unity's bool test on objects is also false for destroyed ones, so a destroyed
                // cached body is looked up again on the next access; the setter can preload or
                // replace the cached value.
                if (!_cachedRigidbody2d)
                {
                    _cachedRigidbody2d = GetComponent<Rigidbody2D>();
                }
                return _cachedRigidbody2d;
            }

            set
            {
                _cachedRigidbody2d = value;
            }
        }

        public Transform cachedTransform
        {
            get
            {
                if (!_cachedTransform)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }

            set
            {
                _cachedTransform = value;
            }
        }

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update() {
            
        }

        void FindClosestRoller(TrackRoller[] allRollers, bool RideForward)
        {
            float closest = 0;
            for (int i = 0; i < allRollers.Length; i++)
            {
                TrackRoller RollerFirst = allRollers[i];
                // Squared distance orders points the same way as real distance and skips the
                // square root.
                if (Vector3.SqrMagnitude(RollerFirst.cachedTransform.position - cachedTransform.position) < closest)
                {
                    closest = Vector3.SqrMagnitude(RollerFirst.cachedTransform.position - cachedTransform.position);
                }
            }
        }

        public void AddForceToTrackElement()
        {
        }
    }

    public class TrackRoller : MonoBehaviour
    {
        [SerializeField]
        private CircleCollider2D circleCollider;
        [SerializeField]
        public Rigidbody2D cachedWheelRigidbody2d;
        [SerializeField]
        public Transform wheelTransform;
        [SerializeField]
        public Transform cachedTransform;
        [SerializeField]
        public Transform[] anchorPoints;

        void Start()
        {
        }

        /// <summary>
        /// wheelTransform and cachedTransform are serialized fields with no null check, so both
        /// must be assigned in the inspector.
        /// </summary>
        void LateUpdate()
        {
            // set our position
            cachedTransform.position = wheelTransform.position;
        }
    }
}
