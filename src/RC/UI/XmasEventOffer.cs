using RC2;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// The Xmas event is on: collect the gifts. Shown once a session by the menu's offer chain (or
	/// when the event starts), with an Open button to the event page; from the event's own timer
	/// button it opens without that button.
	/// </summary>
	public class XmasEventOffer : SplashBase
	{
		private static bool shownInSession;

		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private SimpleBtn btnOpen;
		[SerializeField]
		private SimpleBtn btnClose;

		private bool showOpenButtonCache = true;

		public bool showOpenButton
		{
			set
			{
				showOpenButtonCache = value;
				btnOpen.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Opens the offer while the event runs, once a session; true if shown.
		/// </summary>
		public static bool ShowXmasEventOffer()
		{
			if (shownInSession || !CoreDataShop.Xmas2016EventItem.IsActive || SplashController.Instance == null)
			{
				return false;
			}
			XmasEventOffer offer = SplashController.Instance.xmasEventOffer;
			if (offer == null)
			{
				return false;
			}
			shownInSession = true;
			offer.showOpenButton = true;
			offer.OpenSplash();
			return true;
		}

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnOpen.OnButtonClick += btnOpenClick;
			btnClose.OnButtonClick += btnCloseClick;
			titleText.setText(TextPresets.Get(TextPresets.Christmas_event_started));
			messageText.text = TextPresets.Get(TextPresets.Collect_christmas_gifts);
			btnOpen.SetText(TextPresets.Get(TextPresets.Open), 0.65f);
			btnOpen.gameObject.SetActive(showOpenButtonCache);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnOpen.OnButtonClick -= btnOpenClick;
			btnClose.OnButtonClick -= btnCloseClick;
			showOpenButtonCache = true;
		}

		private void btnOpenClick(object sender)
		{
			CloseSplash();
			PageController.MoveToPageByIdFunc(Pages.Id.XmasEvent);
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
