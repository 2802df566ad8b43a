using UnityEngine;

namespace RC
{
    /// <summary>
    /// Trigger zone around a loot (layer 12). The cabin reports entering and leaving it, and the
    /// loot then tells the battery indicator whether to point at it.
    /// </summary>
    public class BatteryIndicationRegion : MonoBehaviour
    {
        [SerializeField] private BaseLoot loot;

        private void Awake()
        {
            if (loot == null)
                loot = GetComponentInParent<BaseLoot>();
        }

        public void CustomTriggerEnter()
        {
            // A loot already picked is hidden and needs no indication.
            if (loot != null && loot.gameObject.activeInHierarchy)
                loot.SetRegionActive(true);
        }

        public void CustomTriggerExit()
        {
            if (loot != null)
                loot.SetRegionActive(false);
        }
    }
}
