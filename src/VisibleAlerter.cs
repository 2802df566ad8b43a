/*
 * Republishes Unity's visibility callbacks, which Unity sends only to objects with a Renderer, as
 * C# events; Start logs an error when no Renderer is attached, and each event is raised only when
 * it has subscribers.
 */
using UnityEngine;

public class VisibleAlerter : MonoBehaviour
{
    public delegate void VisibleAction();

    public event VisibleAction OnObjectVisible;
    public event VisibleAction OnObjectInvisible;

    private void Start()
    {
        if (!GetComponent<Renderer>())
        {
            Debug.LogError("VisibleAlerter.Start : Object " + gameObject.name + " dosn't contain any renderer fot VisibleAlerter!");
        }
    }

    private void OnBecameVisible()
    {
        if (OnObjectVisible != null) OnObjectVisible();
    }

    private void OnBecameInvisible()
    {
        if (OnObjectInvisible != null) OnObjectInvisible();
    }
}
