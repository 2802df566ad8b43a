/*
 * Holds the three garage slot prices and a shared yes/no message box that garage slots reach
 * through a singleton found on first use. Each time this object is enabled, it pushes the static
 * prices into its three serialized slots for display.
 */
using UnityEngine;

namespace RC.UI
{
    public class GarageController : MonoBehaviour
    {
        /// <summary>
        /// These are static and changeable from outside, but the slots only show new values after
        /// UpdateSlotPrices runs.
        /// </summary>
        public static int GarageSlot1Price = 1500;
        public static int GarageSlot2Price = 4000;
        public static int GarageSlot3Price = 10000;

        public YesNoMessageBox yesNoMessageBox; 

        private static GarageController _instance;
        
        [SerializeField]
        private GarageSlot slot1;
        [SerializeField]
        private GarageSlot slot2;
        [SerializeField]
        private GarageSlot slot3;

        /// <summary>
        /// Caches the first GarageController found in the scene on first access, and returns null
        /// if there is none.
        /// </summary>
        public static GarageController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<GarageController>();

                return _instance;
            }
        }

        void OnEnable()
        {
            // This runs on every enable, so price changes appear the next time the garage is
            // shown.
            UpdateSlotPrices();
        }

        // Use this for initialization
        void Start()
        {
            yesNoMessageBox = YesNoMessageBox.Instantiate(new Vector3(0f, 1f, -21f), null);
            yesNoMessageBox.transform.position = new Vector3(0f, 1f, -21f);
        }

        // Update is called once per frame
        void Update()
        {
        }

        private void UpdateSlotPrices()
        {
            slot1.UpdateSlotPrice(GarageController.GarageSlot1Price);
            slot2.UpdateSlotPrice(GarageController.GarageSlot2Price);
            slot3.UpdateSlotPrice(GarageController.GarageSlot3Price);
        }
    }
}
