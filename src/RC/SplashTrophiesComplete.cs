using RC.DataItem;
using UnityEngine;

namespace RC
{
	/// <summary>
	/// A claimed trophy: its icon and name, done, and a note that its parts and clothes are in
	/// the constructor.
	/// </summary>
	public class SplashTrophiesComplete : UI.SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dSprite iconSprite;
		[SerializeField]
		private tk2dTextMesh stateText;
		[SerializeField]
		private tk2dTextMesh infoText;
		[SerializeField]
		private UI.SimpleBtn btnOk;

		protected override void Awake()
		{
			base.Awake();
			// The dialog starts hidden until opened.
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

		public void SetContent(int trophyId)
		{
			TrophyData trophy;
			// An unknown id leaves whatever the dialog showed before.
			if (!CoreDataShop.AllTrophies.TryGetValue(trophyId, out trophy))
			{
				return;
			}
			titleText.setText(TextPresets.Get(trophy.LocalizationCodeName));
			// The trophy id doubles as its sprite id.
			iconSprite.SetSprite(trophy.ID);
			stateText.text = TextPresets.Get(TextPresets.Done);
			infoText.text = TextPresets.Get(TextPresets.Items_added_to_the_constructor);
			// The button text is set with the content, not in OnEnable.
			btnOk.SetText(TextPresets.Get(TextPresets.OK), 0.65f);
		}

		private void btnOkClick(object sender)
		{
			CloseSplash();
		}
	}
}
