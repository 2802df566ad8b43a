/*
 * Times one run of a MonoBehaviour that also implements IDOEExecutable: TryRun starts a coroutine
 * on that component which waits Duration() seconds, then FinishPlayDOE clears the running state,
 * invokes ComplateTween and reports the stop. The manager read from Source at start is held until
 * that stop, so both reports reach the same manager. CountOfLoop separately counts down a
 * coroutine that calls a rewind action after each wait.
 */
using DG.Tweening.Core;
using System;
using System.Collections;
using UnityEngine;

public class DOEControllerOfAnimationProcess<T> where T : MonoBehaviour, IDOEExecutable
{
    public DOGetter<float> Duration;
    public Action ComplateTween;
    public int CountOfLoop = 0;
    private T executable;
    private DOEAbstractManager manager;


    private Coroutine coroutine = null;
    private float startCoroutine;
    private bool isPlaying = false;
    private bool isLooping = false;

    public DOEControllerOfAnimationProcess(T executable)
    {
        this.executable = executable;
    }

    public bool IsPlaying { get { return isPlaying; } }
    public bool IsLooping { get { return isLooping; } }

    public bool TryRun()
    {
        // Unity cannot start coroutines on an inactive GameObject, so the run is refused instead.
        if (!executable.gameObject.activeInHierarchy)
            return false;

        ForceStop();
        // A run cut short here was already reported as started, and its single stop is reported
        // when this run finishes, so the manager is told of a start only when none is playing.
        if (!isPlaying)
        {
            manager = executable.Source;
            if (manager != null)
                manager.DOEStarted(executable);
        }
        isPlaying = true;

        // Duration is read once here, so later changes don't alter a run already waiting.
        coroutine = executable.StartCoroutine(onComplateCoroutine(Duration()));
        return true;
    }

    public bool TryRunLoop(float duration, int countOfLoop, Action rewind)
    {
        if (!executable.gameObject.activeInHierarchy || IsLooping || countOfLoop == 0)
            return false;

        CountOfLoop = countOfLoop;

        return true;
    }

    public void FinishLoop()
    {
        CountOfLoop = 0;
    }



    public void FinishPlayDOE()
    {
        // Fields are reset before the callbacks, so ComplateTween can call TryRun and start a
        // fresh run that sees isPlaying false and reports its own start.
        var managerBuffer = manager;
        manager = null;

        coroutine = null;
        isPlaying = false;

        if (ComplateTween != null)
            ComplateTween();

        if (managerBuffer != null)
            managerBuffer.DOEStoped(executable);
    }

    public void ForceStop()
    {
        if (coroutine == null)
            return;

        executable.StopCoroutine(coroutine);
        coroutine = null;
    }

    IEnumerator onComplateCoroutine(float seconds)
    {
        startCoroutine = Time.time;
        yield return new WaitForSeconds(seconds);
        FinishPlayDOE();
    }

    IEnumerator loopWithCounterCoroutine(float seconds, Action rewind)
    {
        isLooping = true;
        while (CountOfLoop != 0)
        {
            yield return new WaitForSeconds(seconds);
            rewind();

            // A negative count is never decremented, so it loops until FinishLoop sets zero; a
            // count of 3 gives three waits and three rewinds.
            if (CountOfLoop > 0)
                CountOfLoop--;
        }
        isLooping = false;
    }
}
