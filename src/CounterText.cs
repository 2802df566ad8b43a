/*
 * Displays an integer on a text mesh and animates changes to it. Callers set a target through
 * SetWithAnimation or SetWithoutAnimation, and updateMesh compares it with the last target to
 * choose an increase or a decrease path. A large increase spawns a "+N" flight copy that moves in
 * and, when it finishes, triggers the pulse and step-by-step count-up; a small increase pulses
 * directly; a decrease shows the new value at once and floats a "-N" copy upward. OnValueChanged
 * fires whenever the shown number changes, including every counting step, and flight copies are
 * tracked so OnDisable can destroy any still moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC2;
using UnityEngine;
using Random = UnityEngine.Random;

public class CounterText : MonoBehaviour
{
    /// <summary>
    /// Step count for the count-up, and also the difference at or above which an increase gets a
    /// flight copy and stepped counting.
    /// </summary>
    [SerializeField]
    private int countOfAnimationIteration = 20;

    public Action<int> OnValueChanged = t => { };

    [SerializeField]
    private ShadowTextMesh textMesh;
    [SerializeField]
    private ShadowTextMesh flightText;

    /// <summary>
    /// Optional; when null, setText shows the plain integer string.
    /// </summary>
    public RC2Utill.RCAction<string, int> Formatter;

    /// <summary>
    /// Number currently shown while counting; -1 until a value is first set.
    /// </summary>
    private int valueForAnimation = -1;
    private readonly List<ShadowTextMesh> allAnimatedObjects = new List<ShadowTextMesh>();

    private Coroutine animationCoroutineCache;
    /// <summary>
    /// Write-only: assigning stops the previously stored coroutine first, so at most one count-up
    /// runs at a time.
    /// </summary>
    private Coroutine animationCoroutine
    {
        set
        {
            if(animationCoroutineCache != null)
                StopCoroutine(animationCoroutineCache);
            animationCoroutineCache = value;
        }
    }

    /// <summary>
    /// -1 marks that no value has been set yet.
    /// </summary>
    private int newValue = - 1;

    public int NewValue
    {
        get { return newValue; }
        set { SetWithAnimation(value); }
    }

    private int oldValue = -1;

    public int OldValue
    {
        get { return oldValue; }
    }

    /// <summary>
    /// Equal values pass through updateMesh with no text change and no callback.
    /// </summary>
    public void SetWithAnimation(int value)
    {
        newValue = value;
        updateMesh();
    }

    /// <summary>
    /// Syncs all three values, so a later animated call measures its difference from this one.
    /// </summary>
    public void SetWithoutAnimation(int value)
    {
        newValue = value;
        oldValue = value;
        valueForAnimation = value;
        setText(value);
        OnValueChanged.Invoke(value);
    }

    void OnDisable()
    {
        // Assigning null stops any running count-up.
        animationCoroutine = null;
        foreach (var animatedObject in allAnimatedObjects) {
            Destroy(animatedObject.gameObject);
        }
        allAnimatedObjects.Clear();
    }

    private void updateMesh()
    {
        if(newValue > oldValue)
        {
            incrementValue();
        }
        else if(newValue < oldValue)
        {
            decrementValue();
        }
    }

    private void incrementValue()
    {
        if (oldValue != -1)
        {
            // Example: with 20 iterations, going from 100 to 150 shows a "+50" flight copy, while
            // 100 to 110 only pulses.
            if(Mathf.Abs(newValue - oldValue) >= countOfAnimationIteration)
                generateFlightObjectDown("+" + TextFormatter.FormatNumber(Mathf.Abs(newValue - oldValue)));
            else
                scaleText();
        }
        else
        {
            // First value after the -1 start is shown directly, with no animation.
            setText(newValue);
            valueForAnimation = newValue;
            OnValueChanged.Invoke(valueForAnimation);
        }
        // Updated immediately, even though the shown text catches up later through the animation.
        oldValue = newValue;
    }

    private void decrementValue()
    {
        setText(newValue);
        valueForAnimation = newValue;

        // valueForAnimation was just set to newValue, so the flight copy is skipped only when the
        // new value is -1.
        if(valueForAnimation != -1)
            generateFlightObjectUp("-" + TextFormatter.FormatNumber(Mathf.Abs(newValue - oldValue)));
        oldValue = newValue;
        OnValueChanged.Invoke(valueForAnimation);
    }

    private void generateFlightObjectUp(string text)
    {
        var animatedObj = instantiateFlightText(text, new Vector3(0, 0.4f, 0));
        if (animatedObj == null)
            return;

        valueForAnimation = newValue;

        allAnimatedObjects.Add(animatedObj);
        animatedObj.transform.DOBlendableMoveBy(new Vector3(0, 1f, 0), 1)
            .OnComplete(() => {
                allAnimatedObjects.Remove(animatedObj);
                Destroy(animatedObj.gameObject);
            });
    }

    private void generateFlightObjectDown(string text)
    {
        var animatedObj = instantiateFlightText(text, new Vector3(0, -1f, 0));
        if (animatedObj == null)
            return;

        allAnimatedObjects.Add(animatedObj);
        // Eases in toward the counter; the pulse and count-up start only on arrival, so the old
        // number stays on screen until then.
        animatedObj.transform.DOBlendableMoveBy(new Vector3(0, 0.6f, 0), 0.8f)
            .SetEase(Ease.InCubic)
            .OnComplete(() => {
                scaleText();
                allAnimatedObjects.Remove(animatedObj);
                Destroy(animatedObj.gameObject);
            });
    }

    private void setText(int value)
    {
        string text;
        if (Formatter != null)
        {
            text = Formatter(value);
        }
        else
        {
            text = value.ToString();
        }

        textMesh.setText(text);
    }

    private ShadowTextMesh instantiateFlightText(string text, Vector3 position)
    {
        try
        {
            // Any exception is logged and null returned, which both callers treat as no flight
            // copy.
            var animatedObj = Instantiate(flightText);
            animatedObj.gameObject.SetActive(true);
            animatedObj.transform.parent = gameObject.transform;
            animatedObj.transform.localPosition = position;
            animatedObj.transform.localScale = Vector3.one;
            animatedObj.transform.rotation = gameObject.transform.rotation;
            animatedObj.gameObject.layer = gameObject.gameObject.layer;
            animatedObj.setText(text);
            return animatedObj;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return null;
        }
    }

    private void scaleText()
    {
        // Grows by 0.3 over 0.15 s, then shrinks by the same amount; blendable tweens add
        // together, so overlapping pulses combine.
        textMesh.transform.DOBlendableScaleBy(0.3f * Vector3.one, 0.15f)
            .SetEase(Ease.Linear)
            .OnComplete(() => {
                // Coroutines can't start on an inactive object, so the count-up is skipped then
                // and the text stays as it was.
                if(gameObject.activeInHierarchy)
                {
                    animationCoroutine = StartCoroutine(textAnimation());
                }
                textMesh.transform.DOBlendableScaleBy(-0.3f * Vector3.one, 0.15f).SetEase(Ease.Linear);
            });
    }

    private IEnumerator textAnimation()
    {
        if (Mathf.Abs(newValue - valueForAnimation) >= countOfAnimationIteration)
        {
            // Example: from 100 to 150 with 20 steps, integer division gives 2 per step, reaching
            // 140, and the lines after the loop jump to 150.
            var count = (newValue - valueForAnimation) / countOfAnimationIteration;
            count = count < 1 ? 1 : count;
            for (int i = 0; i < countOfAnimationIteration; ++i) {
                valueForAnimation += (int) count;
                setText(valueForAnimation);
                OnValueChanged.Invoke(valueForAnimation);
                // The tiny wait yields one step per frame at most.
                yield return new WaitForSeconds(0.0001f);
            }
        }
        // Always ends exactly on newValue, covering the remainder lost to integer division and
        // differences below the threshold.
        setText(newValue);
        valueForAnimation = newValue;
        OnValueChanged.Invoke(valueForAnimation);
    }
}
