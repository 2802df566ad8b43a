/*
 * Moves an object back and forth between two points without end, using a selectable ease. Awake
 * caches both point positions, resolves the Rigidbody2D and snaps the object to the start.
 * OnEnable starts the forward leg, and the completion of each leg starts the opposite one. Update
 * compares the live point positions with the cached ones and raises ServiceObjectsPositionChanged
 * when they differ. The subscribed handler recaches the points, snaps the object back to the start
 * and restarts the forward leg.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace RC.ActionObjects
{
    [SelectionBase]
    public class LoopElevator : MonoBehaviour
    {
        [Serializable]
        //Object which moves and its motion points.
        public struct ServiceObjects
        {
            public Transform StartPoint; //Start point of service object and ElevatorObject.
            public Transform EndPoint; //ENd point of service object;
            public Transform ElevatingObject; //Moving object. Its start position is StartPoint.
            public Rigidbody2D ElevatingObjectRigidbody2D; //Rigidbody2d of ElevatingObject, if it has.
        }

        [SerializeField] private ServiceObjects serviceObjects;

        /// <summary>
        /// When true, each leg reads the target point's live position at the moment the leg starts.
        /// When false, it uses the positions cached in Awake or in the last change handler.
        /// </summary>
        public bool ServiceObjectsCanMove; //If serviceObjects can move.
        /// <summary>
        /// Starts with an empty delegate, so invoking it does not fail before anything subscribes;
        /// OnEnable adds the restart handler.
        /// </summary>
        public Action ServiceObjectsPositionChanged = delegate () { }; //Action raise when service objects changed his position.

        //Animation types which enable easy elevator movement.
        public enum AnimationType
        {
            Linear, EaseInOutSine, EaseInOutQuad, EaseInOutCubic,
            EaseInOutQuart, EaseInOutQuint, EaseInOutExpo, EaseInOutCirc,
            EaseInOutElastic, EaseInOutBack, EaseInOutBounce
        };

        [Header("Elevator settings")]
        [Tooltip("Time of motion from StartPoint to EndPoint.")]
        [Range(0.1f, 20f)]
        [SerializeField] private float animationSpeed;

        [SerializeField] private AnimationType animationType;

        /// <summary>
        /// Cached copies of the two points' positions, refreshed only in Awake and in the change
        /// handler.
        /// </summary>
        private Vector3 startPosition;
        private Vector3 endPosition;

        /// <summary>
        /// Maps the inspector enum to the DOTween ease of the same shape; any value not matched
        /// falls back to Ease.Linear.
        /// </summary>
        Ease EaseAnimationType
        {
            get
            {
                switch (animationType)
                {
                    case AnimationType.Linear:
                        return Ease.Linear;
                    case AnimationType.EaseInOutSine:
                        return Ease.InOutSine;
                    case AnimationType.EaseInOutQuad:
                        return Ease.InOutQuad;
                    case AnimationType.EaseInOutCubic:
                        return Ease.InOutCubic;
                    case AnimationType.EaseInOutQuart:
                        return Ease.InOutQuart;
                    case AnimationType.EaseInOutQuint:
                        return Ease.InOutQuint;
                    case AnimationType.EaseInOutExpo:
                        return Ease.InOutExpo;
                    case AnimationType.EaseInOutCirc:
                        return Ease.InOutCirc;
                    case AnimationType.EaseInOutElastic:
                        return Ease.InOutElastic;
                    case AnimationType.EaseInOutBack:
                        return Ease.InOutBack;
                    case AnimationType.EaseInOutBounce:
                        return Ease.InOutBounce;
                    default:
                        return Ease.Linear;
                }
            }
        }

        private Tweener elevatorMotionTweenerCache; //Cache field

        /// <summary>
        /// Assigning kills the running tween first, so restarting a leg never leaves two tweens
        /// driving the object. Assigning null just stops the motion, as OnDisable does.
        /// </summary>
        private Tweener elevatorMotionTweener // A proxy for tweener field
        {
            get { return elevatorMotionTweenerCache; }
            set
            {
                if (elevatorMotionTweenerCache != null)
                    elevatorMotionTweenerCache.Kill();
                elevatorMotionTweenerCache = value;
            }
        }

        private void Awake()
        {
            startPosition = serviceObjects.StartPoint.position;
            endPosition = serviceObjects.EndPoint.position;

            // Falls back to a Rigidbody2D found on the moving object; if there is none, the legs
            // tween the Transform instead.
            if (serviceObjects.ElevatingObjectRigidbody2D == null)
                serviceObjects.ElevatingObjectRigidbody2D = serviceObjects.ElevatingObject.GetComponent<Rigidbody2D>();

            serviceObjects.ElevatingObject.position = startPosition;
        }

        private void OnEnable()
        {
            // Awake has already cached the points and placed the object, so the first leg starts
            // from StartPoint.
            ForvardAnimation();
            ServiceObjectsPositionChanged += ServiceObjectsPositionChangedAction;
        }

        private void OnDisable()
        {
            ServiceObjectsPositionChanged -= ServiceObjectsPositionChangedAction;
            elevatorMotionTweener = null;
        }

        private void Update()
        {
            // Any difference at all fires the event. Because the handler recaches, it fires only
            // in frames where a point actually moved.
            if (serviceObjects.StartPoint.position != startPosition || serviceObjects.EndPoint.position != endPosition)
                if (ServiceObjectsPositionChanged != null)
                    ServiceObjectsPositionChanged();
        }

        void ForvardAnimation()
        {
            // Four branches: the Rigidbody2D is tweened if present, otherwise the Transform.
            // ServiceObjectsCanMove chooses the live EndPoint position over the cached
            // endPosition. The completion callback chains into BackAnimation, which closes the
            // loop.
            if (serviceObjects.ElevatingObjectRigidbody2D != null)
                if (ServiceObjectsCanMove)
                {
                    elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.
                        DOMove(serviceObjects.EndPoint.position, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(BackAnimation);
                }
                else
                {
                    elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.
                        DOMove(endPosition, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(BackAnimation);
                }
            else  if (ServiceObjectsCanMove)
                {
                        elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(serviceObjects.EndPoint.position, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(BackAnimation);
                }
            else
            {
                elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(endPosition, animationSpeed).SetEase(EaseAnimationType).
                    OnComplete(BackAnimation);
            }
                
        }

        /// <summary>
        /// Mirror of ForvardAnimation toward the start point, chaining back into it on completion.
        /// </summary>
        void BackAnimation()
        {
            if (serviceObjects.ElevatingObjectRigidbody2D != null)
            if (ServiceObjectsCanMove)
            {
                elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.
                    DOMove(serviceObjects.StartPoint.position, animationSpeed).SetEase(EaseAnimationType).
                    OnComplete(ForvardAnimation);
            }
            else
            {
                    elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.
                    DOMove(startPosition, animationSpeed).SetEase(EaseAnimationType).
                    OnComplete(ForvardAnimation);
            }
            else if (ServiceObjectsCanMove)
                {
                        elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(serviceObjects.StartPoint.position, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(ForvardAnimation);
                }
            else
            {
                elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(startPosition, animationSpeed).SetEase(EaseAnimationType).
                    OnComplete(ForvardAnimation);
            }

            
        }

        /// <summary>
        /// Snapping to the start before restarting keeps the loop aligned with the new points. The
        /// tween proxy kills the leg in progress, so its completion callback does not also start a
        /// leg.
        /// </summary>
        private void ServiceObjectsPositionChangedAction()
        {
            startPosition = serviceObjects.StartPoint.position;
            endPosition = serviceObjects.EndPoint.position;
            serviceObjects.ElevatingObject.position = startPosition;

            ForvardAnimation();
        }
    }
}
