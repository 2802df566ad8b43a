/*
 * Tooltip that shows a tk2dTextMesh description, translated by localization key when
 * needToTranslate is set. Each show refreshes the text from TooltipText and tweens the tooltip in
 * from zero local position and zero scale over tweenDuration seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Класс для туллтипов с описанием назначения какой-либо кнопки или особых примечаний
    /// Как привило туллтипы вызываются при наведении курсора\пальца на кнопку
    /// </summary>
    public class TextTooltip : BaseTooltip
    {
        #region datafields
        [SerializeField]
        protected tk2dTextMesh tooltipMesh;
        [SerializeField]
        protected float tweenDuration = 0.3f;

        [SerializeField]
        private bool needToTranslate = true;

        [SerializeField]
        private string LocalizationKey = "ENTER LOCALISATION KEY";
        #endregion

        #region fields
        /// <summary>
        /// Хэшированное описание (на литерал)
        /// </summary>
        protected string cachedText = string.Empty;
        #endregion

        #region methods
        protected override void Awake()
        {            
        }

        /// <summary>
        /// Текст для показа в туллтипе
        /// </summary>
        /// <value>Как правило язык: EN</value>
        public virtual string TooltipText
        {
            get
            {

				// The placeholder default marks an unset key. In that case the error is logged,
				// translation is skipped, and the cached or mesh text is used instead.
				if (LocalizationKey == "ENTER LOCALISATION KEY")
				{
					Debug.LogError("TextTooltip.TooltipText : Error with tooltip " + gameObject.name + "Enter correct translation key!");
				}
				else
					if (needToTranslate)
				{
					cachedText = Language.Get(LocalizationKey);
				}

                // Falls back to whatever the mesh already shows, so a tooltip with no key still
                // displays its authored text.
                if (cachedText == string.Empty)
                {
                    cachedText = tooltipMesh.text;
                }

                return cachedText;
            }
            set
            {
                cachedText = value;
                tooltipMesh.text = value;
            }
        }

		private void ChangedLanguage(LanguageCode code) 
		{
			tooltipMesh.text = TooltipText;
		}

        protected override void ShowTooltipAction(Transform parentTransform)
        {
            base.ShowTooltipAction(parentTransform);

            tooltipMesh.text = TooltipText;
            // From() plays each tween from the given value back to the current one, so the tooltip
            // grows out of its parent-local origin. SetAutoKill discards the tween when it
            // completes.
            tooltipTransform.DOLocalMove(Vector3.zero, tweenDuration).SetAutoKill().From();
            tooltipTransform.DOScale(0.0f, tweenDuration).SetAutoKill().From();
        }

        protected override void HideTooltipAction(Transform parentTransform)
        {
            base.HideTooltipAction(parentTransform);
            

        }
        #endregion
    }
}
