/*
 * Animates a vertically filling bar toward a value, with a label that rides at the top of the fill
 * and shows the rounded value. Every write to CurrentValue, including each step of the DOTween
 * tween started by SetValue, re-runs onParameterUpdate. That method sets the clip height, label
 * position and text, and picks Normal or Overflow. The state then sets the fill color and pointer
 * sprite from two dictionaries; Awake fills the color one. IndicateOverflow pulses the label's
 * scale on its own.
 */
using UnityEngine;
using System;

using RC;

using DG.Tweening;
using DG.Tweening.Core;

public class UIProgressBar : MonoBehaviour
{
    // MARK: - Subclasses

    public enum ProgressBarIcon
    {
        Mass = 230
    }

    public enum ProgressBarState
    {
        Normal  = 0,
        Overflow = 1
    }

    // MARK: - Exposed

    [SerializeField]
    private tk2dClippedSprite progressIndicator;

    [SerializeField]
    private Transform         labelTransform;

    [SerializeField]
    private tk2dSprite        labelIcon;

    [SerializeField]
    private tk2dSprite  pointerSprite;
    
    [SerializeField]
    private ShadowTextMesh    labelTextMesh;

    [SerializeField]
    private float             tweenDuration = 1f;

    [SerializeField]
    private Ease              tweenEasyType = Ease.InQuart;

    [SerializeField]
    public float MaxValue = 0f;

    [SerializeField]
    private Color normalColor = Color.green;

    [SerializeField]
    private Color overflowColor = Color.red;

    [SerializeField]
    private ProgressBarIcon   barIcon       = ProgressBarIcon.Mass;

    [SerializeField]
    private int               roundDecimals = 0;

    // MARK: - Caches

    private Tweener progressTweener;
    private Tweener pointerTweener;

    private float  currentValue = 0f;

    /// <summary>
    /// Pointer sprite IDs for each state, looked up in onStateChanged.
    /// </summary>
    private System.Collections.Generic.Dictionary<ProgressBarState, int> stateSprites = new System.Collections.Generic.Dictionary<ProgressBarState, int> {
        { ProgressBarState.Normal, 232 },
        { ProgressBarState.Overflow, 231 }
    };

    /// <summary>
    /// Stays empty until Awake copies the serialized colors in; a lookup in onStateChanged before
    /// that finds no key.
    /// </summary>
    private System.Collections.Generic.Dictionary<ProgressBarState, Color> stateColors = new System.Collections.Generic.Dictionary<ProgressBarState, Color> ();
    private ProgressBarState state;

    // MARK: - Properties

    public float CurrentValue
    {
        get
        {
            return currentValue;
        }

        set
        {
            currentValue = value;
            onParameterUpdate();
        }
    }

    public ProgressBarState BarState
    {
        get
        {
            return state;
        }

        set
        {
            // Redraws only on an actual change, so Awake calls onStateChanged directly to apply
            // the initial Normal state.
            if (value != state)
            {
                state = value;
                onStateChanged();
            }
        }
    }

    // MARK: - Methods

    public void SetValueImmediately(float value)
    {
        // Uses a zero-duration tween instead of assigning CurrentValue, so any running tween is
        // still killed.
        SetValue(value, 0f, Ease.Linear);
    }

    public void SetValue(float value)
    {
        SetValue (value, tweenDuration, tweenEasyType);
    }

    public void SetValue(float value, float duration, Ease easyType)
    {
        // The previous tween is killed so two tweens never write CurrentValue at once; the new
        // tween starts from the value reached so far.
        if (progressTweener != null)
        {
            progressTweener.Kill();
        }

        progressTweener = DOTween.To(x => CurrentValue = x, CurrentValue, value, duration).SetEase(easyType);
    }

    public void SetMaxValue(float maxValue)
    {
        // Redraws with the current value only when the maximum changes; assigning the public
        // MaxValue field directly does not redraw.
        if (maxValue != MaxValue)
        {
            MaxValue = maxValue;
            onParameterUpdate();
        }
    }

    public void IndicateOverflow()
    {
        // A new pulse starts only when none is running: scale to 1.15 over 0.5 seconds with 4 yoyo
        // loops (grow, shrink, grow, shrink), so the label ends at its starting scale. Calls made
        // during a pulse are ignored.
        if (pointerTweener == null || !pointerTweener.IsActive() || pointerTweener.IsComplete())
        {
            pointerTweener = labelTransform.DOScale(1.15f, 0.5f)
                .SetEase(Ease.InOutQuart)
                .SetLoops(4, LoopType.Yoyo)
                .SetAutoKill(true);
        }
    }
    

    // MARK: - Lifecycle

    private void Awake()
    {
        // The icon's sprite ID is the enum value itself.
        labelIcon.SetSprite((int)barIcon);

        stateColors [ProgressBarState.Normal] = normalColor;
        stateColors [ProgressBarState.Overflow] = overflowColor;
        onStateChanged ();
    }

    private void OnDestroy()
    {
        // Killing both tweens stops them from writing to this object's components after it is
        // destroyed.
        if (progressTweener != null)
        {
            progressTweener.Kill();
        }

        if (pointerTweener != null)
        {
            pointerTweener.Kill();
        }
    }

    private void Start()
    {
        
    }

    // MARK: - Private methods

    private void onParameterUpdate()
    {
        // The fill fraction is capped at 1, while the text and state use the raw value: max 100
        // with value 150 gives a full bar, text 150 and Overflow. With MaxValue 0, any positive
        // value divides to infinity and is capped to 1.
        float percentMaxValue = Mathf.Min(1f, currentValue / MaxValue);

        Rect r            = progressIndicator.ClipRect;
        r.height          = percentMaxValue;
        progressIndicator.ClipRect = r;

        // Twice the extents is the full bar height, so the label sits 0.1 above the top of the
        // fill: fraction 0.5 with extents.y 1.5 puts it at 1.6.
        labelTransform.localPosition = new Vector3(labelTransform.localPosition.x, 0.1f + 2f * percentMaxValue * progressIndicator.GetBounds().extents.y, labelTransform.localPosition.z);

        labelTextMesh.setText(Math.Round(currentValue, roundDecimals).ToString());

        // A value exactly equal to MaxValue still counts as Normal.
        ProgressBarState newState = (currentValue > MaxValue) ? ProgressBarState.Overflow : ProgressBarState.Normal;
        BarState = newState;
    }

    private void onStateChanged()
    {
        progressIndicator.color = stateColors [state];
        pointerSprite.SetSprite (stateSprites [state]);
    }
}
