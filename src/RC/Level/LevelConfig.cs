using UnityEngine;

namespace RC.Level
{
    /// <summary>
    /// Settings of a level scene, published by LevelInitial: the heights the rover must stay
    /// between (world y), which also bound the minimap.
    /// </summary>
    public class LevelConfig : MonoBehaviour
    {
        [SerializeField] private float levelTopPosition = 60f;
        [SerializeField] private float levelBottomPosition = -20f;

        public float LevelTopPosition
        {
            get { return levelTopPosition; }
        }

        public float LevelBottomPosition
        {
            get { return levelBottomPosition; }
        }
    }
}
