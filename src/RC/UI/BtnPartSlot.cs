using System;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// One cell of the 5x10 build grid: shows the part placed there, starts a drag when pressed
    /// and asks for a turn when tapped.
    /// </summary>
    public class BtnPartSlot : MonoBehaviour
    {
        [SerializeField] private tk2dSprite icon;
        [SerializeField] private tk2dSprite background;
        [SerializeField] private tk2dUIItem uiItemSlot;

        public Action<BtnPartSlot> isDown = (BtnPartSlot slot) => { };
        public Action<BtnPartSlot> isClick = (BtnPartSlot slot) => { };

        private CoreDataShop.PartType partType = CoreDataShop.PartType.None;
        private float rotatePosition;
        private int posI;
        private int posJ;
        private bool isPressed;
        private Transform elementTransformCache;

        public int PosI { get { return posI; } }
        public int PosJ { get { return posJ; } }

        public CoreDataShop.PartType CurrentPartType { get { return partType; } }
        public float GetRotatePosition { get { return rotatePosition; } }

        public Transform elementTransform
        {
            get
            {
                if (elementTransformCache == null)
                    elementTransformCache = gameObject.transform;
                return elementTransformCache;
            }
            set { elementTransformCache = value; }
        }

        /// <summary>
        /// Slot background; a locked cell is tinted red by the build view.
        /// </summary>
        public tk2dSprite bgIcon { get { return background; } }

        public tk2dSprite Icon { get { return icon; } }

        public float Width { get { return background.GetBounds().extents.x * 2; } }
        public float Height { get { return background.GetBounds().extents.y * 2; } }
        public float Border { get { return 0.15f; } }

        public void Init(int i, int j)
        {
            posI = i;
            posJ = j;
            ClearType();
        }

        /// <summary>
        /// The cabin shows the active cockpit; other parts use their type as the sprite id. The
        /// other cells of a multi-cell part pass showImage false.
        /// </summary>
        public void SetType(CoreDataShop.PartType type, float rotatePosition, bool showImage)
        {
            partType = type;
            this.rotatePosition = rotatePosition;
            background.color = ColorPresets.NORMAL;

            int spriteId = (int)type;
            if (type == CoreDataShop.PartType.cabin)
            {
                CoreDataShop.ActiveEquipmentPack.TryGetValue(CoreDataShop.EquipmentPackType.cockpit, out spriteId);
            }
            icon.SetSprite(spriteId);
            // A cabin keeps its picture upright.
            float angle = type == CoreDataShop.PartType.cabin ? 0f : rotatePosition;
            icon.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            icon.gameObject.SetActive(showImage);
        }

        public void ClearType()
        {
            partType = CoreDataShop.PartType.None;
            rotatePosition = 0f;
            background.color = ColorPresets.NORMAL;
            icon.transform.localRotation = Quaternion.identity;
            icon.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            uiItemSlot.OnDown += onDownSlot;
            uiItemSlot.OnUp += onUpSlot;
            uiItemSlot.OnClick += onClick;
        }

        private void OnDisable()
        {
            uiItemSlot.OnDown -= onDownSlot;
            uiItemSlot.OnUp -= onUpSlot;
            uiItemSlot.OnClick -= onClick;
        }

        /// <summary>
        /// The press is passed on in Update, as the part buttons do.
        /// </summary>
        private void Update()
        {
            if (isPressed)
            {
                isPressed = false;
                isDown(this);
            }
        }

        private void onDownSlot()
        {
            isPressed = true;
        }

        private void onUpSlot()
        {
            isPressed = false;
        }

        private void onClick()
        {
            isClick(this);
        }
    }
}
