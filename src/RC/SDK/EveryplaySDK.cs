/*
 * Static front for video recording and sharing. Each call forwards to the shared EveryplayManager
 * instance once EveryplayManager.WasInit is true, and does nothing before that. Init on the scene
 * component creates that instance from the serialized prefab, at most once across all components.
 * The two static properties return false instead of throwing while the manager is absent.
 */
using UnityEngine;

namespace RC.SDK {
    //*------------------------------------------------------------*//

    public class EveryplaySDK : BaseSDK
    {
        public EveryplaySDK() : base() { ; }
        //*------------------------------------------------------------*//

        [SerializeField]
        private EveryplayManager everyplayManager;
        //*------------------------------------------------------------*//

        public override void Init()
        {
            // WasInit is set only by the component that created the manager. Another component
            // that finds the manager already running stays uninitialized and logs nothing.
            if (!WasInit && everyplayManager != null && !EveryplayManager.WasInit)
            {
                EveryplayManager.Init(everyplayManager);
                WasInit = true;
            }
        }
        //*------------------------------------------------------------*//

        public static bool EveryplayReadyForRecording
        {
            // False until the manager is initialized and Everyplay has reported ready.
            get
            {
                return EveryplayManager.WasInit && EveryplayManager.Instance.EveryplayReadyForRecording;
            }
        }
        //*------------------------------------------------------------*//

        public static bool VideoBufferIsActive
        {
            // False until the manager is initialized. The static actions below do nothing until then.
            get
            {
                return EveryplayManager.WasInit && EveryplayManager.Instance.VideoBufferIsActive;
            }
        }
        //*------------------------------------------------------------*//

        public static void StartRecording()
        {
            // Each wrapper checks the manager first. The manager also requires its own ready flag,
            // so a call can pass this check and still do nothing.
            if (EveryplayManager.WasInit)
            {
                EveryplayManager.Instance.StartRecording();
            }
        }
        public static void StopRecording()
        {
            if (EveryplayManager.WasInit)
            {
                EveryplayManager.Instance.StopRecording();
            }
        }
        //*------------------------------------------------------------*//

        public static void PauseRecording()
        {
            if (EveryplayManager.WasInit)
            {
                EveryplayManager.Instance.PauseRecording();
            }
        }
        public static void ResumeRecording()
        {
            if (EveryplayManager.WasInit)
            {
                EveryplayManager.Instance.ResumeRecording();
            }
        }
        //*------------------------------------------------------------*//

        public static void OpenEveryplay()
        {
            if (EveryplayManager.WasInit)
            {
                EveryplayManager.Instance.OpenEveryplay();
            }
        }
        public static void OpenEveryplay(string path)
        {
            if (EveryplayManager.WasInit)
            {
                EveryplayManager.Instance.OpenEveryplay(path);
            }
        }
        //*------------------------------------------------------------*//

        public static void EditVideo()
        {
            if (EveryplayManager.WasInit)
            {
                EveryplayManager.Instance.EditVideo();
            }
        }
        //*------------------------------------------------------------*//

        public static void ShareVideo(int levelId, string distance)
        {
            if (EveryplayManager.WasInit)
            {
                // The manager stops the running recording before it opens the share dialog.
                EveryplayManager.Instance.ShareVideo(levelId, distance);
            }
        }
        //*------------------------------------------------------------*//
    }
}
