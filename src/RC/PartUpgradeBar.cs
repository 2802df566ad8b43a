/*
 * Draws an upgrade bar from three clipped sprites whose widths are percentages from 0 to 100
 * divided by 100. Setting the current value redraws the fill and resets the bonus segment to zero,
 * so a bonus has to be set after the current value. The bonus segment starts where the current
 * fill ends. The limit sprite is redrawn only when its value changes.
 */
using UnityEngine;

namespace RC
{
    public class PartUpgradeBar : MonoBehaviour
    {
        [SerializeField] private tk2dClippedSprite currentValue;
        [SerializeField] private tk2dClippedSprite differenceAfterUpgrade;
        [SerializeField] private tk2dClippedSprite limit;

        private float currentUpgradeValue = 0f;
        private float nextUpgradeBonus = 0f;
        private float upgradeLimit = 0f;

        private void OnEnable()
        {
            // The -1 forces the first SetUpgradeLimit after each enable to redraw, unless that
            // value is itself -1.
            upgradeLimit = -1f;
        }

        public float SetCurrentUpgradeValue
        {
            set 
            {
                currentUpgradeValue = value;
                changeFillerValue();
                SetNextUpgradeBonus = 0f;
            }
        }

        public float SetNextUpgradeBonus
        {
            set
            {
                nextUpgradeBonus = value;
                setDifferenceAfterUpgrade();
            }
        }

        public float SetUpgradeLimit
        {
            set 
            {
                if (upgradeLimit != value)
                {
                    upgradeLimit = value;
                    changeLimitValue();
                }
            }
        }

        private void changeFillerValue()
        {
            if (currentValue != null)
            {
                currentValue.ClipRect = new Rect(0, 0, currentUpgradeValue / 100f, 1);
            }
        }

        private void setDifferenceAfterUpgrade()
        {
            if (differenceAfterUpgrade != null)
            {
                // A current value of 40 and a bonus of 15 give a segment starting at 0.4 with
                // width 0.15, ending at 0.55.
                differenceAfterUpgrade.ClipRect = new Rect(currentUpgradeValue / 100f, 0, nextUpgradeBonus / 100f, 1);
            }
        }

        private void changeLimitValue()
        {
            if (limit != null)
            {
                limit.ClipRect = new Rect(0, 0, upgradeLimit / 100f, 1);
            }
        }
    }
}
