using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Question dialog with Yes and No buttons; each caller keeps its own copy (made by
	/// Instantiate) and listens to onYesButtonClick.
	/// </summary>
	public class YesNoMessageBox : SplashBase
	{
		public enum ButtonType
		{
			Yes,
			No
		}

		/// <summary>
		/// Bits of the ShowMessageBox mode: which buttons are shown (3 = both).
		/// </summary>
		private const int MODE_YES = 1;
		private const int MODE_NO = 2;

		[SerializeField]
		private tk2dTextMesh headerText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private tk2dSlicedSprite background;
		[SerializeField]
		private SimpleBtn yesBtn;
		[SerializeField]
		private SimpleBtn noBtn;

		/// <summary>
		/// A plain delegate, so owners can read its invocation list.
		/// </summary>
		public Action onYesButtonClick;
		public Action onNoButtonClick;

		private Vector3 messageScale;
		private bool messageScaleKnown;

		/// <summary>
		/// Makes a copy of the scene's dialog (SplashController.splashYesNoMessageBox) at position
		/// under parent; with no dialog in the scene an empty one is made.
		/// </summary>
		public static new YesNoMessageBox Instantiate(Vector3 position, Transform parent)
		{
			YesNoMessageBox template = SplashController.Instance != null ? SplashController.Instance.splashYesNoMessageBox : null;
			YesNoMessageBox box;
			if (template != null)
			{
				box = UnityEngine.Object.Instantiate(template);
			}
			else
			{
				box = new GameObject("YesNoMessageBox").AddComponent<YesNoMessageBox>();
			}
			box.transform.parent = parent;
			box.transform.position = position;
			box.splashName = SplashController.SplashNames.SplashYesNoMessageBox;
			box.gameObject.SetActive(false);
			return box;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (yesBtn != null) yesBtn.OnButtonClick += yesClick;
			if (noBtn != null) noBtn.OnButtonClick += noClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (yesBtn != null) yesBtn.OnButtonClick -= yesClick;
			if (noBtn != null) noBtn.OnButtonClick -= noClick;
		}

		/// <summary>
		/// Opens the dialog. mode: 1 Yes only, 2 No only, 3 both; buttonTexts overrides the
		/// button labels, header the title, textSize the message size (percent), width the box
		/// width in pixels (0 keeps it).
		/// </summary>
		public void ShowMessageBox(string message, int mode, Dictionary<ButtonType, string> buttonTexts = null, string header = null,
			TextMeshConfigurator.TextSize textSize = TextMeshConfigurator.TextSize.None, int width = 0)
		{
			if (headerText != null)
			{
				headerText.gameObject.SetActive(!string.IsNullOrEmpty(header));
				headerText.text = header ?? string.Empty;
			}
			if (messageText != null)
			{
				messageText.text = message;
				if (!messageScaleKnown)
				{
					messageScale = messageText.scale;
					messageScaleKnown = true;
				}
				float k = textSize == TextMeshConfigurator.TextSize.None ? 1f : (int)textSize / 100f;
				messageText.scale = messageScale * k;
			}
			if (background != null && width > 0)
			{
				background.dimensions = new Vector2(width, background.dimensions.y);
			}
			setButton(yesBtn, (mode & MODE_YES) != 0, buttonTexts, ButtonType.Yes, TextPresets.YES);
			setButton(noBtn, (mode & MODE_NO) != 0, buttonTexts, ButtonType.No, TextPresets.NO);
			OpenSplash();
		}

		private static void setButton(SimpleBtn btn, bool visible, Dictionary<ButtonType, string> texts, ButtonType type, string defaultKey)
		{
			if (btn == null)
			{
				return;
			}
			btn.gameObject.SetActive(visible);
			string text;
			if (texts == null || !texts.TryGetValue(type, out text))
			{
				text = TextPresets.Get(defaultKey);
			}
			btn.SetText(text, 0.65f);
		}

		public override bool AndroindBackButtonPress()
		{
			noClick(null);
			return true;
		}

		protected override void menuUIItemClick()
		{
			noClick(null);
		}

		private void yesClick(object sender)
		{
			CloseSplash();
			if (onYesButtonClick != null)
			{
				onYesButtonClick();
			}
		}

		private void noClick(object sender)
		{
			CloseSplash();
			if (onNoButtonClick != null)
			{
				onNoButtonClick();
			}
		}
	}
}
