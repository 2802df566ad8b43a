using DG.Tweening;
using RC.UI;
using System;
using System.Linq;
using tk2dRuntime.TileMap;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// It controls the scroll panel on which the planes are located, controls the activation/deactivation planes,
    /// if they are visible.
    /// Returns being shown on screen planes and centered plane.
    /// </summary>
    public class ScrollManager<T> : GenerationData
            where T : BasePlane
    {
        tk2dUIScrollableArea scroll;
        BasePlane planePref;
        Pool<T> planes;
        Action<float> setterScrollPosition;
        float enterAndExitLines;
        RC2Utill.RCGetter<float> enterAndExitLinesGetter;
        float sharePlaneFromeContent = 1;

        bool _isScrollingAllowed = true;
        bool animated = false;
        bool isDown = false;
        float prevValue, currValue;

        Tween scrollAnimationCache;

        /// <summary>
        /// Assigning goes through DOEAnimation.SetTween with the cached tween, so a new snap
        /// animation replaces the stored one and null is passed to drop it.
        /// </summary>
        Tween scrollAnimation
        {
            set { DOEAnimation.SetTween(ref scrollAnimationCache, value); }
        }

        #region public properties
        public Action<int> CurrentPlaneChanged  = a => { };

        public Pool<T> Planes
        {
            get { return planes;  }
        }

        /// <summary>
        /// The number of planes displayed in the scroll panel
        /// </summary>
        public int NumberOfPlanes
        {
            get { return planes.Count; }
            set { planes.Count = value; }
        }

        /// <summary>
        /// The total length of the plane
        /// </summary>
        public float TotalSizeOfPlane
        {
            get
            {
                if (scroll.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
                    return planePref.TotalWidth;
                else
                    return planePref.TotalHeight;
            }
        }

        int currentPlaneCache = 0;

        /// <summary>
        /// Plane in the center of the screen
        /// </summary>
        public int CurrentPlane
        {
            get { return currentPlaneCache; }
        }

        int leftVisiblePlane;

        public int LeftVisiblePlane
        {
            get { return leftVisiblePlane; }
        }

        int rightVisiblePlane;

        public int RightVisiblePlane
        {
            get { return rightVisiblePlane; }
        }

        public float ScrollPosition
        {
            get
            {
                return scroll.Value;
            }
        }

        /// <summary>
        /// The length of the visible part of the content and scroll
        /// </summary>
        public float VisibleAreaLength
        {
            get { return scroll.VisibleAreaLength; }
            set
            {
                scroll.VisibleAreaLength = value;
                updateSharePlaneFromeContent();
                findVisiblePlanes();
            }
        }

        /// <summary>
        /// Access scrolling
        /// </summary>
        public bool isScrollingAllowed
        {
            get { return _isScrollingAllowed; }
            set
            {
                _isScrollingAllowed = value;

                var collider = scroll.GetComponent<Collider>();
                collider.enabled = value;
                scroll.enabled = value;
            }
        }
        #endregion

        public ScrollManager<T> initialize(tk2dUIScrollableArea scroll, Pool<T> planes, RC2Utill.RCGetter<float> enterAndExitLinesGetter, int numberOfPlanes, float visibleAreaLength, float scrollPosition, Action<float> setterScrollPosition)
        {
            this.scroll = scroll;
            this.planes = planes;
            this.enterAndExitLinesGetter = enterAndExitLinesGetter;
            this.setterScrollPosition = setterScrollPosition;
            this.planePref = (BasePlane)planes.Pref;

            // Subscribing before setting the count lets the first count change compute the content
            // length and share per plane.
            planes.OnCountChanged += onCountOfPlanesChanged;

            enterAndExitLines = enterAndExitLinesGetter();
            scroll.VisibleAreaLength = visibleAreaLength;
            planes.Count = numberOfPlanes;

            // Starts on the plane nearest the saved position, jumping there without animation.
            FindeCurrentPlane(scrollPosition, false, 0, true);
            findVisiblePlanes();
            return this;
        }

        /// <summary>
        /// When you click on a panel ScrollManager
        /// </summary>
        public void OnDown()
        {
            if (!this.isScrollingAllowed)
                return;

            // A touch drops any running snap animation so it does not fight the finger.
            scrollAnimation = null;
            isDown = true;
            animated = false;
        }

        /// <summary>
        /// When you release your finger from the panel
        /// </summary>
        public void OnUp(float sensitivity = 0, bool snapping = false, float snappingThreshold = 10)
        {
            if (!this.isScrollingAllowed)
                return;

            isDown = false;

            if (snapping)
                snapp(sensitivity, snappingThreshold);
        }

        /// <summary>
        /// Update the currently displayed planes ScrollManager
        /// </summary>
        public void UpdateVisiblePlanes(bool enterExitEnable, float sensitivity = 0, bool snapping = false, float snappingThreshold = 10)
        {
            // If the parts of the screen is not visible scroll, but they are closer than visibleDistance, then build them, 
            // To speed up their possible construction with client user discussion
            enterAndExitLines = enterAndExitLinesGetter();

            // Value is the middle of the screen scroll
            float value = (!float.IsNaN(scroll.Value)) ? scroll.Value : 0;

            // Calculates how many planes can be used to fill the area scroll
            // First determines the share VisibleAreaLength fit, and then represent it in the plane
            float rationVisibleLengthToPlaneLength = scroll.VisibleAreaLength / TotalSizeOfPlane;
            
            // Calculates the left and right boundaries of the visible planes
            float visibleValue = value / this.sharePlaneFromeContent;
            // Planes within enterAndExitLines of the viewport are counted as visible so they are
            // built before scrolling into view; ceil minus one keeps a partly visible left plane.
            int left = (int)Mathf.Ceil(visibleValue - enterAndExitLines) - 1;
            left = Mathf.Clamp(left, 0, planes.Count - 1);

            int right = (int)Mathf.Ceil(rationVisibleLengthToPlaneLength + visibleValue + enterAndExitLines);
            // Right is clamped to at least left, so left never exceeds right even with one plane.
            right = Mathf.Clamp(right, left, planes.Count - 1);

            // Save the current position of the scroll
            if (setterScrollPosition != null)
                setterScrollPosition(value);

            // Update enter/exit
            // Scroll left
            // Add left
            if (enterExitEnable)
            {
                // Only the planes between the old and new bounds get OnEnter or OnExit, so each
                // plane hears one call per crossing.
                if (leftVisiblePlane < left)
                {
                    for (int it = leftVisiblePlane; it < left; it++)
                    {
                        var plane = planes[it];
                        plane.OnExit();
                    }
                }
                else if (left < leftVisiblePlane) // Scroll right
                {
                    for (int it = left; it < leftVisiblePlane; it++)
                    {
                        var plane = planes[it];
                        plane.OnEnter();
                    }
                }

                if (right > rightVisiblePlane)
                {
                    for (int it = right; it > rightVisiblePlane; it--)
                    {
                        var plane = planes[it];
                        plane.OnEnter();
                    }
                }
                else if (rightVisiblePlane > right)
                {
                    for (int it = rightVisiblePlane; it > right; it--)
                    {
                        var plane = planes[it];
                        plane.OnExit();
                    }
                }
            }

            // Save user-bounds of visible planes
            leftVisiblePlane = left;
            rightVisiblePlane = right;

            // get scroll velocity
            prevValue = currValue;
            // The target value from this frame and the previous one give a per-frame speed that
            // snapp uses to decide if scrolling has settled.
            currValue = scroll.DestValue;
            if (snapping)
                snapp(sensitivity, snappingThreshold);
        }

        private void snapp(float sensitivity = 0, float snappingThreshold = 10)
        {
            float velocity = Mathf.Abs(prevValue - currValue);

            // The threshold never drops below 0.06, so a zero or negative value still allows
            // snapping.
            snappingThreshold = Mathf.Max(snappingThreshold, 0.06f);
            // Snapping waits until the finger is up and no snap animation runs, otherwise each
            // frame would restart the tween.
            if (!this.isDown && !animated)
            {
                if (velocity < snappingThreshold)
                    this.FindeCurrentPlane(ScrollPosition, true, sensitivity, true);
                else if (Mathf.Abs(this.scroll.SwipeCurrVelocity) < snappingThreshold)
                    this.FindeCurrentPlane(ScrollPosition, true, sensitivity, true);
            }
        }

        /// <summary>
        /// Determines which plane in the center of the screen
        /// </summary>
        public void FindeCurrentPlane(int indexOfPanel, bool withAnimation = true, float sensitivity = 0, bool snapping = true)
        {
            FindeCurrentPlane(indexOfPanel * sharePlaneFromeContent, withAnimation, sensitivity, snapping);
        }

        public void FindeCurrentPlane(float scrollPosition, bool withAnimation = false, float sensitivity = 0, bool snapping = false)
        {
            float ret = 0;
            var prevPlane = currentPlaneCache;
            // Positions at or past either end map to the first or last plane directly, with no
            // sensitivity bias.
            if (scrollPosition <= 0)
            {
                ret = 0;
            }  
            else if (scrollPosition >= 1)
            {
                // The last plane index is 1 / share; with 5 planes share is 0.25, so position 1
                // gives plane 4.
                ret = 1 / sharePlaneFromeContent;
            }
            else
            {
                prevPlane = currentPlaneCache;
                ret = scrollPosition / sharePlaneFromeContent;
                // Sensitivity pushes the rounding toward the scroll direction: from plane 1 at
                // fractional index 1.3 with sensitivity 0.3 gives 1.6, rounding to plane 2.
                ret += Mathf.Sign(ret - prevPlane) * sensitivity;
                ret = Mathf.Round(ret);
            }

            currentPlaneCache = Mathf.RoundToInt(ret);

            if (snapping)
                goToScrollPosition(ret * sharePlaneFromeContent, withAnimation);

            // The change event fires only when the index really moves, not on every snap.
            if (Math.Abs(prevPlane - currentPlaneCache) > Mathf.Epsilon)
                CurrentPlaneChanged(Mathf.RoundToInt(ret)); 
        }

        public float GetPositionOfPlane(int plane)
        {
            return Mathf.Clamp01(plane * sharePlaneFromeContent);
        }

        public int GetPlanesIndexByScrollPosition(float postition)
        {
            int result = (int)Mathf.Round(postition / sharePlaneFromeContent);
            return Mathf.Clamp(result, 0, planes.Count - 1);
        }
        
        public void SaveScrollPosition(float value, Action<float> setter)
        {
            FindeCurrentPlane(value, false);
            // The scroll is set to the exact start of the found plane, so a saved position reloads
            // aligned to a plane.
            scroll.Value = currentPlaneCache * sharePlaneFromeContent;
            this.setterScrollPosition = setter;
        }

        void findVisiblePlanes()
        {
            // Calculates how many planes can be used to fill the area scroll
            // Firstly determines the share VisibleAreaLength fit, and then represent it in the plane

            // value is the middle of the screen scroll
            float value = scroll.Value;
            float rationVisibleLengthToPlaneLength = scroll.VisibleAreaLength / TotalSizeOfPlane;
            float visibleValue = value / sharePlaneFromeContent;
            enterAndExitLines = enterAndExitLinesGetter();

            // Calculates the left and right boundaries of the visible planes
            leftVisiblePlane = (int)Mathf.Ceil(visibleValue - enterAndExitLines) - 1;
            leftVisiblePlane = Mathf.Clamp(leftVisiblePlane, 0, planes.Count - 1);

            // This initial pass uses floor plus one for the right edge, a plane wider than
            // UpdateVisiblePlanes takes on a later update.
            rightVisiblePlane = (int)Mathf.Floor(rationVisibleLengthToPlaneLength + visibleValue + enterAndExitLines) + 1;
            rightVisiblePlane = Mathf.Clamp(rightVisiblePlane, leftVisiblePlane, planes.Count - 1);
        }

        void updateSharePlaneFromeContent()
        {
            // Share is the fraction of the 0 to 1 scroll range that one plane covers: with content
            // 400, visible 100 and plane 100 it is 100 / 300, about 0.33.
            if (scroll.ContentLength > scroll.VisibleAreaLength)
                sharePlaneFromeContent = TotalSizeOfPlane / (scroll.ContentLength - scroll.VisibleAreaLength);
            else
                sharePlaneFromeContent = 1;
        }

        void goToScrollPosition(float scrollPosition, bool withAnimation = true)
        {
            // Already at an end and asked to go past it, nothing is done, so no needless tween
            // starts at the edges.
            if ((scroll.Value <= 0 && scrollPosition <= 0) || (scroll.Value >= 1 && scrollPosition >= 1))
                return;

            // This correction never strictly output of scroll boundaries
            scrollPosition = Mathf.Clamp(scrollPosition, 0, 1);
            
            if (withAnimation)
            {
                animated = true;
                // The tween clears the animated flag when it finishes, which lets snapping run
                // again.
                scrollAnimation = DOTween.To(() => scroll.Value, x => scroll.Value = x, scrollPosition, 0.3f)
                                         .OnComplete(() => animated = false);
            }
            else
                this.scroll.Value = scrollPosition;
        }

        void onCountOfPlanesChanged(object obj)
        {
            // Content length counts gaps between plane starts, so one plane gives zero length and
            // 5 planes of 100 give 400.
            scroll.ContentLength = (planes.Count - 1) * TotalSizeOfPlane;
            updateSharePlaneFromeContent();
        }
    }
}
