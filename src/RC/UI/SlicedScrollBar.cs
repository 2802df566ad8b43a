/*
 * Draws a scroll-bar balloon sprite that follows a tk2d scrollable area along its scroll axis. Its
 * width is the track length scaled by the visible fraction of the content. Its centre maps the
 * scroll value onto the travel left between the two borders. Near either end it anchors to that
 * border and shrinks, never below a minimum. Pressing the content fades the balloon in and
 * releasing fades it out, each through a tween property that kills the previous fade.
 * originalBaloonWidth, set by calculateBaloonSize, is the base width the end shrinking starts
 * from.
 */
using System;
using DG.Tweening;
using UnityEngine;
namespace RC.UI
{
    public class SlicedScrollBar : MonoBehaviour
    {
        [SerializeField] private tk2dUIScrollableArea scrollableArea;
        [SerializeField] private tk2dUIItem scrollingContentUIItem;
        [SerializeField] private tk2dSlicedSprite slicedBaloon;
        [SerializeField] private BoxCollider scrollBoxCollider;

        private const float EPSILON = 0.01f;
        private const float PADDING = 0.3f;

        private float minBaloonSize;
        private float leftBorder;
        private float rightBorder;

        private Transform slicedBaloonTransformCache;
        private Transform slicedBaloonTransform
        {
            get
            {
                if (slicedBaloonTransformCache == null)
                    slicedBaloonTransformCache = slicedBaloon.transform;
                return slicedBaloonTransformCache;
            }
            set
            {
                slicedBaloonTransformCache = value;
            }
        }

        private float originalBaloonWidth;
        private float slicedBaloonWidth
        {
            get
            {
                return slicedBaloon.dimensions.x / CameraConfig.PixelsPerMeter;
            }
            set
            {
                slicedBaloon.dimensions = new Vector2(value * CameraConfig.PixelsPerMeter, slicedBaloon.dimensions.y);
            }
        }

        private float scrollAreaSizeCache;
        private float scrollAreaSize
        {
            get
            {
                return scrollAreaSizeCache;
            }
            set
            {
                // Changes smaller than EPSILON are ignored, so the width is recomputed only when
                // the content length really changes.
                if (Math.Abs(scrollAreaSizeCache - value) > EPSILON)
                {
                    scrollAreaSizeCache = value;
                    calculateBaloonSize();
                }
            }
        }

        private void OnEnable()
        {
            scrollableArea.OnScroll += onScrollAction;
            scrollingContentUIItem.OnDown += onDownOnScrollArea;
            scrollingContentUIItem.OnUp += onUpOnScrollArea;
        }

        private void Start()
        {
            // 15 pixels converted to world units.
            minBaloonSize = 15f / CameraConfig.PixelsPerMeter;

            leftBorder = PADDING;

            // The track runs from PADDING to the screen extent along the scroll axis, minus
            // PADDING; for other axis settings rightBorder stays 0.
            switch (scrollableArea.scrollAxes)
            {
                case tk2dUIScrollableArea.Axes.XAxis:
                    rightBorder = CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor) - PADDING;
                    break;
                case tk2dUIScrollableArea.Axes.YAxis:
                    rightBorder = CameraConfig.ScreenHeight / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor) - PADDING;
                    break;
            }

            calculateBaloonPosition(scrollableArea);
            // The balloon starts invisible and only appears through the press fade.
            slicedBaloon.color = ColorPresets.TRANSPARENT;
        }

        private void OnDisable()
        {
            scrollableArea.OnScroll -= onScrollAction;
            scrollingContentUIItem.OnDown -= onDownOnScrollArea;
            scrollingContentUIItem.OnUp -= onUpOnScrollArea;
        }

        private void onScrollAction(tk2dUIScrollableArea eventArea)
        {
            // Set before positioning so a change in content length updates the width first.
            scrollAreaSize = eventArea.ContentLength;
            calculateBaloonPosition(eventArea);
        }

        private Tween hotWeenBarOffAnimationCache;
        private Tween hotWeenBarOffAnimation
        {
            get
            {
                return hotWeenBarOffAnimationCache;
            }
            set
            {
                if (hotWeenBarOffAnimationCache != null)
                    hotWeenBarOffAnimationCache.Kill();
                hotWeenBarOffAnimationCache = value;
            }
        }

        private Tween hotWeenBarOnAnimationCache;
        private Tween hotWeenBarOnAnimation
        {
            get
            {
                return hotWeenBarOnAnimationCache;
            }
            set
            {
                if (hotWeenBarOnAnimationCache != null)
                    hotWeenBarOnAnimationCache.Kill();
                hotWeenBarOnAnimationCache = value;
            }
        }

        private void onDownOnScrollArea()
        {
            // Assigning null kills any fade still running, because the property setter kills the
            // old tween.
            if (hotWeenBarOnAnimation != null)
                hotWeenBarOnAnimation = null;
            if (hotWeenBarOffAnimation != null)
                hotWeenBarOffAnimation = null;

            // When the scroll collider is narrower than 0.1 units, no fade starts, so the balloon
            // keeps its current colour.
            if (scrollBoxCollider.size.x < 0.1)
                return;

            // The completion callback clears the property, so a later press does not kill a
            // finished tween.
            hotWeenBarOnAnimation = slicedBaloon.DOColor(ColorPresets.NORMAL, 0.1f).OnComplete(() =>
            {
                hotWeenBarOnAnimation = null;
            }).SetEase(Ease.Linear);
        }

        private void onUpOnScrollArea()
        {
            if (hotWeenBarOnAnimation != null)
                hotWeenBarOnAnimation = null;
            if (hotWeenBarOffAnimation != null)
                hotWeenBarOffAnimation = null;

            if (scrollBoxCollider.size.x < 0.1)
                return;

            hotWeenBarOffAnimation = slicedBaloon.DOColor(ColorPresets.TRANSPARENT, 0.4f).OnComplete(() =>
            {
                hotWeenBarOffAnimation = null;
            }).SetEase(Ease.Linear);
        }



        private void calculateBaloonPosition(tk2dUIScrollableArea eventArea)
        {
            // trackSize is how far the content can scroll; moveSize is how far the balloon can
            // travel. For content 40, visible 10, borders 0.3 to 10.3 and a 2.5-wide balloon,
            // these are 30 and 7.5, a ratio of 4.
            float trackSize = eventArea.ContentLength - eventArea.VisibleAreaLength;
            float moveSize = rightBorder - leftBorder - slicedBaloonWidth;
            float areaMovingSizeMultiplier = trackSize / moveSize;
            // Continuing the example, DestValue 15 gives 0.3 + 15 / 4 + 1.25 = 5.3 as the
            // balloon's centre.
            float newBaloonPosition = leftBorder + eventArea.DestValue / areaMovingSizeMultiplier + slicedBaloonWidth / 2;
            float halfBaloonSize = originalBaloonWidth / 2;

            // Within half the original width of an edge, the balloon is pinned to that border by
            // its matching anchor, so shrinking happens away from the edge.
            if (newBaloonPosition < leftBorder + halfBaloonSize)
            {
                slicedBaloon.anchor = tk2dBaseSprite.Anchor.MiddleLeft;
                slicedBaloonTransform.localPosition = new Vector3(leftBorder, slicedBaloonTransform.localPosition.y, slicedBaloonTransform.localPosition.z);
            }
            else if (newBaloonPosition > rightBorder - halfBaloonSize)
            {
                slicedBaloon.anchor = tk2dBaseSprite.Anchor.MiddleRight;
                slicedBaloonTransform.localPosition = new Vector3(rightBorder, slicedBaloonTransform.localPosition.y, slicedBaloonTransform.localPosition.z);
            }
            else
            {
                slicedBaloon.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
                slicedBaloonTransform.localPosition = new Vector3(newBaloonPosition, slicedBaloonTransform.localPosition.y, slicedBaloonTransform.localPosition.z);
            }

            float newBaloonSize = 0;
            switch (slicedBaloon.anchor)
            {
                case tk2dBaseSprite.Anchor.MiddleLeft:
                    // Shrinks by the fraction DestCoeff of the original width, clamped at
                    // minBaloonSize.
                    newBaloonSize = originalBaloonWidth - originalBaloonWidth * eventArea.DestCoeff;
                    if (newBaloonSize < minBaloonSize)
                        newBaloonSize = minBaloonSize;
                    slicedBaloonWidth = newBaloonSize;
                    break;
                case tk2dBaseSprite.Anchor.MiddleCenter:
                    // In the middle the balloon returns to its full proportional width.
                    calculateBaloonSize();
                    break;
                case tk2dBaseSprite.Anchor.MiddleRight:
                    newBaloonSize = originalBaloonWidth - originalBaloonWidth * eventArea.DestCoeff;
                    if (newBaloonSize < minBaloonSize)
                        newBaloonSize = minBaloonSize;
                    slicedBaloonWidth = newBaloonSize;
                    break;
            }
        }

        private void calculateBaloonSize()
        {
            // Skipped when the content length is near zero, which would otherwise divide by zero.
            if (Math.Abs(scrollAreaSize) < EPSILON)
                return;

            // Track length times visible fraction: a 10-unit track and content 40 give 10 × (10 /
            // 40) = 2.5.
            slicedBaloonWidth = (rightBorder - leftBorder) * ((rightBorder - leftBorder) / scrollAreaSize);
            originalBaloonWidth = slicedBaloonWidth;
        }
    }
}
