/*
 * Text tooltip for an on/off button that appends an on or off word to its description and keeps
 * that word in step with the button. Start copies the button's state, writes the text and
 * subscribes to OnStateChanged, and OnDestroy unsubscribes. Showing rebuilds the text and plays
 * the same zoom-in tween as TextTooltip.
 */
using DG.Tweening;
using UnityEngine;


namespace RC.UI
{
    /// <summary>
    /// Класс для туллтипов с выключателями.
    /// Как правило выключатели + текст с описанием действия, что это
    /// </summary>
    public class TextOnOffTooltip : TextTooltip
    {
        #region datafields
        [SerializeField]
        private BtnOnOff buttonOnOff;

        private string OnString;
        private string OffString;

        /// <summary>
        /// Состояние выключателя
        /// </summary>
        protected bool cachedEnabled = false;
        #endregion

        #region methods
        protected override void Start()
        {
            base.Start();
            // The state is seeded from the button before subscribing, so the first text already
            // matches the button's current state.
            cachedEnabled = buttonOnOff.stateOn;
          
			updateTextMesh();
			buttonOnOff.OnStateChanged += onButtonStateChange;
        }


        protected override void OnDestroy()
        {
            buttonOnOff.OnStateChanged -= onButtonStateChange;
            base.OnDestroy();
        }

        /// <summary>
        /// Состояние выключателя
        /// </summary>
        /// <value>true - on/false - off</value>
        public bool Enabled
        {
            get 
            { 
                return cachedEnabled; 
            }
            set
            {
                // The rebuild is skipped when the state has not changed, so repeated identical
                // notifications do nothing.
                if (cachedEnabled != value)
                {
                    cachedEnabled = value;
                    updateTextMesh();
                }
            }
        }

        /// <summary>
        /// Переопределено свойство. Описание выключателя, назначение кнопки
        /// </summary>
        /// <value>Описание назначения выключателя</value>
        public override string TooltipText
        {
            get
            {
                return base.TooltipText;
            }
            set
            {
                // When translation is on and a key is set, the next read of the base TooltipText
                // replaces this value with the translated string.
                cachedText = value;
                updateTextMesh();
            }
        }

        protected override void ShowTooltipAction(Transform parentTransform)
        {
            tooltipMesh.text = TooltipText + " " + (!cachedEnabled ? TextPresets.Get(TextPresets.OFF) : TextPresets.Get(TextPresets.ON));
            tooltipTransform.DOLocalMove(Vector3.zero, tweenDuration).SetAutoKill().From();
            tooltipTransform.DOScale(0.0f, tweenDuration).SetAutoKill().From();
        }

		private void onButtonStateChange(bool newState)
		{
            Enabled = newState;
		}
		
		private void updateTextMesh()
		{
            // This passes the ON/OFF key itself into GetFormat, while ShowTooltipAction passes the
            // string resolved by TextPresets.Get.
            tooltipMesh.text = TextPresets.GetFormat(TooltipText + " {0}", new string[]{ (!cachedEnabled ? TextPresets.OFF : TextPresets.ON)});
		}

		private void ChangedLanguage(LanguageCode code)
		{
			updateTextMesh();
		}
        #endregion
    }
}
