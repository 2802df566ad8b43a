using System;
using RC.Currency;
using UnityEngine;

namespace RC2
{
	/// <summary>
	/// Balance of one currency with a "+" (buy) icon; a tap raises OnClick.
	/// </summary>
	public class MoneyBar : MonoBehaviour
	{
		[SerializeField]
		private CurrencyType currencyType = CurrencyType.CRYSTALS;
		[SerializeField]
		private tk2dTextMesh balanceText;
		[SerializeField]
		private GameObject plusIcon;
		[SerializeField]
		private tk2dUIItem uiItem;

		/// <summary>
		/// Starts as an empty action so a tap with no listener is harmless; click still checks for
		/// null, since a caller may assign it.
		/// </summary>
		public Action OnClick = () => { };

		private Currency currency;

		private void Awake()
		{
			if (uiItem == null)
			{
				uiItem = GetComponent<tk2dUIItem>();
			}
		}

		private void OnEnable()
		{
			currency = CurrencyManager.GetCurrency(currencyType);
			currency.onBalanceChange += updateBalance;
			if (uiItem != null)
			{
				uiItem.OnClick += click;
			}
			// Shown at once, because balance changes made while the bar was disabled were not
			// heard.
			updateBalance();
		}

		private void OnDisable()
		{
			if (currency != null)
			{
				currency.onBalanceChange -= updateBalance;
			}
			if (uiItem != null)
			{
				uiItem.OnClick -= click;
			}
		}

		public void disablePlusIcon()
		{
			if (plusIcon != null) plusIcon.SetActive(false);
		}

		public void enablePlusIcon()
		{
			if (plusIcon != null) plusIcon.SetActive(true);
		}

		private void updateBalance()
		{
			if (balanceText != null)
			{
				balanceText.text = TextFormatter.FormatNumber(currency.Balance);
			}
		}

		private void click()
		{
			if (OnClick != null)
			{
				OnClick();
			}
		}
	}
}
