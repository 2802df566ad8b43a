/*
 * A two-state button that flips on each click, showing btnFirstSprite when on and btnSecondSprite
 * when off.
 */
using UnityEngine;

namespace RC.UI
{
	public class BtnOnOff : TooltipBtn 
	{
		//Дополнительное событие нажатия кнопки.
		public System.Action<bool> OnStateChanged = (bool state) => {};

		private bool stateOnCache = true;

		//Состояние кнопки.
		public bool stateOn
		{
			get
			{
				return stateOnCache;
			}
			set
			{
				stateOnCache = value;
				setSpriteState();
				// Raised on every assignment, including one that repeats the current value; the
				// default empty handler lets it run with no subscribers.
				OnStateChanged(value);
			}
		}
        
		protected override void Start()
		{
			base.Start();
			// Applies the initial sprites without raising OnStateChanged.
			setSpriteState();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected override void onBtnClick (tk2dUIItem item)
		{
			stateOn = !stateOn;
			sendOnButtonClickEvent(this.gameObject);
		}

		private void setSpriteState()
		{
			btnFirstSprite.gameObject.SetActive(stateOn);
			btnSecondSprite.gameObject.SetActive(!stateOn);
		}
	}
}
