/*
 * Shows and hides a game object through two event lists while tracking whether an opening or a
 * closing is in progress. Open activates the object and, if HasOnOpen is set, marks it opening and
 * runs OnOpen. Close either runs OnClose or deactivates the object at once. DOEStoped counts down
 * playing animations; when the count reaches zero it fires OnComplete and, during a close,
 * deactivates the object.
 */
using DOE;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

#pragma warning disable 0649 // "field is never assigned to" ignore


public class DOEOpeningClosing : DOEExecutorComponent {

    public override int CountOfPlayingDOE {
        get {
            return countOfPlayingDOECache;
        }
    }


    [HideInInspector]
    public bool HasOnOpen = false;
    [HideInInspector]
    public bool HasOnClose = false;

    [HideInInspector]
    public UnityEvent OnOpen;
    [HideInInspector]
    public UnityEvent OnClose;


    private DOEAnimation source;
    
    private bool isClosing;
    private bool isOpening;


    public bool IsClosing {
        get {
            return isClosing;
        }
    }

    public bool IsOpening {
        get {
            return isOpening;
        }
    }

    /// <summary>
    /// Deactivation ends any transition, so the next Open or Close starts fresh.
    /// </summary>
    void OnDisable() {
        isOpening = false;
        isClosing = false;
    }

    /// <summary>
    /// Activates first so animations on this object can run. A repeated Open while opening does
    /// nothing, but it still cancels a pending close.
    /// </summary>
    public void Open() {
        gameObject.SetActive(true);
        isClosing = false;
        if (isOpening) return;

        if (HasOnOpen) {
            isOpening = true;
            execut(OnOpen);
        }
    }

    public void Close() {
        isOpening = false;
        if (isClosing) return;

        if (HasOnClose) {
            isClosing = true;
            execut(OnClose);
        }
        else {
            // With no close animation, the object is hidden at once.
            gameObject.SetActive(false);
        }
    }

    public void ComplateClose() {
        if (!isClosing) return;
        isClosing = false;

        int count = OnClose.GetPersistentEventCount();
        for(int i = 0; i < count; i++) {
            var x = OnClose.GetPersistentTarget(i) as DOEAnimation;
            if (x != null) x.DOComplete();
        }
    }

    public void CompleteOpen() {
        if (!isOpening) return;
        isOpening = false;

        int count = OnOpen.GetPersistentEventCount();
        for(int i = 0; i < count; i++) {
            var x = OnOpen.GetPersistentTarget(i) as DOEAnimation;
            if (x != null) x.DOEComplete();
        }
    }

    public void Complete() {
        if (isClosing) ComplateClose();
        if (isOpening) CompleteOpen();
    }

    public override void DOEStoped(IDOEExecutable executable) {
        // Guards against more stop reports than starts by clamping the count to 0 and skipping the
        // completion path.
        if (countOfPlayingDOECache <= 0) { 
            Debug.LogErrorFormat("DOEOpeningClosing.DOEStoped : CountOfPlayingDOE is less than or equal to 0. Manager[{0}], DOTweenExtended[{1}]", this.ToString(), executable);
            countOfPlayingDOECache = 0;
            return;
        }

        countOfPlayingDOECache--;

        // Only the last animation to stop ends the transition.
        if (countOfPlayingDOECache == 0) {
            if (OnComplete != null) OnComplete();

            if (isClosing) {
                gameObject.SetActive(false);
                isClosing = false;
            }
            else {
                isOpening = false;
            }
        }
    }
}
