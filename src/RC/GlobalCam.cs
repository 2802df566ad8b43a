using System;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Keeps the game camera on the driven rover's cabin and reports where it moved.
    /// </summary>
    public class GlobalCam : MonoBehaviour
    {
        /// <summary>
        /// Raised with the camera's new position after it moved.
        /// </summary>
        public static Action<Vector2> ChangeCameraPostion = position => { };

        [SerializeField] private Vector2 offset = Vector2.zero;
        /// <summary>
        /// How quickly the camera catches up (per second); 0 snaps to the cabin.
        /// </summary>
        [SerializeField] private float smoothing = 0f;

        private void LateUpdate()
        {
            if (CarBlackBox.roverRigidbody2D == null)
                return;

            Vector3 current = transform.position;
            Vector3 target = new Vector3(CarBlackBox.cabinTransformPosition.x + offset.x,
                                         CarBlackBox.cabinTransformPosition.y + offset.y, current.z);
            Vector3 next = smoothing > 0f ? Vector3.Lerp(current, target, Mathf.Clamp01(smoothing * Time.deltaTime)) : target;
            if (next == current)
                return;
            transform.position = next;
            ChangeCameraPostion(new Vector2(next.x, next.y));
        }
    }
}
