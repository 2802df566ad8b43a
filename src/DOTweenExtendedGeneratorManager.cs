/*
 * Clones a set of template DOE animations onto every button at startup, then restarts all the
 * clones together by id. OnComplate fires once they have all finished. Each clone reports back
 * through DOEStarted and DOEStoped, which keep a count of playing animations. The isRuning flag
 * blocks TryRun while a run is counted as active, and it is cleared only when the count falls back
 * to zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class DOTweenExtendedGeneratorManager : DOEAbstractManager, IDOEExecutable
{
    [SerializeField]
    private GameObject[] buttons;
    [SerializeField]
    private DOEAnimation animations;

    public UnityEvent OnComplate;

    private DOEAnimation[] animButtons;

    private bool isRuning = true;

    private DOEAbstractManager sourceCache;
    public DOEAbstractManager Source
    {
        get
        {
            return sourceCache;
        }

        set
        {
            sourceCache = value;
        }
    }

    private int countOfPlayingDOECache = 0;

    public override int CountOfPlayingDOE
    {
        get
        {
            return countOfPlayingDOECache;
        }
    }

    public override bool IsPlaying
    {
        get
        {
            return countOfPlayingDOECache > 0;
        }
    }

    protected virtual void Awake()
    {
        // Every template component is added to every button, and animButtons keeps every copy,
        // so ForceRun restarts all of them.
        var anims = animations.GetComponents<DOEAnimation>();
        // There is one slot per button per template component, so 3 buttons and 2 templates give 6
        // clones.
        animButtons = new DOEAnimation[buttons.Length * anims.Length];
        int index = 0;
        for (int i = 0; i < buttons.Length; i++)
        {
            foreach (var item in anims)
            {
                DOEAnimation animNew = buttons[i].AddComponent<DOEAnimation>();
                item.CopyFields(animNew);

                animButtons[index++] = animNew;

                animNew.CreateTween();
                // From-tweens are completed at once, so each button rests at the tween's end state
                // instead of mid-animation.
                if (animNew.isFrom)
                {
                    animNew.tween.Complete();
                }
                
            }
        }
    }

    public void TryRun(string id)
    {
        // isRuning starts true, so calls here are ignored until a counted run has ended; ForceRun
        // skips this check.
        if (isRuning)
        {
            return;
        }
        ForceRun(id);
    }

    public void ForceRun(string id)
    {
        isRuning = true;
        foreach (var item in animButtons)
        {
            item.Source = this;
            item.DOERestartById(id);
        }
    }

    public override void DOEStarted(IDOEExecutable executable)
    {
        countOfPlayingDOECache++;
    }

    public override void DOEStoped(IDOEExecutable executable)
    {
        // A stop without a matching start is logged, and the count is clamped to zero instead of
        // going negative.
        if (countOfPlayingDOECache <= 0)
        {
            Debug.LogError("DOTweenExtendedGeneratorManager.DOEStoped : CountOfPlayingDOE is less than or equal to 0. Manager[" + this + "], DOTweenExtended[ " + executable + " ]");
            countOfPlayingDOECache = 0;
            return;
        }
        countOfPlayingDOECache--;
        // OnComplate fires only on the transition to zero while a run is active, so it fires once
        // per run.
        if (countOfPlayingDOECache == 0 && isRuning)
        {
            isRuning = false;
            if (OnComplate != null)
            {
                OnComplate.Invoke();
            }
        }
    }

    /// <summary>
    /// A clone that moves to another manager is counted as stopped, so it no longer holds this
    /// manager's count above zero.
    /// </summary>
    public override void ManagerOfDOEExecutableChanged(IDOEExecutable executable)
    {
        DOEStoped(executable);
    }
}
