using System;
using RC.UI;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// Builds a scroll page of planes: a pool of copies of planePref laid out along the scroll
    /// axis, a ScrollManager that tracks the visible and the current plane, and the page dots.
    /// Generation runs once, in Awake: preGenerationInitialize (settings), setContentOfPlane for
    /// each plane, then postGenerationInitialize.
    /// </summary>
    public abstract class PlaneGenerator<T> : MonoBehaviour
        where T : BasePlane
    {
        [Header("PlaneGenerator")]
        [SerializeField]
        protected tk2dUIScrollableArea scroll;
        /// <summary>
        /// Pressed and released while the scroll is dragged; the scroll's own item when not set.
        /// </summary>
        [SerializeField]
        protected tk2dUIItem scrollItem;
        /// <summary>
        /// The first plane; the pool shows it as plane 0 and clones it beside it.
        /// </summary>
        [SerializeField]
        protected T planePref;
        /// <summary>
        /// Holder of the content; its local x (y for a vertical scroll) is the margin kept on each
        /// side of the visible area.
        /// </summary>
        [SerializeField]
        protected GameObject contentOffset;
        [SerializeField]
        protected ScrollDots scrollDots = new ScrollDots();

        [SerializeField]
        protected float sensitivity = 0.3f;
        [SerializeField]
        protected bool snapping = true;
        [SerializeField]
        protected bool enterAndExitAnimation = true;
        /// <summary>
        /// Planes this far (in planes) outside the visible area still count as visible.
        /// </summary>
        [SerializeField]
        protected float enterAndExitLines = 0f;

        protected ScrollManager<T> scrollManager;
        protected Pool<T> planes;

        protected bool preGenerationComplate;
        protected bool postGenerationComplate;

        private int numberOfPlanesCache;
        private int numberOfDotPageCache;
        private float visibleAreaLengthCache;

        private float savedScrollPosition;
        private Action<float> scrollPositionSetter;

        /// <summary>
        /// Once the planes exist, a new count resizes the pool at once and refills every plane.
        /// </summary>
        protected int numberOfPlanes
        {
            get { return numberOfPlanesCache; }
            set
            {
                numberOfPlanesCache = value;
                if (scrollManager == null)
                    return;

                scrollManager.NumberOfPlanes = value;
                for (int i = 0; i < planes.Count; i++)
                {
                    setContentOfPlane(planes[i], i);
                    setPositiontOfPlane(planes[i], i);
                }
            }
        }

        /// <summary>
        /// Number of page dots; 0 (or 1) hides them.
        /// </summary>
        protected int numberOfDotPage
        {
            get { return numberOfDotPageCache; }
            set
            {
                numberOfDotPageCache = value;
                if (scrollManager != null)
                    updateDots();
            }
        }

        /// <summary>
        /// Length of the visible part of the scroll beyond one plane; 0 pages one plane at a time.
        /// </summary>
        protected float visibleAreaLength
        {
            get { return visibleAreaLengthCache; }
            set
            {
                visibleAreaLengthCache = value;
                if (scrollManager == null)
                    return;

                // The plane size may have changed too (a new zoom), so the content is measured
                // again, as ScrollManager does when the count changes.
                scroll.ContentLength = Mathf.Max(planes.Count - 1, 0) * scrollManager.TotalSizeOfPlane;
                scrollManager.VisibleAreaLength = value;
            }
        }

        private bool isHorizontal
        {
            get { return scroll == null || scroll.scrollAxes == tk2dUIScrollableArea.Axes.XAxis; }
        }

        protected virtual void Awake()
        {
            if (scrollItem == null && scroll != null)
                scrollItem = scroll.GetComponent<tk2dUIItem>();

            generate();
        }

        protected virtual void OnEnable()
        {
            if (scroll != null)
                scroll.OnScroll += onScroll;
            if (scrollItem != null)
            {
                scrollItem.OnDown += onScrollDown;
                scrollItem.OnUp += onScrollUp;
            }
        }

        protected virtual void OnDisable()
        {
            if (scroll != null)
                scroll.OnScroll -= onScroll;
            if (scrollItem != null)
            {
                scrollItem.OnDown -= onScrollDown;
                scrollItem.OnUp -= onScrollUp;
            }
        }

        protected abstract void preGenerationInitialize();

        protected abstract void setContentOfPlane(T plane, int index);

        protected abstract void postGenerationInitialize();

        private void generate()
        {
            if (preGenerationComplate)
                return;

            preGenerationInitialize();
            preGenerationComplate = true;

            planes = new Pool<T>(planePref);
            scrollManager = new ScrollManager<T>().initialize(scroll, planes, () => enterAndExitLines,
                numberOfPlanesCache, visibleAreaLengthCache, savedScrollPosition, scrollPositionSetter);

            for (int i = 0; i < planes.Count; i++)
            {
                setContentOfPlane(planes[i], i);
                setPositiontOfPlane(planes[i], i);
            }
            updateDots();

            postGenerationInitialize();
            postGenerationComplate = true;
        }

        /// <summary>
        /// Restores the scroll to the plane at position and keeps setter to store later positions.
        /// Before generation both are kept for the scroll manager to use when it is built.
        /// </summary>
        protected void saveScrollPosition(float position, Action<float> setter)
        {
            if (scrollManager == null)
            {
                savedScrollPosition = position;
                scrollPositionSetter = setter;
                return;
            }
            scrollManager.SaveScrollPosition(position, setter);
        }

        /// <summary>
        /// Planes are laid out one pitch apart from the content origin: right along a horizontal
        /// scroll, down along a vertical one.
        /// </summary>
        protected void setPositiontOfPlane(T plane, int index)
        {
            if (isHorizontal)
                plane.transform.localPosition = new Vector3(plane.TotalWidth * index, 0, 0);
            else
                plane.transform.localPosition = new Vector3(0, -plane.TotalHeight * index, 0);
        }

        /// <summary>
        /// Visible area: the screen less the content margins, cut down to whole planes.
        /// </summary>
        protected void calculateMaximumVisibleArea()
        {
            bool horizontal = isHorizontal;
            float area = horizontal ? CameraConfig.ScreenWidthPerUnits : CameraConfig.ScreenHeightPerUnits;
            if (contentOffset != null)
            {
                Vector3 offset = contentOffset.transform.localPosition;
                area -= 2 * Mathf.Abs(horizontal ? offset.x : offset.y);
            }

            float planeSize = horizontal ? planePref.TotalWidth : planePref.TotalHeight;
            if (planeSize > 0)
                area = Mathf.Max(1, Mathf.Floor(area / planeSize)) * planeSize;

            visibleAreaLength = area;
        }

        private void updateDots()
        {
            scrollDots.NumberOfDotPage = numberOfDotPageCache;
            scrollDots.UpdateScrollDots(scrollManager.ScrollPosition);
        }

        private void onScroll(tk2dUIScrollableArea area)
        {
            if (scrollManager == null)
                return;

            scrollManager.UpdateVisiblePlanes(enterAndExitAnimation, sensitivity, snapping, 10);
            scrollDots.UpdateScrollDots(scrollManager.ScrollPosition);
        }

        private void onScrollDown()
        {
            if (scrollManager != null)
                scrollManager.OnDown();
        }

        private void onScrollUp()
        {
            if (scrollManager != null)
                scrollManager.OnUp(sensitivity, snapping, 10);
        }
    }
}
