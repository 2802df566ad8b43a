/*
 * Drag-and-drop view of one part: it stores a part type and rotation, shows the matching sprite on
 * its icon, and places and sizes itself from the icon bounds. SetType should run before
 * GlobalPosition is set, because the cabin offset in the setter reads the stored type.
 */
using UnityEngine;

namespace RC.UI
{
    public class PartDnd : MonoBehaviour
    {
        [SerializeField]
        private tk2dSprite icon;
        
        private CoreDataShop.PartType partType;
        private float rotatePosition;

        public CoreDataShop.PartType CurrntPartType
        {
            get
            {
                return partType;
            }
        }

        public float GetRotatePosition
        {
            get 
            {
                return rotatePosition;
            }
        }

        /// <summary>
        /// !!! Use for write & read elementTransformCache !!!
        /// </summary>
        private Transform elementTransformCache;
        /// <summary>
        /// Fills the cache from this object on first read; a value assigned here replaces it and is
        /// moved by every later position write.
        /// </summary>
        public Transform elementTransform
        {
            get
            {
                if (elementTransformCache == null)
                {
                    elementTransformCache = gameObject.transform;
                }
                return elementTransformCache;
            }
            set
            {
                elementTransformCache = value;
            }
        }

        /// <summary>
        /// !!! Use for write & read position !!!
        /// </summary>
        public Vector3 GlobalPosition
        {
            get
            {
                if (elementTransformCache == null)
                {
                    elementTransformCache = gameObject.transform;
                }
                return elementTransformCache.position;
            }
            // Cabins are shifted by a quarter width and half height. The setter fills the
            // cache through elementTransform when needed.
            set
            {
                // With Width 2 and Height 1, a cabin set to (0, 0, 0) ends at (0.5, 0.5, 0).
                if (partType == CoreDataShop.PartType.cabin)
                {
                    value += new Vector3((Width / 4), +(Height / 2), 0);
                }
                elementTransform.position = value;
            }
        }

        public float Width
        {
            get
            {
                // Twice the x extent gives full width, for example extents of 0.4 give 0.8.
                return 2 * icon.GetBounds().extents.x;
            }
        }

        public float Height
        {
            get
            {
                return 2 * icon.GetBounds().extents.y;
            }
        }

        public float Border
        {
            get
            {
                return 0.2f;
            }
        }

        public void SetType(CoreDataShop.PartType partType, float rotatePosition = 0f)
        {
            // Going through elementTransform fills the cache, so the cabin branch below can write
            // to elementTransformCache directly; cabins end at scale 1, other types at 1.25.
            elementTransform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
            if (partType == CoreDataShop.PartType.cabin)
            {
                elementTransformCache.localScale = new Vector3(1f, 1f, 1f);
            }
            this.rotatePosition = rotatePosition;
            // rotatePosition is in degrees around z, so 90 gives a quarter turn.
            elementTransform.rotation = Quaternion.Euler(new Vector3(0, 0, this.rotatePosition));
            this.partType = partType;
            if (this.partType == CoreDataShop.PartType.cabin)
            {
                // The cabin sprite id comes from the cockpit entry, which must exist in
                // ActiveEquipmentPack; other types use their enum value as the id.
                icon.SetSprite(CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.cockpit]);
            }
            else
            {
                icon.SetSprite((int)this.partType);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
