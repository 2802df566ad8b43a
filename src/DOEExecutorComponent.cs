using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Manager that plays the DOEAnimations wired to a UnityEvent and counts them while they run;
/// OnComplete is raised when the last one stops.
/// </summary>
public class DOEExecutorComponent : DOEAbstractManager
{
    protected int countOfPlayingDOECache = 0;

    public Action OnComplete;

    public override int CountOfPlayingDOE
    {
        get
        {
            return countOfPlayingDOECache;
        }
    }

    public override void DOEStarted(IDOEExecutable executable)
    {
        countOfPlayingDOECache++;
    }

    public override void DOEStoped(IDOEExecutable executable)
    {
        if (countOfPlayingDOECache <= 0)
        {
            countOfPlayingDOECache = 0;
            return;
        }
        countOfPlayingDOECache--;
        if (countOfPlayingDOECache == 0 && OnComplete != null)
        {
            OnComplete();
        }
    }

    /// <summary>
    /// Points the animations the event calls back here, then invokes it; each animation it starts
    /// reports through DOEStarted.
    /// </summary>
    protected void execut(UnityEvent e)
    {
        if (e == null)
        {
            return;
        }
        int count = e.GetPersistentEventCount();
        for (int i = 0; i < count; i++)
        {
            var anim = e.GetPersistentTarget(i) as DOEAnimation;
            if (anim == null || anim.Source == this)
            {
                continue;
            }
            // A playing animation taken over from another manager is counted here from now on.
            bool playing = anim.tween != null && anim.tween.IsPlaying();
            if (playing && anim.Source != null)
            {
                anim.Source.ManagerOfDOEExecutableChanged(anim);
            }
            anim.Source = this;
            if (playing)
            {
                DOEStarted(anim);
            }
        }
        e.Invoke();
    }
}
