// Stand-in for the 2D Toolkit UI (tk2dUIItem, tk2dUITouch, tk2dUIManager, tk2dUIScrollableArea,
// tk2dUIMask). There is no touch input: the host presses, releases or taps an item, which raises
// the item's events in the library's order; scrollable areas keep their value and lengths, and a
// drag on their background item scrolls them.
using System;
using UnityEngine;

public struct tk2dUITouch
{
    public tk2dUITouch(TouchPhase phase, Vector2 position)
    {
        this.phase = phase;
        this.position = position;
    }

    public TouchPhase phase { get; private set; }
    public Vector2 position { get; private set; }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;

    private bool isPressed;
    private tk2dUITouch touch;

    public bool IsPressed
    {
        get { return isPressed; }
    }

    public tk2dUITouch Touch
    {
        get { return touch; }
    }

    // Host-facing: a finger goes down on this item (ignored when the item is inactive or disabled).
    public void Press()
    {
        if (isPressed || !isActiveAndEnabled)
        {
            return;
        }
        isPressed = true;
        touch = new tk2dUITouch(TouchPhase.Began, ScreenPosition());
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.RaiseAnyPress();
        }
        if (OnDown != null)
        {
            OnDown();
        }
        if (OnDownUIItem != null)
        {
            OnDownUIItem(this);
        }
    }

    // Host-facing: the finger lifts: OnUp, then OnClick (only if the pointer is still over the
    // item, as in tk2d), then OnRelease.
    public void Release()
    {
        Release(UnderPointer());
    }

    private void Release(bool over)
    {
        if (!isPressed)
        {
            return;
        }
        isPressed = false;
        touch = new tk2dUITouch(TouchPhase.Ended, touch.position);
        if (OnUp != null)
        {
            OnUp();
        }
        if (OnUpUIItem != null)
        {
            OnUpUIItem(this);
        }
        if (over && OnClick != null)
        {
            OnClick();
        }
        if (over && OnClickUIItem != null)
        {
            OnClickUIItem(this);
        }
        if (OnRelease != null)
        {
            OnRelease();
        }
        if (OnReleaseUIItem != null)
        {
            OnReleaseUIItem(this);
        }
    }

    // Host-facing: press and release at once.
    public void Tap()
    {
        Press();
        Release(true);
    }

    // The pointer is over the item's box collider (an item without one counts as under it).
    private bool UnderPointer()
    {
        Collider box = GetComponent<Collider>();
        Camera camera = Camera.main;
        if (box == null || camera == null)
        {
            return true;
        }
        Vector3 center, ext;
        box.Box(out center, out ext);
        Vector3 p = camera.ScreenToWorldPoint(Input.mousePosition);
        return Mathf.Abs(p.x - center.x) <= ext.x && Mathf.Abs(p.y - center.y) <= ext.y;
    }

    private Vector2 ScreenPosition()
    {
        Camera camera = Camera.main;
        return camera != null ? (Vector2)camera.WorldToScreenPoint(transform.position) : Vector2.zero;
    }
}

public class tk2dUIManager : MonoBehaviour
{
    private static tk2dUIManager instance;

    [SerializeField] private bool useMultiTouch;

    public event Action OnAnyPress;

    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<tk2dUIManager>();
            }
            return instance;
        }
    }

    public bool UseMultiTouch
    {
        get { return useMultiTouch; }
        set { useMultiTouch = value; }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    internal void RaiseAnyPress()
    {
        if (OnAnyPress != null)
        {
            OnAnyPress();
        }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes
    {
        XAxis,
        YAxis
    }

    public Axes scrollAxes = Axes.YAxis;

    [SerializeField] private float contentLength = 1f;
    [SerializeField] private float visibleAreaLength = 1f;
    [SerializeField] private float percent;
    [SerializeField] private float destValue;

    // The item whose drag scrolls the area: while it is pressed the content follows the pointer.
    public tk2dUIItem backgroundUIItem;
    private float dragStart = float.NaN;
    private float dragValue;

    public event Action<tk2dUIScrollableArea> OnScroll;

    private void Update()
    {
        if (backgroundUIItem == null || !backgroundUIItem.IsPressed || Track <= 0f || Camera.main == null)
        {
            dragStart = float.NaN;
            return;
        }
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        float pointer = scrollAxes == Axes.XAxis ? -p.x : p.y;
        if (float.IsNaN(dragStart))
        {
            dragStart = pointer;
            dragValue = percent;
        }
        Value = dragValue + (pointer - dragStart) / Track;
    }

    // Scroll position 0..1; a change raises OnScroll.
    public float Value
    {
        get { return percent; }
        set
        {
            value = Mathf.Clamp01(value);
            if (value == percent)
            {
                return;
            }
            SetScrollPercentWithoutEvent(value);
            if (OnScroll != null)
            {
                OnScroll(this);
            }
        }
    }

    public void SetScrollPercentWithoutEvent(float newScrollPercent)
    {
        percent = Mathf.Clamp01(newScrollPercent);
        destValue = percent * Track;
    }

    // Scroll target in content units (0..ContentLength-VisibleAreaLength; beyond it when over-scrolled).
    // Setting Value moves it there too, since nothing swipes here.
    public float DestValue
    {
        get { return destValue; }
        set { destValue = value; }
    }

    // How far the target lies past either end, as a fraction 0..1 of the visible length.
    public float DestCoeff
    {
        get
        {
            float over = destValue < 0f ? -destValue : Mathf.Max(0f, destValue - Track);
            return visibleAreaLength > 0f ? Mathf.Clamp01(over / visibleAreaLength) : 0f;
        }
    }

    // Speed of a finger swipe; there are no swipes here.
    public float SwipeCurrVelocity
    {
        get { return 0f; }
    }

    public float ContentLength
    {
        get { return contentLength; }
        set
        {
            contentLength = value;
            destValue = percent * Track;
        }
    }

    public float VisibleAreaLength
    {
        get { return visibleAreaLength; }
        set
        {
            visibleAreaLength = value;
            destValue = percent * Track;
        }
    }

    private float Track
    {
        get { return Mathf.Max(0f, contentLength - visibleAreaLength); }
    }
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1f, 1f);
    public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

    // Rebuilds the mask mesh in the real library; nothing is drawn here.
    public void Build()
    {
    }
}
