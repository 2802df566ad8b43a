using UnityEngine;

/// <summary>
/// Component that plays IDOEExecutables and counts them: each one set to report here calls
/// DOEStarted when it starts and DOEStoped when it stops.
/// </summary>
public abstract class DOEAbstractManager : MonoBehaviour
{
    public abstract int CountOfPlayingDOE { get; }

    public virtual bool IsPlaying
    {
        get
        {
            return CountOfPlayingDOE > 0;
        }
    }

    public abstract void DOEStarted(IDOEExecutable executable);

    public abstract void DOEStoped(IDOEExecutable executable);

    /// <summary>
    /// The executable now reports to another manager; by default that counts as its stop here.
    /// </summary>
    public virtual void ManagerOfDOEExecutableChanged(IDOEExecutable executable)
    {
        DOEStoped(executable);
    }
}
