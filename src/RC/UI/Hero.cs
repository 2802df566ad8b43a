using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// The pilot shown in the cabin on the build screen, dressed in the active equipment.
    /// </summary>
    public class Hero : MonoBehaviour
    {
        [SerializeField] private tk2dSprite helmet;
        [SerializeField] private tk2dSprite topPart;
        [SerializeField] private tk2dSprite bottomPart;
        [SerializeField] private tk2dSprite cockpit;

        private void OnEnable()
        {
            UpdateSprite();
        }

        /// <summary>
        /// Equipment ids are the sprite ids of the pieces.
        /// </summary>
        public void UpdateSprite()
        {
            setEquipment(helmet, CoreDataShop.EquipmentPackType.helmet);
            setEquipment(topPart, CoreDataShop.EquipmentPackType.top_part);
            setEquipment(bottomPart, CoreDataShop.EquipmentPackType.bottom_part);
            setEquipment(cockpit, CoreDataShop.EquipmentPackType.cockpit);
        }

        /// <summary>
        /// The cockpit in front of the pilot matches the cabin icon of the slot it sits on.
        /// </summary>
        public void SetCocpitSprite(tk2dSprite cabinIcon)
        {
            if (cockpit != null && cabinIcon != null)
                cockpit.SetSprite(cabinIcon.spriteId);
        }

        private static void setEquipment(tk2dSprite sprite, CoreDataShop.EquipmentPackType type)
        {
            int equipmentId;
            if (sprite != null && CoreDataShop.ActiveEquipmentPack.TryGetValue(type, out equipmentId))
                sprite.SetSprite(equipmentId);
        }
    }
}
