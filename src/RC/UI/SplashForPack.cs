/*
 * Base splash that scales its content from zero to full size over 0.2 seconds when enabled and
 * back to zero before closing, with each animation switchable; it also keeps a list of planes
 * whose sub-windows can be reset together. Only one tween runs at a time, because assigning a new
 * tween kills the old one.
 */
using UnityEngine;
using DG.Tweening;

namespace RC.UI
{
	/// <summary>
	/// Base class for splashes with planes random or  equipment splash.
	/// </summary>
    public class SplashForPack : SplashBase
    {
        [SerializeField]
        private Transform contentTransform;
		
		public bool EnableOpenAnimation = true;
		public bool EnableColseAnimation = true;
		
        protected System.Collections.Generic.List<PlaneGetEquipment> planes = new System.Collections.Generic.List<PlaneGetEquipment>();
        private Tween splashForPackAnimationCache;

        private Tween splashForPackAnimation
        {
            get 
            { 
                return splashForPackAnimationCache; 
            }
            set
            {
                // Killing the previous tween stops an open and a close from fighting over the
                // scale.
                if (splashForPackAnimationCache != null) splashForPackAnimationCache.Kill();
                splashForPackAnimationCache = value;
            }
        }

        protected override void OnEnable()
        {
            if (EnableOpenAnimation) AnimOpenSplash();
        }	
	
        public virtual void ResetSubWinOfPlanes()
        {
            foreach (PlaneGetEquipment plane in planes)
            {
                // Every added plane's sub-window is reset with the purchased state.
                plane.ResetSubWin(PlaneGetEquipment.PlaneState.Purchased);
            }
        }

        public void AddPlane(PlaneGetEquipment plane)
        {
            planes.Add(plane);
        }
		
		/// <summary>
        /// Closes the splash.
        /// </summary>
        public override void CloseSplash() 
        {
			// With the animation off or no content transform, the splash closes at once through
			// the base class.
			if (EnableColseAnimation && (contentTransform != null))AnimCloseSplash();
			else base.CloseSplash();
        }
		
        protected void AnimOpenSplash()
        {
        if (contentTransform == null) return;
        contentTransform.localScale = Vector3.zero;
        
        splashForPackAnimation = contentTransform.DOScale(1.0f, 0.2f).SetEase(Ease.Linear);
        }
		
        protected void AnimCloseSplash()
        {
        // The base close runs only in OnComplete, so the splash stays up for the whole shrink.
        splashForPackAnimation = contentTransform.DOScale(0.0f, 0.2f).SetEase(Ease.Linear).SetAutoKill().OnComplete(base.CloseSplash);     
        }
    }
}
