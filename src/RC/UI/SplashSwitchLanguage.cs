using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Language picker from the settings menu: one button per language of the localization
	/// package, the current one dimmed. A choice switches the language (the texts follow through
	/// Language.OnSwitchLanguage), refreshes the settings menu and closes the picker.
	/// </summary>
	public class SplashSwitchLanguage : SplashBase
	{
		[SerializeField]
		private SimpleBtn languageBtnPrefab;
		[SerializeField]
		private Transform content;
		[SerializeField]
		private float buttonsSpacing = 0.1f;
		[SerializeField]
		private SimpleBtn btnClose;

		/// <summary>
		/// Labels in the language itself; codes without one show the code.
		/// </summary>
		private static readonly Dictionary<LanguageCode, string> nativeNames = new Dictionary<LanguageCode, string>
		{
			{ LanguageCode.EN, "English" },
			{ LanguageCode.JA, "日本語" },
			{ LanguageCode.KO, "한국어" },
			{ LanguageCode.ZH_CN, "简体中文" },
		};

		private readonly Dictionary<SimpleBtn, LanguageCode> buttons = new Dictionary<SimpleBtn, LanguageCode>();

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (buttons.Count == 0)
			{
				createButtons();
			}
			LanguageCode current = Language.CurrentLanguage();
			foreach (KeyValuePair<SimpleBtn, LanguageCode> pair in buttons)
			{
				pair.Key.OnButtonClick += languageBtnClick;
				if (pair.Key.firstSprite != null)
				{
					pair.Key.firstSprite.color = pair.Value == current ? ColorPresets.TRANSPARENT_0_5 : ColorPresets.NORMAL;
				}
			}
			btnClose.OnButtonClick += btnCloseClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			foreach (SimpleBtn button in buttons.Keys)
			{
				button.OnButtonClick -= languageBtnClick;
			}
			btnClose.OnButtonClick -= btnCloseClick;
		}

		/// <summary>
		/// A column of buttons, top down.
		/// </summary>
		private void createButtons()
		{
			int i = 0;
			foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
			{
				SimpleBtn button = Instantiate(languageBtnPrefab);
				button.transform.parent = content;
				button.gameObject.SetActive(true);
				button.name = "Language_" + code;
				button.transform.localPosition = new Vector3(0f, -i * (button.Height + buttonsSpacing), 0f);
				string label;
				button.SetText(nativeNames.TryGetValue(code, out label) ? label : code.ToString(), 0.65f);
				buttons.Add(button, code);
				i++;
			}
		}

		private void languageBtnClick(object sender)
		{
			LanguageCode code;
			SimpleBtn button = sender as SimpleBtn;
			if (button == null || !buttons.TryGetValue(button, out code))
			{
				return;
			}
			if (code != Language.CurrentLanguage())
			{
				Language.SwitchLanguage(code);
				RC2.Settings.UpdateSettingMenu();
			}
			CloseSplash();
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
