using System;
using DG.Tweening;
using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// The roulette lever. Pressed, the handle leans down; released, OnUp is raised and the handle
    /// goes all the way down (OnPull: the pull is done, the wheel may spin) and springs back.
    /// </summary>
    public class Lever : MonoBehaviour
    {
        [SerializeField] private tk2dUIItem item;
        /// <summary>
        /// The turning handle; this object when not set.
        /// </summary>
        [SerializeField] private Transform handle;
        [SerializeField] private float pullAngle = -60f;
        [SerializeField] private float pullDuration = 0.25f;

        public Action OnUp;
        public Action OnPull;

        private bool isEnable;
        private bool pulling;
        private Tween handleTweenCache;

        private Transform Handle
        {
            get { return handle != null ? handle : transform; }
        }

        private Tween handleTween
        {
            set { DOEAnimation.SetTween(ref handleTweenCache, value); }
        }

        private void Awake()
        {
            if (item == null)
                item = GetComponent<tk2dUIItem>();
        }

        private void OnEnable()
        {
            if (item == null)
                return;
            item.OnDown += onDown;
            item.OnUp += onUp;
        }

        private void OnDisable()
        {
            if (item != null)
            {
                item.OnDown -= onDown;
                item.OnUp -= onUp;
            }
            // A pull cut short leaves the lever up and ready.
            handleTween = null;
            pulling = false;
            Handle.localRotation = Quaternion.identity;
        }

        public void SetEnable(bool enable)
        {
            isEnable = enable;
            if (item != null)
                item.enabled = enable;
        }

        private void onDown()
        {
            if (!isEnable || pulling)
                return;
            handleTween = Handle.DOLocalRotate(new Vector3(0, 0, pullAngle * 0.5f), pullDuration);
        }

        private void onUp()
        {
            if (!isEnable || pulling)
                return;
            pulling = true;
            if (OnUp != null)
                OnUp();

            handleTween = Handle.DOLocalRotate(new Vector3(0, 0, pullAngle), pullDuration)
                .OnComplete(onPulled);
        }

        private void onPulled()
        {
            if (OnPull != null)
                OnPull();

            handleTween = Handle.DOLocalRotate(Vector3.zero, pullDuration)
                .OnComplete(() => pulling = false);
        }
    }
}
