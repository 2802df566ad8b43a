/*
 * Runs a horizontal pager whose pages are children of one sliding area, with a row of dots marking
 * the current page. SetPagesAreaContent fills the pages and dots, then tweens the area to the page
 * chosen by the game mode. While a pan is in progress the area follows the finger. When the pan
 * ends it snaps to the nearest page in the drag direction. A flick instead steps one or more
 * pages, depending on its speed. The current-page pointer, the dots and the single running move
 * tween are shared by every path, and each path ends by tweening the area to the negated x of the
 * current page.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using RC.Level;
using TouchScript.Gestures;
using UnityEngine;
using RC.UI;
namespace RC
{
    public class PageViewController : MonoBehaviour
    {
        [SerializeField] private BoxCollider pagesAreaBoxCollider;
        [SerializeField] private Transform pagesAreaTransform;
        [SerializeField] private Transform pagesButtonsTransform;
        [SerializeField] private tk2dUIMask rightMask;
        [SerializeField] private tk2dUIMask leftMask;
        [SerializeField] private tk2dSprite pageDotPref;
        private List<tk2dSprite> pageDots = new List<tk2dSprite>();
        private List<Transform> pagesAreaObjects = new List<Transform>();
        private int pagesAreaObjectsPointerCache;
        private int pagesAreaObjectsPointer
        {
            get
            {
                return pagesAreaObjectsPointerCache;
            }
            set
            {
                // Only switches pages when the new index has a dot; otherwise the assignment is
                // dropped and the pointer keeps its old value.
                if (pageDots.Count > value)
                {
                    if (pageDots.Count > pagesAreaObjectsPointerCache)
                        pageDots[pagesAreaObjectsPointerCache].SetSprite(pageDotDisable);
                    pageDots[value].SetSprite(pageDotEnable);
                    pagesAreaObjectsPointerCache = value;
                }
            }
        }

        private Tweener pagesMoveAnimationCache;
        private Tweener pagesMoveAnimation
        {
            get
            {
                return pagesMoveAnimationCache;
            }
            set
            {
                if (pagesMoveAnimationCache != null)
                    pagesMoveAnimationCache.Kill();
                pagesMoveAnimationCache = value;
            }
        }

        private PanGesture panGestureCache;
        private PanGesture panGesture
        {
            get
            {
                if (panGestureCache == null)
                    panGestureCache = GetComponent<PanGesture>();
                return panGestureCache;
            }
            set
            {
                panGestureCache = value;
            }
        }

        private FlickGesture flickGestureCache;
        private FlickGesture flickGesture
        {
            get
            {
                if (flickGestureCache == null)
                    flickGestureCache = GetComponent<FlickGesture>();
                return flickGestureCache;
            }
            set
            {
                flickGestureCache = value;
            }
        }

        private Dictionary<Level.Level.LevelName, int> nameLevelPerPosition = new Dictionary<Level.Level.LevelName, int>();
        private const float timeOfPagesMoveAnimation = 0.5f;
        private const int pageDotEnable = 7;
        private const int pageDotDisable = 9;

        private Vector3 prevPagesAreaPosition = Vector3.zero;

        private void Awake()
        {
            DOTween.Init();
        }

        private void OnEnable()
        {
            panGesture.StateChanged += HandlePanStateChanged;
            flickGesture.StateChanged += HandleFlickStateChanged;
            // Masks are sized to the visible screen in world units (screen pixels divided by zoom
            // times pixels per meter); for example 1024 px at zoom 1 and 100 px/m gives 10.24
            // units.
            rightMask.size = leftMask.size = new Vector2(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), CameraConfig.ScreenHeight / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter));

            leftMask.Build();
            rightMask.Build();

            // Baseline that calculatePositionOfPages compares against to tell which way the last
            // drag went.
            prevPagesAreaPosition = pagesAreaTransform.localPosition;
        }

        private void OnDisable()
        {
            panGesture.StateChanged -= HandlePanStateChanged;
            flickGesture.StateChanged -= HandleFlickStateChanged;

            // Stops any move still running so it does not keep driving the transform while
            // disabled.
            if (pagesMoveAnimation != null)
                pagesMoveAnimation.Kill();
        }

        public void SetPagesAreaContent(List<Transform> pagesAreaObjects, Dictionary<Level.Level.LevelName, int> nameLevelPerPosition)
        {
            gameObject.SetActive(true);
            // Keeps the caller's list and dictionary references; later page lookups index straight
            // into them.
            this.pagesAreaObjects = pagesAreaObjects;
            this.nameLevelPerPosition = nameLevelPerPosition;
            for (int i = 0; i < pagesAreaObjects.Count; i++)
            {
                tk2dSprite pageDot = Instantiate(pageDotPref);
                pageDot.transform.parent = pagesButtonsTransform;
                // Centres the dot row around x 0: with 4 pages the dots sit at -2, -1, 0 and 1.
                pageDot.transform.localPosition = new Vector3(i - pagesAreaObjects.Count / 2.0f, 0, 0);
                pageDots.Add(pageDot);
            }

            // The pointer is reset to 0 first, then the game mode may move it; it receives the
            // name map and the current pointer.
            setDefaultConfiguration();
            setActivePointerOfPage();
            Transform pagesTransform = pagesAreaObjects[pagesAreaObjectsPointer];
            // Moving the area to minus the page's x puts that page at the area's origin.
            pagesMoveAnimationTweener(new Vector3(-pagesTransform.localPosition.x, pagesTransform.localPosition.y, pagesTransform.localPosition.z));
        }

        public void UpdatePagesAreaContent(List<Transform> pagesAreaObjects)
        {
            gameObject.SetActive(true);
            // Old dots are destroyed before SetPagesAreaContent adds a fresh set, so the dot count
            // follows the new page count.
            foreach (tk2dSprite pageDot in pageDots)
                Destroy(pageDot.gameObject);
            pageDots.Clear();
            // Reuses the level-name map stored by the last SetPagesAreaContent call.
            SetPagesAreaContent(pagesAreaObjects, nameLevelPerPosition);
        }

        public void OpenPage()
        {
            // Only the neighbours of the current page are toggled; the current page itself is left
            // as is.
            if (pagesAreaObjectsPointer - 1 >= 0)
                pagesAreaObjects[pagesAreaObjectsPointer - 1].gameObject.SetActive(true);
            if (pagesAreaObjectsPointer + 1 < pagesAreaObjects.Count)
                pagesAreaObjects[pagesAreaObjectsPointer + 1].gameObject.SetActive(true);
        }

        public void ClosePage()
        {
            if (pagesAreaObjectsPointer - 1 >= 0)
                pagesAreaObjects[pagesAreaObjectsPointer - 1].gameObject.SetActive(false);
            if (pagesAreaObjectsPointer + 1 < pagesAreaObjects.Count)
                pagesAreaObjects[pagesAreaObjectsPointer + 1].gameObject.SetActive(false);
        }

        private void defaultPagePositionLeft()
        {
            // Hides the left neighbour and shifts it right by half the screen width in world
            // units; the right-hand version mirrors this.
            if (pagesAreaObjectsPointer - 1 >= 0)
            {
                pagesAreaObjects[pagesAreaObjectsPointer - 1].gameObject.SetActive(false);
                pagesAreaObjects[pagesAreaObjectsPointer - 1].localPosition = pagesAreaObjects[pagesAreaObjectsPointer - 1].localPosition + new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter * 2), 0, 0);
            }
        }

        private void defaultPagePositionRight()
        {
            if (pagesAreaObjectsPointer + 1 < pagesAreaObjects.Count)
            {
                pagesAreaObjects[pagesAreaObjectsPointer + 1].gameObject.SetActive(false);
                pagesAreaObjects[pagesAreaObjectsPointer + 1].localPosition = pagesAreaObjects[pagesAreaObjectsPointer + 1].localPosition - new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter * 2), 0, 0);
            }
        }

        private void HandlePanStateChanged(object sender, TouchScript.Events.GestureStateChangeEventArgs e)
        {
            PanGesture panGesture = (PanGesture)sender;
            if (e.State == Gesture.GestureState.Changed)
            {
                // Only x follows the finger; y and z stay fixed.
                pagesAreaTransform.localPosition = new Vector3(pagesAreaTransform.localPosition.x + panGesture.LocalDeltaPosition.x, pagesAreaTransform.localPosition.y, pagesAreaTransform.localPosition.z);
            }
            if (e.State == Gesture.GestureState.Ended)
            {
                // Releasing during a running move is ignored, so the snap never replaces a move
                // already under way.
                if (pagesMoveAnimation != null && pagesMoveAnimation.IsPlaying())
                    return;
                calculatePositionOfPages();
                // Records the position at release, before the snap tween moves the area.
                prevPagesAreaPosition = pagesAreaTransform.localPosition;
            }
        }

        private void HandleFlickStateChanged(object sender, TouchScript.Events.GestureStateChangeEventArgs e)
        {
            if (e.State == Gesture.GestureState.Ended)
            {
                if (pagesMoveAnimation != null && pagesMoveAnimation.IsPlaying())
                    return;
                FlickGesture flickGesture = (FlickGesture)sender;
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("PageViewController.HandleFlickStateChanged : Time " + flickGesture.ScreenFlickTime);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("PageViewController.HandleFlickStateChanged : X: " + flickGesture.ScreenFlickVector.x);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("PageViewController.HandleFlickStateChanged : Speed: " + (flickGesture.ScreenFlickVector.x / flickGesture.ScreenFlickTime));

                // Speed is horizontal screen distance over flick time, taken as an absolute value;
                // the sign of the x vector picks the direction below.
                float speed = Mathf.Abs(flickGesture.ScreenFlickVector.x / flickGesture.ScreenFlickTime);
                const float minSpeed = 3200;
                const float pageBoostSpeed = 600;
                // Each 600 above 3200 adds a page: speed 4700 gives (1500 / 600) = 2.5, truncated
                // to 2. Slower flicks give zero or less and are clamped up to 1.
                int boostNumber = Mathf.Clamp((int)((speed - minSpeed)/pageBoostSpeed), 1 , pagesAreaObjects.Count);
                
                // Each step goes through the button handlers, which stop at the first and last
                // page and restart the tween toward the new page.
                for (int i = 0; i < boostNumber; i++)
                {
                    // A leftward flick (negative x) goes to the next page.
                    if (flickGesture.ScreenFlickVector.x < 0f)
                        btnNextPageClick();
                    else
                        btnPrevPageClick();
                }
            }
        }

        private void btnNextPageClick()
        {
            if (pagesAreaObjectsPointer + 1 < pagesAreaObjects.Count)
            {
                pagesAreaObjectsPointer = pagesAreaObjectsPointer + 1;
                pagesMoveAnimationTweener(new Vector3(-pagesAreaObjects[pagesAreaObjectsPointer].localPosition.x, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.y, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.z));
            }
        }

        private void btnPrevPageClick()
        {
            if (pagesAreaObjectsPointer > 0)
            {
                pagesAreaObjectsPointer = pagesAreaObjectsPointer - 1;
                pagesMoveAnimationTweener(new Vector3(-pagesAreaObjects[pagesAreaObjectsPointer].localPosition.x, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.y, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.z));
            }
        }

        private void pagesMoveAnimationTweener(Vector3 newPosition)
        {
            // Runs for 0.5 s with an OutExpo ease; assigning through the property kills any
            // earlier move.
            pagesMoveAnimation = pagesAreaTransform.DOLocalMove(newPosition, timeOfPagesMoveAnimation).SetEase(Ease.OutExpo);
        }


        private void setDefaultConfiguration()
        {
            pagesAreaObjectsPointer = 0;
            // Only the collider width changes; it is set to the screen width in world units so the
            // pan area spans the visible screen.
            pagesAreaBoxCollider.size = new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), pagesAreaBoxCollider.size.y, pagesAreaBoxCollider.size.z);
        }

        private void setActivePointerOfPage()
        {
            pagesAreaObjectsPointer = CoreData.gameMode.SetActivePointerOfPage(nameLevelPerPosition, pagesAreaObjectsPointer);
        }

        private void calculatePositionOfPages()
        {
            // The area moved right, so only the previous page is a candidate. If there was no net
            // drag, neither branch runs and no snap starts.
            if (prevPagesAreaPosition.x < pagesAreaTransform.localPosition.x)
            {
                if (pagesAreaObjectsPointer > 0)
                {
                    Vector3 pagesPosition = pagesAreaTransform.localPosition;
                    // The threshold is halfway between the area positions that centre the previous
                    // page and the current one. With pages at x 0 and 10 and the pointer on 1, it
                    // is (-0 - 10) / 2 = -5, so any release right of -5 goes back to page 0.
                    if (pagesPosition.x > (-pagesAreaObjects[pagesAreaObjectsPointer - 1].localPosition.x - pagesAreaObjects[pagesAreaObjectsPointer].localPosition.x) / 2)
                        pagesAreaObjectsPointer = pagesAreaObjectsPointer - 1;
                }
                // Snaps to whichever page the pointer now names, which may be the unchanged
                // current page.
                pagesMoveAnimationTweener(new Vector3(-pagesAreaObjects[pagesAreaObjectsPointer].localPosition.x, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.y, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.z));
            }
            else if (prevPagesAreaPosition.x > pagesAreaTransform.localPosition.x)
            {
                if (pagesAreaObjectsPointer < pagesAreaObjects.Count - 1)
                {
                    Vector3 pagesPosition = pagesAreaTransform.localPosition;
                    // Mirror of the rightward case: crossing the midpoint toward the next page's
                    // centring position advances the pointer.
                    if (pagesPosition.x < (-pagesAreaObjects[pagesAreaObjectsPointer + 1].localPosition.x - pagesAreaObjects[pagesAreaObjectsPointer].localPosition.x) / 2)
                        pagesAreaObjectsPointer = pagesAreaObjectsPointer + 1;
                }
                pagesMoveAnimationTweener(new Vector3(-pagesAreaObjects[pagesAreaObjectsPointer].localPosition.x, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.y, pagesAreaObjects[pagesAreaObjectsPointer].localPosition.z));
            }
        }
    }
}
