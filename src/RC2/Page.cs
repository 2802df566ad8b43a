/*
 * A screen-sized page placed on a grid measured in whole screens, which the camera moves between.
 * Each enabled page listens to PageController.UpdatePosition and re-places itself whenever that
 * event fires. Camera movement calls CameraComesToPageStart and CameraGoOutFromePage, which toggle
 * the page's object and invoke the callbacks assigned to it.
 */
using RC;
using DG.Tweening;
using RC.UI;
using DG.Tweening;
using UnityEngine;
using RC.UI;
using DG.Tweening;
using System;

namespace RC2
{
    public class Page : MonoBehaviour
    {
        public const string PAGE_LOG_CODE = "(7fa8c";

        [SerializeField]
        private Vector2 pagePosition;

        public bool LockBack;

        [HideInInspector]
        public Pages.Id PageId;

        public bool CanShowOffers = true;

        // в эти функции присваиваются колбэки при запуске движения камеры
        public Action OnComeInStart = () => { };
        /// <summary>
        /// All four callbacks start as empty lambdas, so invoking one that was never assigned does
        /// nothing.
        /// </summary>
        public Action OnComeInEnd = () => { };
        public Action OnGoOutStart = () => { };
        public Action OnGoOutEnd = () => { };

        public Vector2 PagePosition
        {
            get
            {
                return pagePosition;
            }
        }

        void OnEnable()
        {
            PageController.UpdatePosition += UpdatePosition;
            // Placing the page on enable also covers screen size changes that happened while it
            // was disabled and unsubscribed.
            UpdatePosition();
        }

        void OnDisable()
        {
            PageController.UpdatePosition -= UpdatePosition;
        }

        public void UpdatePosition()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Page.UpdatePosition(7fa8c-21a530)" + ToString());
            SetPagePosition(transform, pagePosition);
        }

        public static Vector3 GetPagePosition(Vector2 page, float z = 0)
        {
            // With a screen of 10 by 6 units, page (2, -1) maps to (20, -6, z).
            var position = new Vector3(
                CameraConfig.ScreenWidthPerUnits * page.x,
                CameraConfig.ScreenHeightPerUnits * page.y,
                z);
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("Page.GetPagePosition(7fa8c-43444d) : " + position.ToString() + " page: " + page.ToString());
            return position;
        }

        public static void SetPagePosition(Transform anchor, Vector2 page)
        {
            Debug.LogFormat("Page.SetPagePosition (7fa8c-982f09) : anchor.name : {0}, page : {1}", anchor.name, page.ToString());
            // The current local z is kept, so only x and y follow the grid.
            anchor.localPosition = GetPagePosition(page, anchor.localPosition.z);
        }

        // при движении камеры вызывается эта функция
        public void CameraComesToPageStart()
        {
            // Turning the object off and on runs OnDisable and OnEnable, which re-subscribe and
            // re-place the page before OnComeInStart is called.
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Page.CameraOnComeInStart (7fa8c-9142b) : " + PageId.ToString());
            OnComeInStart();
        }

        public void CameraGoOutFromePage()
        {
            // Deactivation also unsubscribes the page from UpdatePosition until it is shown again.
            gameObject.SetActive(false);
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Page.CameraOnGoOutEnd (7fa8c-46c15) : " + PageId.ToString());
            OnGoOutEnd();
        }

        public void GoBack()
        {
            PageController.GoBackFunc();
        }

        public void MoveToPageByName(string name)
        {
            var page = Pages.Get(name);
            PageController.MoveToPageFunc(page);
        }

        public override string ToString()
        {
            return string.Format(
                "(7fa8c-5b3c90) Page name : {0}, positionPerPages : {1}, localPositionPerUnits : {2}, globalPositionPerUnit : {3}",
                name, pagePosition, transform.localPosition, transform.position);
        }
    }
}
