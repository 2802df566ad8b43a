/*
 * A clickable menu plane that opens and closes through an animation component and forwards press
 * and release from its tk2dUIItem to inspector-assigned UnityEvents. Each click plays the base
 * click sound.
 */
using RC;
using RC.UI;
using UnityEngine;
using UnityEngine.Events;

namespace RC2 {
    [RequireComponent(typeof(tk2dUIItem))]
    public class RC2StandartPlane : BasePlane {
        [Header("RC2StandartPlane")]
        [SerializeField]
        protected float border;
        [SerializeField]
        protected DOEOpeningClosing openCloseAnimation;
        [SerializeField]
        protected UnityEvent onUp;
        [SerializeField]
        protected UnityEvent onDown;

        [SerializeField]
        protected tk2dUIItem item;

        private AudioManager.ClipNameID clickTypeCache = AudioManager.ClipNameID.Click_base;

        public override float Border { get { return border; } }
        public AudioManager.ClipNameID clickType { get { return clickTypeCache; } set { clickTypeCache = value; } }

        protected virtual void Awake() {
            // Falls back to the required component when no item was assigned in the inspector.
            if(item == null)
                item = GetComponent<tk2dUIItem>();
        }

        /// <summary>
        /// Handlers are added on enable and removed on disable, so toggling the GameObject never
        /// stacks duplicate subscriptions.
        /// </summary>
        protected virtual void OnEnable() {
            item.OnDown += onDownAction;
            item.OnUp += onUpAction;
            item.OnClick += onClickAction;
        }

        protected virtual void OnDisable() {
            item.OnDown -= onDownAction;
            item.OnUp -= onUpAction;
            item.OnClick -= onClickAction;
        }

        public override void OnEnter() {
            openCloseAnimation.Open();
        }

        public override void OnExit() {
            openCloseAnimation.Close();
        }

        private void onDownAction() {
            onDown.Invoke();
        }

        private void onUpAction() {
            onUp.Invoke();
        }

        private void onClickAction() {
            AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);
        }
    }
}
