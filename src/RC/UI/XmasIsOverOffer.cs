using RC.DataItem;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Told once after the Xmas event ends: the end is noted when it is found (the event was
	/// active on the last run) and shown by the menu's offer chain.
	/// </summary>
	public class XmasIsOverOffer : SplashBase
	{
		private const string PENDING_KEY = "Xmas2016_IsOverOfferPending";

		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private SimpleBtn btnOk;

		/// <summary>
		/// SpecialEventItem.OnEventJustEnded of the Xmas event.
		/// </summary>
		public static void Xmas2016OnEventJustEnded(SpecialEventItem specialEventItem, bool wasActive)
		{
			if (wasActive)
			{
				PlayerPrefs.SetInt(PENDING_KEY, 1);
			}
		}

		/// <summary>
		/// Opens the offer if the event's end was not told yet; true if shown.
		/// </summary>
		public static bool ShowXmasIsOverOffer()
		{
			if (PlayerPrefs.GetInt(PENDING_KEY, 0) != 1 || SplashController.Instance == null || SplashController.Instance.xmasIsOverOffer == null)
			{
				return false;
			}
			PlayerPrefs.DeleteKey(PENDING_KEY);
			SplashController.Instance.xmasIsOverOffer.OpenSplash();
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
			btnOk.OnButtonClick += btnOkClick;
			titleText.setText(TextPresets.Get(TextPresets.Santa_flew_away));
			messageText.text = TextPresets.Get(TextPresets.XMAS2016_SANTA_FLEW_AWAY);
			btnOk.SetText(TextPresets.Get(TextPresets.OK), 0.65f);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnOk.OnButtonClick -= btnOkClick;
		}

		private void btnOkClick(object sender)
		{
			CloseSplash();
		}
	}
}
