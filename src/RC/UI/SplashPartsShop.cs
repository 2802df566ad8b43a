/*
 * Runs the parts shop as a horizontally scrolling row of part cards. The cards are built once, on
 * the first SortShopContentByType call, from every shop-listed part that is not locked. Each call
 * then hides all cards and lays out only those of the chosen category, starting from x = 0. Start
 * sizes the scroll collider and shifts the content origin, and that offset also feeds the
 * content-length sum, so filtering is meant to follow Start. Card clicks go through buyAction to
 * CurrencyManager, whose callback buyPart records the part and flags the one-time shop tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RC.Currency;
using RC.RoverPart;

namespace RC.UI {
	public class SplashPartsShop : SplashShopBase {

		[SerializeField]
		PlaneGetEquipment planeGetEquipmentPref;

		[SerializeField]
		PartManager partManager;

		[SerializeField]
		Transform trAnchorLoverLeft;

		[SerializeField]
		Transform trAnchorMiddleLeft;

		[SerializeField]
		Transform trAnchorUpperRight;

		[SerializeField]
		Transform trScrollingContent;

		[SerializeField]
		Transform trScrollingContentOffset;

		[SerializeField]
		tk2dUIScrollableArea scrollableAreaController;

		[SerializeField]
		BoxCollider scrollAreaCollider;

		[SerializeField]
		tk2dUIItem btnReturn;

		/// <summary>
		/// Set once the cards exist, so instantiateShopContent runs only once.
		/// </summary>
		bool isInited;

		/// <summary>
		/// Used as it stands until configurateDefaultPositionOfElement replaces it with half a card
		/// width plus one border, e.g. Width 4 and Border 0.2 give 2.2.
		/// </summary>
		float scrollingContentOffset = 2.1f;

		List<PlaneGetEquipment> allPlane = new List<PlaneGetEquipment>();

		protected override void Awake() {
			base.Awake();
			gameObject.SetActive (false);
		}

		protected override void OnEnable() {
			btnReturn.OnRelease += returnBtnClick;

			if (shopButtonContainer != null) {
				shopButtonContainer.SetActive(true);
			}

			foreach(var plane in allPlane) {
				plane.SetFrontSide();
				plane.UpdateContent(plane.partType);
			}
		}

		protected override void Start() {
			base.Start();
			configurateDefaultPositionOfElement();
		}

		protected override void Update() {
			base.Update ();
		}

		protected override void OnDisable() {
			btnReturn.OnRelease -= returnBtnClick;

			// This override does not call the base OnDisable, so the tutorial check is made here
			// directly.
			ShowShopTutorial ();

			foreach (var plane in allPlane) {
				plane.UpdateNewLabel();
			}

			if (shopButtonContainer != null) {
				shopButtonContainer.SetActive(false);
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			foreach(var plane in allPlane) {
				plane.BtnClick -= buyAction;
			}
		}


		void configurateDefaultPositionOfElement() {
			scrollingContentOffset = (planeGetEquipmentPref.Width / 2) + planeGetEquipmentPref.Border;

			// Adds to the current position instead of setting it, so running this twice would
			// shift the row twice; Start calls it once.
			trScrollingContentOffset.localPosition =
				new Vector3(
					trScrollingContentOffset.localPosition.x + scrollingContentOffset,
					trScrollingContentOffset.localPosition.y,
					trScrollingContentOffset.localPosition.z) + CameraConfig.GetDeviceOffset;

			// The width is the screen width in world units, e.g. 1920 px / (zoom 2 × 100 px per
			// unit) = 9.6, and the height matches one card.
			scrollAreaCollider.size = new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), planeGetEquipmentPref.Height, 0.05f);

			// Only the center's x changes, to the negated x of the middle-left anchor; y and z
			// keep their current values.
			scrollAreaCollider.center = new Vector3(-trAnchorMiddleLeft.localPosition.x, scrollAreaCollider.center.y, scrollAreaCollider.center.z);
		}

		void instantiateShopContent() {
			// Flattens every part that has a shop entry from every group into one list, sorted by
			// shop position before filtering.
			List<CoreDataShop.PartType> badParts = new List <CoreDataShop.PartType>();

			foreach (var part in GamePartData.AllParts) {
				foreach (var item in part.Value) {
					if (CoreDataShop.AllParts.ContainsKey(item)) {
						badParts.Add(item);
					}
				}
			}

			// Ascending InShopPosition decides the order the cards are created in, and so the
			// order they appear in after filtering.
			badParts.Sort((CoreDataShop.PartType firstPair, CoreDataShop.PartType nextPair) => {
				return CoreDataShop.AllParts[firstPair].InShopPosition.CompareTo(CoreDataShop.AllParts[nextPair].InShopPosition);
			});

			float yOffset = 0;
			var orderIndex = 0;

			foreach (var item in badParts) {
				// Locked parts get no card at all.
				if (CoreDataShop.IsLockedPart (item)) {
					continue;
				}

				PlaneGetEquipment planeGetEquipment = Instantiate(planeGetEquipmentPref);

				planeGetEquipment.transform.parent = trScrollingContent;
				// This position is provisional, because SortShopContentByType lays out the visible
				// cards again.
				planeGetEquipment.transform.localPosition = new Vector3(orderIndex * planeGetEquipment.TotalWidth, 0, 0);

				// Wheel and Box map to their own tabs, and every other category falls into utils.
				switch (CoreDataShop.AllParts[item].Category) {
				case CoreDataShop.PartCategory.Wheel:
					planeGetEquipment.category = PlaneGetEquipment.PlaneCategory.wheels;
					break;
				case CoreDataShop.PartCategory.Box:
					planeGetEquipment.category = PlaneGetEquipment.PlaneCategory.frames;
					break;
				default:
					planeGetEquipment.category = PlaneGetEquipment.PlaneCategory.utils;
					break;
				}

				planeGetEquipment.SetContent (item);
				planeGetEquipment.BtnClick += buyAction;
				planeGetEquipment.SetFrontSide ();
				// Cards stay hidden until a category filter turns them on.
				planeGetEquipment.gameObject.SetActive(false);
				allPlane.Add(planeGetEquipment);

				yOffset += planeGetEquipment.TotalWidth;
				orderIndex++;
			}

			yOffset -= scrollingContentOffset - ((planeGetEquipmentPref.Width / 2) + (2 * planeGetEquipmentPref.Border));
			scrollableAreaController.VisibleAreaLength = CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor);
			isInited = true;
		}

		public void SortShopContentByType(PlaneGetEquipment.PlaneCategory category) {
			
			if (!isInited) {
				instantiateShopContent();
			}

			var orderIndex = 0;
			float yOffset = 0;
			// Reset before the layout, then set to the real length at the end.
			scrollableAreaController.ContentLength = yOffset;

			for(int i = 0; i < allPlane.Count; i++) {
				PlaneGetEquipment plane = allPlane[i];
				// Hiding every card first makes the previous category's cards disappear even when
				// the new category has no cards.
				plane.gameObject.SetActive(false);
			}

			IEnumerable<PlaneGetEquipment> planes = allPlane.Where(_pln => _pln.category == category);

			foreach(var plane in planes) {
				plane.gameObject.SetActive(true);
				plane.transform.parent = trScrollingContent;
				// Matching cards are packed left to right in sorted order, each TotalWidth apart,
				// so no gaps are left where other categories' cards were.
				plane.transform.localPosition = new Vector3(orderIndex * plane.TotalWidth, 0, 0);

				yOffset += plane.TotalWidth;
				orderIndex++;
			}

			// After Start the subtracted term is (W/2 + B) − (W/2 + 2B) = −B, so this adds one
			// border; e.g. three cards of TotalWidth 4.4 with Border 0.2 give 13.2 + 0.2 = 13.4.
			yOffset -= scrollingContentOffset - ((planeGetEquipmentPref.Width / 2) + (2 * planeGetEquipmentPref.Border));
			scrollableAreaController.VisibleAreaLength = CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor);
			// The device offset's x is added because configurateDefaultPositionOfElement shifted
			// the content origin by the same offset.
			scrollableAreaController.ContentLength = yOffset + CameraConfig.GetDeviceOffset.x;
		}

		void buyAction(System.Object sender, System.EventArgs e) {
			PlaneGetEquipment targetPlane = (PlaneGetEquipment)sender;

			// Once the last part of this type is owned, clicks are ignored and the card is not
			// refreshed.
			if(CoreDataShop.IsLastPartPurchased(targetPlane.partType)) {
				return;
			}

			PlaneGetEquipment.PlaneState currentState = targetPlane.planeState;
			// Only a card in the normal state starts a purchase; in any other state the card is
			// just refreshed below.
			switch (currentState) {
			case PlaneGetEquipment.PlaneState.normal:
				// buyPart runs as the callback with this card passed back as its sender.
				CurrencyManager.TryBuy(targetPlane.gameCoins, CurrencyManager.REASON_OF_CHANGE.buy_part, targetPlane, buyPart);
				break;
			}

			targetPlane.UpdateContent (targetPlane.partType);
		}

		void buyPart(System.Object sender)
		{
			PlaneGetEquipment targetPlane = (PlaneGetEquipment)sender;
			GamePartData.AddNewPart (targetPlane.partType);

			// The level is read after AddNewPart, so it reports the level just reached.
			SDK.Analytics.Instance.LogEventBuyUpgradeItem ((int)targetPlane.partType, GamePartData.GetPartLevel ((int)targetPlane.partType));

			// Sets the key to 1 only on the first purchase ever; ShowShopTutorial later moves it
			// to 2 when it opens the tutorial.
			if (!PlayerPrefs.HasKey ("IsTutorialBuyNewDetail")) {
				PlayerPrefs.SetInt ("IsTutorialBuyNewDetail", 1);
				firstBuyActionIsValid = true;
			}

			targetPlane.UpdateContent (targetPlane.partType);
		}

		void returnBtnClick()
		{
			base.menuUIItemClick();
		}
	}
}
