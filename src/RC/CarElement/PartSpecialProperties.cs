using UnityEngine;

namespace RC.CarElement
{
    /// <summary>
    /// Base of the per-kind part stats (PartSPr*): they grow with the part's upgrade level and may
    /// be raised by buffs and perks.
    /// </summary>
    public abstract class PartSpecialProperties : MonoBehaviour
    {
        /// <summary>
        /// Called once when the part is placed, with its upgrade level (never 0).
        /// </summary>
        public abstract void UpgradeSpecialProperties(int partLevel);

        /// <summary>
        /// Raises the stats by buffCoeff percent; parts without buffable stats ignore it.
        /// </summary>
        public virtual void BuffForSpecialProperties(float buffCoeff)
        {
        }
    }
}
