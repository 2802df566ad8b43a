/*
 * Runs the rover construction screen: a 5 by 10 grid of slot buttons that hold parts, and a
 * horizontal strip of part buttons that parts are dragged from. StartAction destroys and rebuilds
 * both the grid and the strip, taking part counts from the current game mode. Pressing a part
 * button, or a slot the model allows to move, starts a drag of one shared proxy object. LateUpdate
 * moves the proxy with the pointer and snaps it to any slot a raycast hits. On release the code
 * asks roverDataModel to paste the part; otherwise the part is animated back to its button. Model
 * events then update slot visuals and button counts, and each drop refreshes the center-of-mass
 * indicators.
 */
using UnityEngine;

using System.Collections.Generic;
using RC.DataItem;
using System.Linq;
using DG.Tweening;

namespace RC.UI
{
    public sealed class BuildAreaUIView : MonoBehaviour
    {
        /// <summary>
        /// Pixel offset added to the pointer's screen y, so the dragged part is drawn above the
        /// finger. The press handlers also add it to a world y when a drag starts, but the next
        /// dndMove overwrites that position.
        /// </summary>
        const float overFingOffset = 30.0f;
        /// <summary>
        /// Z given to the drag proxy when a drag starts. dndMove keeps whatever z the proxy already
        /// has.
        /// </summary>
        const float dndPartMoveZ = -6.0f;
        /// <summary>
        /// Vertical shift for constructionZoneTr. scaleConstructionZone subtracts it when applying
        /// the zoom and adds it back when removing the zoom.
        /// </summary>
        const float constructionZoneOffeset = 1.2f;
        /// <summary>
        /// Duration in seconds of the move and rotate tweens that carry a part back to its strip
        /// button.
        /// </summary>
        const float returnPartTime = 0.3f;
        const float rayDistance = 100.0f;
        /// <summary>
        /// Bit mask with only bit 15 set, so raycasts consider colliders on physics layer 15 and no
        /// other layer.
        /// </summary>
        const int partSlotLayerMask = 1 << 15;

        /// <summary>
        /// Extra x shift added to trScrollingContentOffset when the strip becomes scrollable.
        /// </summary>
        const float serviceButtonsXOffset = 0.4f;

        [SerializeField] Transform partsZoneTr;
        [SerializeField] Transform carContainerTr;
        [SerializeField] Transform constructionZoneTr;
        [SerializeField] Transform arrowRed;

        [SerializeField] UpgradeMenuSplash upgradeMenuSplash;
        [SerializeField] Hero heroIcon;
        /// <summary>
        /// The single drag proxy used by both strip drags and slot drags. Its type and rotation are
        /// set on each press.
        /// </summary>
        [SerializeField] PartDnd dndObject;
        /// <summary>
        /// A second proxy that plays the fly-back animation, so dndObject can be hidden at once and
        /// reused.
        /// </summary>
        [SerializeField] PartDnd dndFlightObject;
        /// <summary>
        /// Only the count of these buttons is used here. It reserves the first positions in the
        /// strip, and part buttons are laid out after them.
        /// </summary>
        [SerializeField] SimpleBtn[] staticServiceBtns;

        [SerializeField] BtnPart btnPartPref;
        [SerializeField] BtnPartSlot btnPartSlotPref;
        [SerializeField] tk2dCameraAnchor partZoneControllerAnchor;
        [SerializeField] tk2dUIScrollableArea scrollablePartZoneController;
        [SerializeField] Transform trScrollingContentOffset;
        [SerializeField] Transform tutorialSpriteUpdPosition;
        [SerializeField] Transform tutorialSpriteDnDPosition;
        [SerializeField] BoxCollider scrollAreaCollider;

        [SerializeField]
        public RoverDataModel roverDataModel;

        [SerializeField] UIProgressBar roverMassIndicator;
        [SerializeField] CenterOfMassAxis centerOfMassX;
        [SerializeField] CenterOfMassAxis centerOfMassY;

        /// <summary>
        /// Strip width in world units. changePartZonePosition recomputes it, updatePartZone then
        /// multiplies it by the zoom factor, and onAnyPressed uses it to recenter the strip.
        /// </summary>
        float partZoneLength;
        /// <summary>
        /// Cached in Awake, so updatePartZone offsets from the original x each time instead of
        /// adding to earlier offsets.
        /// </summary>
        float trScrollingContentOffsetLocalPositionX;


        /// <summary>
        /// One button per part type. Add throws on a duplicate key, so updatePartBtn checks
        /// ContainsKey first and StartAction clears the dictionary before rebuilding.
        /// </summary>
        Dictionary<CoreDataShop.PartType, BtnPart> partButtons = new Dictionary<CoreDataShop.PartType, BtnPart>();
        int constrZoneHeight;
        int constrZoneWidth;
        /// <summary>
        /// Indexed [row, column]. The loops run to constrZoneHeight and constrZoneWidth, so those
        /// values must not exceed 5 and 10.
        /// </summary>
        BtnPartSlot[,] constructionZoneView = new BtnPartSlot[5, 10];

        /// <summary>
        /// True while the zoom preset is applied. It makes repeated scaleConstructionZone calls
        /// with the same argument do nothing.
        /// </summary>
        bool wasScale = false;

        /// <summary>
        /// True from a successful press on a part button or slot until dndDrop. While true,
        /// LateUpdate moves the proxy.
        /// </summary>
        bool dnd;
        RaycastHit hit;

        /// <summary>
        /// Set when the game mode supplies the user's own inventory dictionary. Counts then come
        /// from GetCountOfPart instead of from missionParts.
        /// </summary>
        bool canUseUserParts = false;
        Dictionary<CoreDataShop.PartType, int> missionParts;

        /// <summary>
        /// The slot the current drag came from, or null for a drag from the strip. For a two-cell
        /// cabin it is the left cell. A cabin dropped where it can't go is pasted back here.
        /// </summary>
        BtnPartSlot tmpPartSlot;

        bool wasStarted;

        /// <summary>
        /// Pointer position in screen pixels, shifted up by overFingOffset. Every raycast and world
        /// conversion during a drag uses it.
        /// </summary>
        public static Vector3 GetMousePosition {
            get {
                return Input.mousePosition + new Vector3 (0, overFingOffset, 0);
            }
        }

        public bool WasStarted { get { return wasStarted; } }
        Tweener dndFlightObjectMotionTweenerCache;
        /// <summary>
        /// Each of the four tweener properties kills the tween it holds before storing a new one.
        /// Starting a new animation on a proxy stops the old one instead of letting two fight over
        /// the transform.
        /// </summary>
        Tweener dndFlightObjectMotionTweener {
            get {
                return dndFlightObjectMotionTweenerCache;
            }
            set {
                if(dndFlightObjectMotionTweenerCache != null)
                    dndFlightObjectMotionTweenerCache.Kill ();

                dndFlightObjectMotionTweenerCache = value;
            }
        }

        Tweener dndFlightObjectRotationTweenerCache;
        Tweener dndFlightObjectRotationTweener {
            get {
                return dndFlightObjectRotationTweenerCache;
            }
            set {
                if(dndFlightObjectRotationTweenerCache != null)
                    dndFlightObjectRotationTweenerCache.Kill ();

                dndFlightObjectRotationTweenerCache = value;
            }
        }

        Tweener dndObjectMotionTweenerCache;
        Tweener dndObjectMotionTweener {
            get {
                return dndObjectMotionTweenerCache;
            }
            set {
                if(dndObjectMotionTweenerCache != null)
                    dndObjectMotionTweenerCache.Kill ();

                dndObjectMotionTweenerCache = value;
            }
        }

        Tweener dndObjectRotationTweenerCache;
        Tweener dndObjectRotationTweener {
            get {
                return dndObjectRotationTweenerCache;
            }
            set {
                if(dndObjectRotationTweenerCache != null)
                    dndObjectRotationTweenerCache.Kill ();

                dndObjectRotationTweenerCache = value;
            }
        }

        #region MonoBehaviour implementation

        /// <summary>
        /// Unity calls this before OnEnable and Start, so the cached values and the grid size are
        /// ready before the first build.
        /// </summary>
        void Awake ()
        {
            // Resets DOTween's global time scale to normal speed, so the fly-back tweens run at
            // normal speed.
            DOTween.timeScale = 1.0f;

            upgradeMenuSplash.DisableMenu ();
            trScrollingContentOffsetLocalPositionX = trScrollingContentOffset.localPosition.x;
            constrZoneHeight = 5;
            constrZoneWidth = 10;

            // Parenting both proxies to the construction zone makes them inherit its zoom scale,
            // so a dragged part matches the size of a slot.
            dndObject.elementTransform.parent = constructionZoneTr;
            dndFlightObject.elementTransform.parent = constructionZoneTr;
        }

        /// <summary>
        /// On the first enable the buttons don't exist yet, so only the model and global events get
        /// hooked here. Buttons made later subscribe when they are created. This loop re-hooks
        /// existing buttons after a disable and enable, matching what OnDisable removed.
        /// </summary>
        void OnEnable()
        {
            // Always false on the first enable. partButtonInstantiate subscribes later, once it
            // sees the user inventory.
            if(canUseUserParts)
                RoverPart.GamePartData.UserPartsChanged += userPartChanged; 

            foreach (KeyValuePair<CoreDataShop.PartType, BtnPart> currentPart in partButtons) {
                if (currentPart.Value != null) {
                    currentPart.Value.isDown += dndOnElementBtn;
                    currentPart.Value.isClick += clickOnElementBtn;
                }
            }

            for (int i = 0; i < constrZoneHeight; i++)
                for (int j = 0; j < constrZoneWidth; j++)
                    if (constructionZoneView [i, j] != null) {
                        constructionZoneView [i, j].isDown += clickDownOnSlotBtn;
                        constructionZoneView [i, j].isClick += clickClickOnSlotBtn;
                    }

            roverDataModel.PartSlotWasUpdated += slotWasUpdated;

            roverDataModel.PartWasUsed += updateUsingParts;

            CoreDataShop.NewEquipmentIsActive += userEquipmentChanged;

            tk2dUIManager.Instance.OnAnyPress += onAnyPressed;

            SDK.MobMediationSDK.OnAdVideoFinished += AdInterstitialFinished;
        }

        void Start()
        {
            // Shows an interstitial from the video zone if one is ready, then builds the screen.
            if (SDK.MobMediationSDK.IsInterstitialAvalible (SDK.AdNetwork.MobMediationManager.ADZones.video)) {
                SDK.MobMediationSDK.ShowInterstitial (SDK.AdNetwork.MobMediationManager.ADZones.video, "InBuildArea", false);
            }

            StartAction ();
        }

        /// <summary>
        /// Removes the zoom first, so the old grid is discarded and the new one is generated from
        /// an unscaled zone. generateCoustructionZone applies the zoom again at its end.
        /// </summary>
        public void StartAction ()
        {
            scaleConstructionZone (false);

            foreach (BtnPart currentobj in partButtons.Values) {
                if (currentobj != null && currentobj.gameObject != null)
                    Destroy (currentobj.gameObject);
            }

            partButtons.Clear ();

            // The array entries aren't cleared here. generateCoustructionZone overwrites every
            // cell with a new button.
            foreach (BtnPartSlot currentobj in constructionZoneView) {
                if (currentobj != null && currentobj.gameObject != null)
                    Destroy (currentobj.gameObject);
            }

            generateCoustructionZone ();

            // The game mode returns the part counts. If it returns null, no part buttons are
            // created.
            partButtonInstantiate ( CoreData.gameMode.InitPartBtn () );

            wasStarted = true;
        }

        void LateUpdate ()
        {
            dragAndDropPart ();
        }

        /// <summary>
        /// Mirrors OnEnable so no handler stays attached while the view is inactive. The user-parts
        /// event is removed only when it was added.
        /// </summary>
        void OnDisable()
        {
            foreach (KeyValuePair<CoreDataShop.PartType, BtnPart> currentPart in partButtons) {
                if (currentPart.Value != null) {
                    currentPart.Value.isDown -= dndOnElementBtn;
                    currentPart.Value.isClick -= clickOnElementBtn;
                }
            }

            for (int i = 0; i < constrZoneHeight; i++)
                for (int j = 0; j < constrZoneWidth; j++)
                    if (constructionZoneView [i, j] != null) {
                        constructionZoneView [i, j].isDown -= clickDownOnSlotBtn;
                        constructionZoneView [i, j].isClick -= clickClickOnSlotBtn;
                    }

            if(canUseUserParts)
                RoverPart.GamePartData.UserPartsChanged -= userPartChanged;

            roverDataModel.PartSlotWasUpdated -= slotWasUpdated;

            roverDataModel.PartWasUsed -= updateUsingParts;

            CoreDataShop.NewEquipmentIsActive -= userEquipmentChanged;

            // The UI manager singleton is checked for null before the handler is removed.
            if (tk2dUIManager.Instance != null)
                tk2dUIManager.Instance.OnAnyPress -= onAnyPressed;

            SDK.MobMediationSDK.OnAdVideoFinished -= AdInterstitialFinished;
        }

        #endregion

        #region Center of mass

        Vector3 centerOfMassCache = new Vector3 ();
        /// <summary>
        /// Setting the value also moves the X and Y axis arrows to the new coordinates.
        /// </summary>
        Vector3 centerOfMass { 
            get {
                return centerOfMassCache;
            }
            set {
                centerOfMassCache = value;
                centerOfMassX.ArrowPosition = centerOfMassCache.x;
                centerOfMassY.ArrowPosition = centerOfMassCache.y;
            }
        }
        /// <summary>
        /// Passes the slot pitch (size plus border) for each axis to the model, and pushes the
        /// result to the indicators.
        /// </summary>
        public void UpdateCenterOfMass ()
        {
            centerOfMass = roverDataModel.UpdateCenterOfMass (btnPartSlotPref.Width + btnPartSlotPref.Border, btnPartSlotPref.Height + btnPartSlotPref.Border);
        }

        #endregion

        #region Arrow management

        /// <summary>
        /// Puts the red arrow 1.7 units above the button and 0.1 units toward negative z. Nothing
        /// happens if the type has no button. The arrow is hidden when the next strip drag begins.
        /// </summary>
        public void SetArrowToPartButton (CoreDataShop.PartType partType)
        {
            if (partButtons.ContainsKey (partType)) {
                arrowRed.position = partButtons [partType].transform.position + new Vector3 (0, 1.7f, -0.1f);
                arrowRed.gameObject.SetActive (true);
            }
        }

        #endregion

        #region DnD management

        /// <summary>
        /// Removes the zoom before reading, so the positions come from the unscaled layout, and
        /// leaves the zone unzoomed afterwards. Every cell must already exist, or reading
        /// elementTransform fails.
        /// </summary>
        public Vector3[,] GetMatrixOfPartPositions ()
        {
            scaleConstructionZone (false);

            var matrixOfPartPosition = new Vector3[constrZoneHeight, constrZoneWidth];
            for (int y = 0; y < constrZoneHeight; y++)
                for (int x = 0; x < constrZoneWidth; x++)
                    matrixOfPartPosition [y, x] = constructionZoneView [y, x].elementTransform.position;
            return matrixOfPartPosition;
        }


        /// <summary>
        /// Same as GetMatrixOfPartPositions, but reads positions at whatever zoom is applied right
        /// now.
        /// </summary>
        public Vector3[,] MatrixOfPartPosNoScaling()
        {
            var matrixOfPartPosition = new Vector3[constrZoneHeight, constrZoneWidth];
            for (int y = 0; y < constrZoneHeight; y++)
                for (int x = 0; x < constrZoneWidth; x++)
                    matrixOfPartPosition [y, x] = constructionZoneView [y, x].elementTransform.position;
            return matrixOfPartPosition;
        }

        /// <summary>
        /// Counts finished interstitials while the no-ads text option is on. Once the counter
        /// reaches AdOfferWhen it resets to 0 and opens the stop-ads offer. For example, with
        /// AdOfferWhen = 3, the third finished interstitial opens the offer.
        /// </summary>
        private void AdInterstitialFinished (SDK.MobMediationSDK.AdType adType)
        {
            if (adType == SDK.MobMediationSDK.AdType.Interstitial) {
                if (CoreDataOptions.noADSTextEnabled) {
                    CoreDataSocial.AdOfferWhenIterator++;
                    if (CoreDataSocial.AdOfferWhenIterator >= CoreDataSocial.AdOfferWhen) {
                        CoreDataSocial.AdOfferWhenIterator = 0;
                        SplashController.Instance.RegisterOpenedSplash (SplashController.SplashNames.StopADSOffer);
                    }
                }
            }

        }

        #endregion

        #region UI management

        /// <summary>
        /// Recomputes a button's count as available minus used. For example, 4 in stock and 1
        /// placed gives 3. Types without a button are ignored.
        /// </summary>
        private void updateUsingParts (CoreDataShop.PartType partType)
        {
            if (partButtons.ContainsKey (partType))
            {
                int partsOfType;
                if (canUseUserParts)
                    partsOfType = RoverPart.GamePartData.GetCountOfPart (partType);
                else
                    partsOfType = missionParts [partType];

                partButtons [partType].countOfParts = partsOfType - roverDataModel.GetCountOfUsedPart (partType);
            }
        }

        private void userEquipmentChanged (CoreDataShop.EquipmentPackType type, int equipmentID)
        {
            if (heroIcon != null)
                heroIcon.UpdateSprite ();
        }

        /// <summary>
        /// Copies one model slot into its grid button. Coordinates outside the grid aren't checked,
        /// but a cell with no button is skipped.
        /// </summary>
        private void slotWasUpdated (PartSlot slot)
        {

            var btnPartSlot = constructionZoneView [slot.PosI, slot.PosJ];
            if (btnPartSlot == null)
                return;

            // An empty or locked slot loses its part. If it showed a cabin, the hero icon is
            // hidden as well. A locked slot is also tinted red.
            if (slot.CurrentPartType == CoreDataShop.PartType.None || slot.CurrentPartType == CoreDataShop.PartType.Locked) {
                if (btnPartSlot.CurrentPartType == CoreDataShop.PartType.cabin && heroIcon != null )
                    heroIcon.gameObject.SetActive (false);

                btnPartSlot.ClearType ();

                if(slot.CurrentPartType == CoreDataShop.PartType.Locked)
                    constructionZoneView [slot.PosI, slot.PosJ].bgIcon.color = Color.red;
            }
            else {

                btnPartSlot.SetType (slot.CurrentPartType, slot.GetRotatePosition, !slot.ImageHidden);

                // The hero is shown only when this slot and the slot to its left both hold a
                // cabin. It is parented to the left cell so it moves and scales with it.
                if (slot.CurrentPartType == CoreDataShop.PartType.cabin && slot.PosJ - 1 >= 0) {
                    if ( constructionZoneView [slot.PosI, slot.PosJ - 1].CurrentPartType == CoreDataShop.PartType.cabin && heroIcon != null) {
                        heroIcon.gameObject.SetActive (true);

                        heroIcon.SetCocpitSprite ( constructionZoneView [slot.PosI, slot.PosJ - 1].Icon );

                        heroIcon.transform.parent = constructionZoneView [slot.PosI, slot.PosJ - 1].transform;
                        heroIcon.transform.position = constructionZoneView [slot.PosI, slot.PosJ - 1].transform.position + new Vector3 (0.64f, 0.65f, -0.47f);
                    }
                }
            }
        }

        void UpdateAllSlots ()
        {
            for (int i = 0; i < constrZoneHeight; i++)
                for (int j = 0; j < constrZoneWidth; j++) {
                }
        }

        void userPartChanged (CoreDataShop.PartType partType)
        {
            updatePartBtn (partType);
        }

        #endregion

        #region Logic

        void roverCenterOfMassChanged (Vector3 centerOfMass)
        {
        }

        /// <summary>
        /// Opens the upgrade menu for a part type, but only if the game mode allows it and the user
        /// owns at least one part of that type.
        /// </summary>
        void clickOnElementBtn (BtnPart btnPart)
        {
            if (!CoreData.gameMode.CanUseUpgradeMenu)
                return;

            var partType = btnPart.CurrentPartType;

            if (RoverPart.GamePartData.UserParts [partType] == 0)
                return;


            if (partButtons.ContainsKey (partType)) {
                var camera = Camera.main.GetComponent<tk2dCamera>();

                var cameraTr = camera.transform;
                var btnPartTr = btnPart.transform;

                // Finds the x range a button can occupy so that a menu centered on it stays on
                // screen with a border. If the button is outside that range, the whole strip
                // shifts. For example, camera x 0, screen width 20, menu width 6, border 0.5 gives
                // a range of -6.5 to 6.5; a button at 8 moves the strip by -1.5.
                var screenSize = camera.ScreenExtents;
                var cameraMinX = cameraTr.position.x - screenSize.width / 2f + upgradeMenuSplash.Width / 2f + upgradeMenuSplash.Border;
                var cameraMaxX = cameraTr.position.x + screenSize.width / 2f - upgradeMenuSplash.Width / 2f - upgradeMenuSplash.Border;

                if (btnPartTr.position.x < cameraMinX)
                    partsZoneTr.localPosition += Vector3.right * (cameraMinX - btnPartTr.position.x); 
                else if (btnPartTr.position.x > cameraMaxX)
                    partsZoneTr.localPosition += Vector3.right * (cameraMaxX - btnPartTr.position.x);

                // Read after any shift, so it uses the button's new position. The menu center is
                // raised by half the button height, one border and half the menu height.
                var pos = (Vector2)( btnPartTr.position + Vector3.up * (btnPart.Height / 2f + btnPart.Border + upgradeMenuSplash.Height / 2f));


                upgradeMenuSplash.InitMenu (partType, pos);
            }
        }

        /// <summary>
        /// Takes the part from the model at once. If the part isn't placed, hideDndObject gives it
        /// back through ReturnPart. Setting tmpPartSlot to null marks a drag that came from the
        /// strip.
        /// </summary>
        void dndOnElementBtn (BtnPart btnPart)
        {
            AudioManager.PlayFx (AudioManager.ClipNameID.Click_getpart);
            roverDataModel.UsePart ( btnPart.CurrentPartType );
            tmpPartSlot = null;

            dnd = true;

            dndObject.SetType (btnPart.CurrentPartType, 0);
            dndObject.GlobalPosition = new Vector3 (btnPart.elementTransform.position.x, btnPart.elementTransform.position.y + overFingOffset, dndPartMoveZ);
            dndObject.Show ();

            if(arrowRed.gameObject.activeSelf)
                arrowRed.gameObject.SetActive(false);

            // Kill(false) stops a fly-back still running on dndObject without completing it. Its
            // OnComplete Hide therefore never fires and can't hide the proxy that was just shown.
            if(dndObjectMotionTweener != null)
                dndObjectMotionTweener.Kill (false);

            if(dndObjectRotationTweener != null)
                dndObjectRotationTweener.Kill (false);
        }



        /// <summary>
        /// A slot drag starts only if the model allows it. The part keeps its rotation, and the
        /// slot is cleared in the model while the part is carried.
        /// </summary>
        void clickDownOnSlotBtn (BtnPartSlot btnPartSlot)
        {
            if (roverDataModel.CanDndThisSlot (btnPartSlot)) {
                AudioManager.PlayFx (AudioManager.ClipNameID.Click_getpart);
                dnd = true;

                dndObject.SetType (btnPartSlot.CurrentPartType, btnPartSlot.GetRotatePosition);
                dndObject.GlobalPosition = new Vector3 (btnPartSlot.elementTransform.position.x, btnPartSlot.elementTransform.position.y + overFingOffset, dndPartMoveZ);
                dndObject.Show ();

                tmpPartSlot = btnPartSlot;
                // For a cabin, the left cell is stored as the origin when its neighbour to the
                // left is also a cabin. This matches the cell slotWasUpdated anchors the hero to.
                if (btnPartSlot.CurrentPartType == CoreDataShop.PartType.cabin && btnPartSlot.PosJ - 1 >= 0) {
                    if ( constructionZoneView [btnPartSlot.PosI, btnPartSlot.PosJ - 1].CurrentPartType == CoreDataShop.PartType.cabin) {
                        tmpPartSlot = constructionZoneView [btnPartSlot.PosI, btnPartSlot.PosJ - 1];
                    }
                }
                roverDataModel.ClearSlot (btnPartSlot);
            }
        }

        /// <summary>
        /// A tap on a slot asks the model to rotate it. The view updates through slotWasUpdated.
        /// </summary>
        void clickClickOnSlotBtn (BtnPartSlot btnPartSlot)
        {
            roverDataModel.RotateSlot (btnPartSlot);
        }

        /// <summary>
        /// Closes the upgrade menu when a press lands outside it. The menu stays open if the press
        /// was on the menu, if more than one splash is open, if the top splash is anything other
        /// than the sync screen, or if a part button was clicked.
        /// </summary>
        void onAnyPressed ()
        {
            if (upgradeMenuSplash.IsActive) {

                if (upgradeMenuSplash.IsPressed) {
        
                    return;
                }

                var splashController = SplashController.Instance;
                var splash = splashController.GetTopSplash ();

                if (splash != null)
                    Debug.Log ("BuildAreaUIView.onAnyPressed : TopSplashName : " + splash.name);

                if (splashController.CountOfOpenedSplases > 1)
                    return;

                if (splash != null && splash.splashName != SplashController.SplashNames.SplashSyncScreen) {
                        return;
                }

                if (!partButtons.Values.Any (x => x.IsClicked)) {
                    upgradeMenuSplash.DisableMenu();
                    if (scrollablePartZoneController.enabled) {
                        var visibleLength = scrollablePartZoneController.VisibleAreaLength;
                        var contentLength = scrollablePartZoneController.ContentLength;
                        // Clamps the strip back into its scroll range, undoing any shift made for
                        // the menu. For example, a visible length of 15 and a content length of 20
                        // keeps x between -5 and 0.
                        partsZoneTr.localPosition = Vector3.right * Mathf.Clamp(partsZoneTr.localPosition.x, visibleLength - contentLength, 0);
                    } else {
                        partsZoneTr.position = new Vector3 (Camera.main.transform.position.x - partZoneLength / 2f + btnPartPref.Width / 2f, partsZoneTr.position.y, partsZoneTr.position.z);
                    }
                }
            }
        }

        #endregion

        #region Generation

        /// <summary>
        /// Stores the counts from the game mode. When they are the same dictionary instance as the
        /// user inventory, live inventory counts are used. Removing before adding keeps the
        /// inventory handler from being subscribed twice.
        /// </summary>
        void partButtonInstantiate (Dictionary<CoreDataShop.PartType, int> btnForInstance)
        {
            missionParts = btnForInstance;

            if(missionParts == null)
                return;

            if (missionParts == RoverPart.GamePartData.UserParts) {
                canUseUserParts = true;
                RoverPart.GamePartData.UserPartsChanged -= userPartChanged;
                RoverPart.GamePartData.UserPartsChanged += userPartChanged;
            }

            // Positions start after the service buttons and advance only for buttons actually
            // created, so the strip has no gaps. For example, 2 service buttons and counts 2, 0, 1
            // give positions 2 and 3, then a total of 4.
            var serviceBtnsCount = staticServiceBtns.Length;

            var partTypeCopy = missionParts.Keys.ToList ();
            foreach (var partType in partTypeCopy) {
                int partCount;

                if (canUseUserParts)
                    partCount = RoverPart.GamePartData.GetCountOfPart (partType);
                else
                    partCount = missionParts [partType];

                // Types with no parts get no button unless the game mode says to create them
                // anyway.
                if (partCount <= 0 && !CoreData.gameMode.InitPartBtnAnyway)
                    continue;

                instantiatePartBtn (partType, partCount, serviceBtnsCount++);
            }

            changePartZonePosition (serviceBtnsCount);
        }



        /// <summary>
        /// Creates one strip button at x = pitch × index. For example, width 1.2, border 0.1 and
        /// index 3 give 3.9. The button is flagged if the current level excludes the type from
        /// upgrades.
        /// </summary>
        void instantiatePartBtn (CoreDataShop.PartType partType, int countPart, int countBtn)
        {
            var excludePartTypes = CoreData.CurrentLevel.ExcludeParts;
            var isExcludeFromUpgrade = excludePartTypes.Contains (partType);

            var partBtn = (BtnPart)Instantiate (btnPartPref);

            partBtn.elementTransform.parent = partsZoneTr;

            partBtn.elementTransform.localPosition = new Vector3 ((partBtn.Width + partBtn.Border) * countBtn, 0, 0);

            partBtn.transform.localScale = ScalePresets.NORMAL;

            partBtn.SetType (partType, isExcludeFromUpgrade);
            partBtn.countOfParts = countPart - roverDataModel.GetCountOfUsedPart (partType);

            partBtn.isDown += dndOnElementBtn;
            partBtn.isClick += clickOnElementBtn;

            partButtons.Add (partType, partBtn);
        }

        /// <summary>
        /// Sets the unscaled strip length, then moves the strip left by half of its zoomed length
        /// and right by half a button width, which centers it. updatePartZone then scales the
        /// length and chooses fixed or scrolling layout.
        /// </summary>
        void changePartZonePosition(int countOfPart)
        {
            partZoneLength = (btnPartPref.Width + btnPartPref.Border) * countOfPart;
            partsZoneTr.localPosition = new Vector3(-((btnPartPref.Width + btnPartPref.Border) * (1 + ScalePresets.ZOOM_0_1.x)) * ((countOfPart) / 2f) + btnPartPref.Width / 2f, partsZoneTr.localPosition.y, partsZoneTr.localPosition.z);
            updatePartZone ();
        }

        /// <summary>
        /// Converts the screen width from pixels to world units. Because changePartZonePosition
        /// resets partZoneLength before each call, the zoom multiplication below doesn't pile up
        /// across calls.
        /// </summary>
        void updatePartZone()
        {
            var screenWidth = CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor);

            partZoneLength = partZoneLength * (1 + ScalePresets.ZOOM_0_1.x);

            // If the zoomed strip fits on screen, scrolling is turned off and the tutorial sprites
            // use the narrow-layout x positions.
            if (partZoneLength < screenWidth) {
                scrollablePartZoneController.enabled = false;

                tutorialSpriteUpdPosition.transform.localPosition = new Vector3(6.0f, tutorialSpriteUpdPosition.transform.localPosition.y, tutorialSpriteUpdPosition.transform.localPosition.z);
                tutorialSpriteDnDPosition.transform.localPosition = new Vector3(4.0f, tutorialSpriteDnDPosition.transform.localPosition.y, tutorialSpriteDnDPosition.transform.localPosition.z);

            } else {
                scrollablePartZoneController.enabled = true;

                tutorialSpriteUpdPosition.transform.localPosition = new Vector3(8.2f, tutorialSpriteUpdPosition.transform.localPosition.y, tutorialSpriteUpdPosition.transform.localPosition.z);
                tutorialSpriteDnDPosition.transform.localPosition = new Vector3(6.0f, tutorialSpriteDnDPosition.transform.localPosition.y, tutorialSpriteDnDPosition.transform.localPosition.z);

                // In scrolling mode, half a button plus a border (zoomed) is cut from the visible
                // length and added to the content offset. The content length gets a 0.1 margin.
                var partOffset = (btnPartPref.Width / 2f + btnPartPref.Border) * (1 + ScalePresets.ZOOM_0_1.x);

                scrollablePartZoneController.VisibleAreaLength = screenWidth - partOffset;
                scrollablePartZoneController.ContentLength = partZoneLength + 0.1f;
                partZoneControllerAnchor.AnchorPoint = tk2dBaseSprite.Anchor.LowerLeft;
                trScrollingContentOffset.localPosition = new Vector3(trScrollingContentOffsetLocalPositionX + partOffset + serviceButtonsXOffset, trScrollingContentOffset.localPosition.y, trScrollingContentOffset.localPosition.z);

                // The scroll collider is sized to twice ScreenWidth / PixelsPerMeter, scaled by
                // CameraZoomFactor, and one button high.
                scrollAreaCollider.size = new Vector3 (CameraConfig.CameraZoomFactor * CameraConfig.ScreenWidth / CameraConfig.PixelsPerMeter * 2, btnPartPref.Height, 0.05f);
            }

        }

        /// <summary>
        /// Refreshes a button's count after an inventory change. If the type has no button, one is
        /// appended only when the game mode allows it. The index after the increment becomes the
        /// new total: 2 service buttons and 3 part buttons give index 5 and a total of 6.
        /// </summary>
        void updatePartBtn (CoreDataShop.PartType partType)
        {
            int partCount;

            if (canUseUserParts)
                partCount = RoverPart.GamePartData.GetCountOfPart (partType);
            else
                partCount = missionParts [partType];

            if (!partButtons.ContainsKey (partType)) {
                if (!CoreData.gameMode.CanAppendPartBtn)
                    return;

                var serviceBtnsCount = staticServiceBtns.Length;
                var countBtn = partButtons.Count + serviceBtnsCount;

                instantiatePartBtn (partType, partCount, countBtn++);
                changePartZonePosition( countBtn );
            } else {
                partButtons [partType].countOfParts = partCount - roverDataModel.GetCountOfUsedPart (partType);
            }
        }

        // Constructioning zone
        public void generateCoustructionZone ()
        {
            // Instantiate
            for (int i = 0; i < constrZoneHeight; i++)
                for (int j = 0; j < constrZoneWidth; j++) {
                    var btn = (BtnPartSlot)Instantiate (btnPartSlotPref);

                    btn.elementTransform.parent = constructionZoneTr;
                    
                    // Columns are centered on j − 5 and offset by 0.5, so they span −5 to +4
                    // pitches. Rows stack upward by i. For example, j = 0 sits 5 pitches left of
                    // center, plus 0.5.
                    btn.elementTransform.localPosition = new Vector3 ((btn.Width + btn.Border) * (float)(j - System.Math.Floor (constrZoneWidth / 2d)) + 0.5f, (btn.Height + btn.Border) * i, 0);
                    
                    // Init receives the row and column, which the handlers read back as PosI and
                    // PosJ.
                    btn.Init (i, j);

                    btn.isDown += clickDownOnSlotBtn;
                    btn.isClick += clickClickOnSlotBtn;

                    constructionZoneView [i, j] = btn;
                }

            // The zoom is applied only after every cell exists.
            scaleConstructionZone (true);
        }

        /// <summary>
        /// Toggles the zoom preset on the construction zone and the strip. Zooming in adds ZOOM_0_1
        /// to the scale and moves the zone down. Zooming out reverses both. A call that asks for
        /// the state already applied returns without changes.
        /// </summary>
        void scaleConstructionZone (bool needScale)
        {
            var scaleDirection = 1;
            if (needScale && !wasScale)
                wasScale = true;
            else if (!needScale && wasScale) {
                scaleDirection = -1;
                wasScale = false;
            }
            else
                return;
            constructionZoneTr.localScale += scaleDirection * ScalePresets.ZOOM_0_1;
            constructionZoneTr.transform.localPosition -= (scaleDirection * (new Vector3 (0.0f, constructionZoneOffeset, 0.0f)));

            partsZoneTr.localScale += scaleDirection * ScalePresets.ZOOM_0_1;
        }

        #endregion

        #region DnD

        void dragAndDropPart ()
        {
            // With more than one touch, the frame is skipped entirely, including a release.
            if (Input.touchCount > 1)
                return;

            if (dnd) {
                dndMove ();
            }
        

            if (Input.GetMouseButtonUp (0) && dnd) {
                dndDrop ();
            }
        }

        void dndMove()
        {
            var touchPos = GetMousePosition;

            if (Physics.Raycast (Camera.main.ScreenPointToRay (touchPos), out hit, rayDistance, partSlotLayerMask)) {
                // Instantiated copies carry the prefab's name, so the name check accepts only slot
                // buttons. On a hit the proxy snaps to the slot center and keeps its z.
                if (hit.collider.name.Contains ( btnPartSlotPref.name ) ) {
                    dndObject.GlobalPosition = new Vector3 (hit.collider.transform.position.x, hit.collider.transform.position.y, dndObject.GlobalPosition.z);
                    return;
                }
            }

            // When no slot is hit, the proxy follows the pointer in world space.
            var dndWorldPosition = Camera.main.ScreenToWorldPoint(touchPos);
            dndObject.GlobalPosition = new Vector3 ( dndWorldPosition.x, dndWorldPosition.y, dndObject.elementTransform.position.z);
        }

        void dndDrop ()
        {
            // The drag ends before any outcome is decided, so no later LateUpdate moves the proxy.
            dnd = false;

            if (Physics.Raycast (Camera.main.ScreenPointToRay (GetMousePosition), out hit, rayDistance, partSlotLayerMask) && hit.collider.name.Contains ( btnPartSlotPref.name ) ) {
                var btnPartSlot = hit.collider.transform.GetComponent<BtnPartSlot> ();
                if (btnPartSlot == null)
                    return;

                // The game mode can refuse a drop. The part then returns to its button.
                if( !CoreData.gameMode.CanDndDrop( btnPartSlot, dndObject ))
                {
                    hideDndObject ();
                    return;
                }

                if (!roverDataModel.CanPastePartToSlot (btnPartSlot, dndObject)) {
                    // A cabin that came from the grid goes back to its origin cell. Any other part
                    // flies back to the strip.
                    if (dndObject.CurrntPartType == CoreDataShop.PartType.cabin && tmpPartSlot != null) {
                        roverDataModel.PastePartToSlot (tmpPartSlot, dndObject);
                        dndObject.Hide ();
                    }
                    else {
                        hideDndObject ();
                    }

                    UpdateCenterOfMass ();
                    return;
                }

                // The slot's previous type and the proxy's rotation are saved before pasting. On
                // success the proxy takes the displaced type, moves to the slot, and
                // hideDndObject(false) carries that part back to its button.
                var tmpType = btnPartSlot.CurrentPartType;
                var tmpRotatePosition = dndObject.GetRotatePosition;

                if (roverDataModel.PastePartToSlot (btnPartSlot, dndObject)) {
                    dndObject.SetType ( tmpType, tmpRotatePosition);
                    dndObject.GlobalPosition = new Vector3 ( btnPartSlot.elementTransform.position.x, btnPartSlot.elementTransform.position.y, btnPartSlot.elementTransform.position.z );

                    hideDndObject (false);
                } else {
                    dndObject.Hide ();
                }
            } else {
                // The drop landed off the grid: a cabin goes back to its origin, and any other
                // part returns to the strip.
                if (dndObject.CurrntPartType == CoreDataShop.PartType.cabin && tmpPartSlot != null) {
                    roverDataModel.PastePartToSlot (tmpPartSlot, dndObject);
                    dndObject.Hide ();
                }
                else {
                    hideDndObject ();
                }
            }

            UpdateCenterOfMass ();
        }

        /// <summary>
        /// Gives the carried part back to the model and animates it to its button. If the type has
        /// no button, nothing is returned and the proxy is left as it is.
        /// </summary>
        void hideDndObject(bool needClone = true, bool needAnimated = true)
        {
            BtnPart currentBtnPart = null;

            if (partButtons.ContainsKey (dndObject.CurrntPartType))
                currentBtnPart = partButtons [dndObject.CurrntPartType];
            else
                return;
            
            roverDataModel.ReturnPart ( dndObject.CurrntPartType );

            UpdateCenterOfMass ();


            var pos = dndObject.transform.position;

            // Animation is skipped when the proxy is at least one screen width (or height), in
            // world units, from the origin on either axis.
            if (System.Math.Abs(pos.x) >= CameraConfig.ScreenWidth / CameraConfig.PixelsPerMeter || System.Math.Abs(dndObject.transform.position.y) >= CameraConfig.ScreenHeight / CameraConfig.PixelsPerMeter)
                needAnimated = false;

            if (needAnimated) {
                // With needClone, the flight proxy copies dndObject and flies back while dndObject
                // hides at once. Otherwise dndObject animates itself and hides when the move
                // completes.
                if (needClone) {
                    dndFlightObject.Show ();
                    dndFlightObject.GlobalPosition = dndObject.GlobalPosition;
                    dndFlightObject.SetType ( dndObject.CurrntPartType, dndObject.GetRotatePosition);

                    dndFlightObjectMotionTweener = dndFlightObject.elementTransform.DOMove ( currentBtnPart.elementTransform.position, returnPartTime).SetEase(Ease.InOutBack).OnComplete(()=>dndFlightObject.Hide());
                    dndFlightObjectRotationTweener = dndFlightObject.elementTransform.DORotate (new Vector3 (0.0f, 0.0f, 0.0f), returnPartTime).SetEase(Ease.OutSine);

                    dndObject.Hide ();
                } else {
                    dndObjectMotionTweener = dndObject.elementTransform.DOMove ( currentBtnPart.elementTransform.position, returnPartTime).SetEase(Ease.InOutBack).OnComplete(()=>dndObject.Hide());
                    dndObjectRotationTweener = dndObject.elementTransform.DORotate (new Vector3 (0.0f, 0.0f, 0.0f), returnPartTime).SetEase(Ease.OutSine);
                }
            } else {
                dndObject.Hide ();
                dndFlightObject.Hide ();
            }

        }
        #endregion
    }
}
