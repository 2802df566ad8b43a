/*
 * Deactivates its own GameObject at each lifecycle point whose flag is set, but only when
 * whereHide is everywhere or inRelease. The other two choices make every flag a no-op. FixedUpdate
 * also switches this component off after its first call.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour
{
    public bool HideOnAwake = false;
    public bool HideOnStart = false;
    public bool HideOnFixedUpdate = false;
    public bool HideOnEnable = false;

    public WhereHide whereHide = WhereHide.everywhere;
    public enum WhereHide
    {
        everywhere,
        inDevise,
        inUnityEditor,
        inRelease
    }
    
    void Awake()
    {
        if (HideOnAwake)
            hide();
    }

    void OnEnable()
    {
        if (HideOnEnable)
            hide();
    }

    void Start()
    {
        if (HideOnStart)
            hide();
    }

    void FixedUpdate()
    {
        if (HideOnFixedUpdate)
            hide();
        // This runs even when HideOnFixedUpdate is false, so FixedUpdate fires at most once each
        // time the component is enabled.
        enabled = false;
    }

    void hide()
    {
        switch (whereHide)
        {
            case WhereHide.everywhere :
            case WhereHide.inRelease :
                gameObject.SetActive(false);
                break;
        }
    }
}
