using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// A ruler beside the build grid whose arrow marks the rover's centre of mass along one axis.
    /// </summary>
    public class CenterOfMassAxis : MonoBehaviour
    {
        public enum Axis
        {
            X,
            Y
        }

        [SerializeField] private Transform arrow;
        [SerializeField] private Axis axis;
        /// <summary>
        /// Local position of the arrow at grid coordinate 0.
        /// </summary>
        [SerializeField] private float origin;

        /// <summary>
        /// Grid coordinate of the centre of mass, in the units of the grid's cell pitch.
        /// </summary>
        public float ArrowPosition
        {
            set
            {
                Vector3 pos = arrow.localPosition;
                if (axis == Axis.X)
                    pos.x = origin + value;
                else
                    pos.y = origin + value;
                arrow.localPosition = pos;
            }
        }
    }
}
