using RC.DataItem;
using UnityEngine;

namespace RC
{
	/// <summary>
	/// Shows what an applied coupon gave. Coupon.Apply has already credited the reward, so this
	/// splash only shows it. A coupon that comes while the splash can't open waits for the menu's
	/// offer chain (ShowOffer).
	/// </summary>
	public class SplashCouponReward : UI.SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh rewardText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private UI.SimpleBtn btnOk;

		private static Coupon pendingCoupon;

		/// <summary>
		/// The coupon whose reward to show; shown at once when possible.
		/// </summary>
		public static Coupon ActiveCoupon
		{
			set
			{
				pendingCoupon = value;
				ShowOffer();
			}
		}

		/// <summary>
		/// Opens the waiting coupon's reward, true if it was shown.
		/// </summary>
		public static bool ShowOffer()
		{
			SplashController controller = SplashController.Instance;
			if (pendingCoupon == null || controller == null || controller.splashCouponReward == null)
			{
				return false;
			}
			Coupon coupon = pendingCoupon;
			pendingCoupon = null;
			controller.splashCouponReward.show(coupon);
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
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnOk.OnButtonClick -= btnOkClick;
		}

		private void show(Coupon coupon)
		{
			titleText.setText(TextPresets.Get(TextPresets.Congratulations));
			messageText.text = TextPresets.Get(coupon.Message);
			rewardText.text = coupon.CouponData != null ? coupon.CouponData.FormattedValue : string.Empty;
			btnOk.SetText(TextPresets.Get(TextPresets.OK), 0.65f);
			OpenSplash();
		}

		private void btnOkClick(object sender)
		{
			CloseSplash();
		}
	}
}
