using UnityEngine;


namespace RC.UI
{
    /// <summary>
    /// Базовый класс для элементов показывающих туллтипы.
    /// Следит за состоянием туллтипа, да и собственно все
    /// </summary>
    public class BaseTooltip : MonoBehaviour
    {
        #region datafields
        [SerializeField]
        protected Transform tooltipTransform;
        [SerializeField]
        protected bool visible = false;
        #endregion

        #region methods
        protected virtual void Awake()
        {
            
        }


        protected virtual void Start()
        {
            // Syncs the object with the serialized flag so a tooltip saved active in the scene
            // still starts hidden unless visible is set.
            tooltipTransform.gameObject.SetActive(visible);
        }


        protected virtual void OnDestroy()
        {
            
        }

        /// <summary>
        /// Shows the tooltip and calls custom actions which can be overridden in inherited tooltips
        /// </summary>
        /// <param name="parentTransform">Parent's object transform</param>
        public void ShowTooltip(Transform parentTransform)
        {
            if (!visible)
            {
                tooltipTransform.gameObject.SetActive(true);
                visible = true;
                
                ShowTooltipAction(parentTransform);
            }
            
        }
        
        /// <summary>
        /// Hides the tooltip and calls custom actions which can be overridden in inherited tooltips
        /// </summary>
        /// <param name="parentTransform">Parent's object transform</param>
        public void HideTooltip(Transform parentTransform)
        {
            if (visible)
            {
                tooltipTransform.gameObject.SetActive(false);
                visible = false;
                
                HideTooltipAction(parentTransform);
            }
        }

        protected virtual void ShowTooltipAction(Transform parentTransform)
        {
        }


        protected virtual void HideTooltipAction(Transform parentTransform)
        {
        }
        #endregion
    }
}
