/*
 * Gives each SDK manager a readiness flag. It reads true only while the flag is set and the
 * component and its GameObject still exist. Any false read logs a warning.
 */
using UnityEngine;
using RC.UI;

public class BaseSDKManager : MonoBehaviour
{
    private bool initWasSuccess = false;
    //*------------------------------------------------------------*//

    protected bool InitWasSuccess
    {
        get
        {
            // Unity's overloaded == makes this check false once the component or its GameObject
            // has been destroyed.
            if (this != null && initWasSuccess && gameObject != null)
            {
                return true;
            }
            Debug.LogWarning("BaseSDKManager.InitWasSuccess : " + initWasSuccess + " gameObject " + (this != null && gameObject != null));
            return false;
        }
        set
        {
            initWasSuccess = value;
        }
    }
    //*------------------------------------------------------------*//
}
