/*
 * Common base for the SDK components. It holds an initialization flag whose setter logs success or
 * failure under the SDK's name, and offers that flag publicly as SDKWasInit. It declares the Init
 * each SDK must implement, plus empty overridable Unity callbacks.
 */
using UnityEngine;
using RC.UI;

namespace RC.SDK
{
    public abstract class BaseSDK : MonoBehaviour, IBaseSDK
    {
        private bool wasInit = false;
        private string sdkName = string.Empty;
        //*------------------------------------------------------------*//

        public bool SDKWasInit
        {
            get
            {
                return WasInit;
            }
        }
        protected bool WasInit
        {
            get
            {
                return wasInit;
            }
            set
            {
                // Every assignment logs: true writes the success message, and false writes a
                // warning even if the flag was already false.
                wasInit = value;
                if (wasInit)
                {
                    SuccessfullInitLog();
                }
                else
                {
                    FailInitLog();
                }
            }
        }
        protected string SDKName
        {
            get
            {
                // The GameObject name is read on first use and kept. If the name is empty, it is
                // read again on each call.
                if (sdkName == string.Empty)
                {
                    sdkName = gameObject.name;
                }
                return sdkName;
            }
        }
        //*------------------------------------------------------------*//

        public void SuccessfullInitLog()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("BaseSDK.SuccessfullInitLog : sdk " + SDKName + " has been successfully initialized.");
            }
        }
        public void FailInitLog()
        {
            // Unlike the success message, this warning is written whether or not debug logging is
            // on.
            Debug.LogWarning("BaseSDK.FailInitLog : initialization " + SDKName + " was failed.");
        }
        //*------------------------------------------------------------*//

        #region unity lifecircle methods
        protected virtual void Awake()
        {

        }
        protected virtual void OnEnable()
        {

        }
        protected virtual void Start()
        {

        }
        protected virtual void Update()
        {

        }
        protected virtual void OnDisable()
        {

        }
        protected virtual void OnDestroy()
        {

        }
        //*------------------------------------------------------------*//
        #endregion

        #region abstract methods
        public abstract void Init();
        //*------------------------------------------------------------*//
        #endregion
    }
}
