/*
 * Runs one garage save slot. Its bought, empty or full state is kept in PlayerPrefs under a key
 * built from SlotNumber, and every state write fires SlotStateChanged, which reruns UpdateSlot
 * while the slot is enabled so the matching buttons show. Buying goes through the currency manager
 * and marks the slot Empty. Saving and loading first ask for confirmation in the controller's
 * shared message box, whose yes handlers are cleared before each subscription. A full slot shows a
 * small preview built from the PlayerPrefs key named like the one passed to the saver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RC.UI
{
    public class GarageSlot : MonoBehaviour
    {
        public enum SlotState
        {
            NotBuyed,
            Empty,
            Full
        }

        /// <summary>
        /// Starts as an empty lambda so it can be invoked without a null check; OnEnable adds
        /// UpdateSlot to it.
        /// </summary>
        public Action SlotStateChanged = ()=>{};

        [SerializeField]
        private int SlotNumber;

        /// <summary>
        /// Not cached: every read goes to PlayerPrefs and defaults to NotBuyed, so a slot with
        /// nothing stored shows only the Buy button. The setter stores the value first and then
        /// notifies.
        /// </summary>
        public SlotState slotState
        {
            get
            {                
                return (SlotState)PlayerPrefs.GetInt("GarageSlotState" + SlotNumber.ToString(),(int)SlotState.NotBuyed);
            }
            set
            {
                PlayerPrefs.SetInt("GarageSlotState" + SlotNumber.ToString(),(int)value);
                SlotStateChanged();
            }
        }

        [SerializeField]
        private SimpleBtn SaveButton;

        [SerializeField]
        private SimpleBtn LoadButton;

        [SerializeField]
        private SimpleBtn BuyButton;

        [SerializeField]
        private Transform buildZoneAnchor;


        [SerializeField]
        private ShadowTextMesh slotCostTextmesh;

        [SerializeField]
        private RC2.ViewOfRover view;

        /// <summary>
        /// Set only by UpdateSlotPrice; a buy charges whatever this holds at click time.
        /// </summary>
        private int slotPrice;


        void OnEnable()
        {
            // Refreshing before subscribing makes the buttons match the stored state even if it
            // changed while the slot was disabled.
            UpdateSlot();
            SlotStateChanged += UpdateSlot;
            BuyButton.OnButtonClick += onBuyButtonClick;
            SaveButton.OnButtonClick += onButtonSaveClick;
            LoadButton.OnButtonClick += onButtonLoadClick;
        }

        void OnDisable()
        {
            SlotStateChanged -= UpdateSlot;
            BuyButton.OnButtonClick -= onBuyButtonClick;
            SaveButton.OnButtonClick -= onButtonSaveClick;
            LoadButton.OnButtonClick -= onButtonLoadClick;
            // Removes every yes handler on the shared box, other slots' included, so a
            // confirmation answered after this slot is hidden does not run its action.
            clearYesActionDelegates();
        }

        // Use this for initialization
        void Start()
        {
            // The preview starts hidden and is shown only when the slot is Full and saved data
            // exists.
            view.gameObject.SetActive(false);
            UpdateSlot();
        }

        public void UpdateSlot()
        {
            // NotBuyed shows only Buy, Empty shows only Save, and Full shows Save and Load and
            // builds the preview.
            switch (slotState)
            {
                case SlotState.NotBuyed:
                    {
                        SaveButton.gameObject.SetActive(false);
                        LoadButton.gameObject.SetActive(false);
                        BuyButton.gameObject.SetActive(true);
                        break;
                    }
                case SlotState.Empty:
                    {
                        SaveButton.gameObject.SetActive(true);
                        LoadButton.gameObject.SetActive(false);
                        BuyButton.gameObject.SetActive(false);
                        break;
                    }
                case SlotState.Full:
                    {
                        SaveButton.gameObject.SetActive(true);
                        LoadButton.gameObject.SetActive(true);
                        BuyButton.gameObject.SetActive(false);
                        // buildMiniRover may set the state to Empty, which fires SlotStateChanged
                        // and reruns UpdateSlot from inside this call to show the Empty buttons.
                        buildMiniRover();
                        break;
                    }
                default :
                    break;
            }            
        }

        public void UpdateSlotPrice(int price)
        {
            slotPrice = price;
            slotCostTextmesh.setText(slotPrice.ToString() + TextPresets.COINS);
        }

        private void onBuyButtonClick(object sender)
        {
            // buyGarageSlot is the only non-null callback passed here; it is what marks the slot
            // Empty.
            Currency.CurrencyManager.TryBuy( new Currency.CurrencyItem(slotPrice,Currency.CurrencyType.COINS)
                                            ,Currency.CurrencyManager.REASON_OF_CHANGE.buy_garage_slot
                                            ,null
                                            ,buyGarageSlot
                                            ,null);
        }

        private static Action boq;

        private void buyGarageSlot(object sender = null)
        {
            // Setting the state persists it and, through SlotStateChanged, swaps the Buy button
            // for Save.
            slotState = SlotState.Empty;
            RC.SDK.Analytics.Instance.LogEventBuyGarageSlot();
        }

        private void onButtonSaveClick(object sender)
        {
            GarageController.Instance.yesNoMessageBox.ShowMessageBox(TextPresets.Get(TextPresets.GARAGE_SLOT_SAVE_MESSAGE),
                                                                            3,
                                                                            new Dictionary<YesNoMessageBox.ButtonType, string> {
                                                                                                                                { YesNoMessageBox.ButtonType.Yes, "Yesss" },
                                                                                                                                { YesNoMessageBox.ButtonType.No, "No" }},
                                                                            TextPresets.Get(TextPresets.GARAGE_SLOT_SAVE_HEADER),
                                                                            TextMeshConfigurator.TextSize.Per65,
                                                                            570);
            // Clearing after the box is shown and before subscribing leaves this save action as
            // the single yes handler on the shared box.
            clearYesActionDelegates();
            GarageController.Instance.yesNoMessageBox.onYesButtonClick += messageBoxSaveAction;

        }

        private void messageBoxSaveAction()
        {
            // Saves under ConstructionZoneSlot plus the slot number, the same key buildMiniRover
            // later checks and reads.
            CoreDataSaver.SaveConstructionZone("ConstructionZoneSlot" + SlotNumber.ToString());
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GarageSlot.messageBoxSaveAction : Construction zone saved to slot " + SlotNumber.ToString() + "!");
            // Marking the slot Full triggers UpdateSlot, which shows Load and builds the preview.
            slotState = SlotState.Full;
            RC.SDK.Analytics.Instance.LogEventUseGarage(true, false);
            SplashController.Instance.CloseSplash(SplashController.SplashNames.SplashGarage);
        }

        private void onButtonLoadClick(object sender)
        {
            GarageController.Instance.yesNoMessageBox.ShowMessageBox(TextPresets.Get(TextPresets.GARAGE_SLOT_LOAD_Message),
                                                                            3,
                                                                            new Dictionary<YesNoMessageBox.ButtonType, string> {
                                                                                                                                { YesNoMessageBox.ButtonType.Yes, "Yesss" },
                                                                                                                                { YesNoMessageBox.ButtonType.No, "No" }},
                                                                            TextPresets.Get(TextPresets.GARAGE_SLOT_LOAD_HEADER),
                                                                            TextMeshConfigurator.TextSize.Per65,
                                                                            570);
            clearYesActionDelegates();
            GarageController.Instance.yesNoMessageBox.onYesButtonClick += messageBoxLoadAction;
        }

        private void messageBoxLoadAction()
        {
            // The zone is cleared before this slot's data is loaded into it.
            GameController.Instance.clearConstructorZone();
            CoreDataLoader.LoadConstructionZone("ConstructionZoneSlot" + SlotNumber.ToString());
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GarageSlot.messageBoxLoadAction : Construction zone from slot " + SlotNumber.ToString() + "loaded!");
            // After loading, the rover model is reset and restarted, then its cabin is set to its
            // own current position truncated to ints.
            GameController.Instance.buildAreaUIView.roverDataModel.NullConstructionZone();
            GameController.Instance.buildAreaUIView.roverDataModel.Start();
            GameController.Instance.buildAreaUIView.roverDataModel.SetCabinPosition((int)
                GameController.Instance
                .buildAreaUIView
                .roverDataModel
                .GetCabinPosition()
                .x, (int)
                GameController.Instance
                .buildAreaUIView
                .roverDataModel
                .GetCabinPosition()
                .y);
            SplashController.Instance.CloseSplash(SplashController.SplashNames.SplashGarage);
            RC.SDK.Analytics.Instance.LogEventUseGarage(false, true);
        }

        private void clearYesActionDelegates()
        {
            // Skips work when there is no controller or no subscriber; GetInvocationList returns a
            // snapshot array, so removing handlers inside the loop is allowed.
            if (GarageController.Instance != null && GarageController.Instance.yesNoMessageBox.onYesButtonClick != null)
            {
                foreach (var item in GarageController.Instance.yesNoMessageBox.onYesButtonClick.GetInvocationList())
                {
                    GarageController.Instance.yesNoMessageBox.onYesButtonClick -= item as Action;
                }
            }
        }

        private void buildMiniRover()
        {
            // With no saved data under this slot's key, the slot drops back to Empty, which hides
            // Load; the setter's event then reruns UpdateSlot.
            if (!PlayerPrefs.HasKey("ConstructionZoneSlot" + SlotNumber.ToString()))
            {
                slotState = SlotState.Empty;
                return;
            }
            // The saved zone is read back as a string array, and the preview is shown and built
            // from it.
            List<string> mass = PlayerPrefsX.GetStringArray("ConstructionZoneSlot" + SlotNumber.ToString()).ToList();
            view.gameObject.SetActive(true);
            view.BuildView(mass);
        }
    }
}
