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
        }
        //*------------------------------------------------------------*//

        public static bool EveryplayReadyForRecording
        {
            // Always false, so callers that gate on it see recording as never ready.
            get
            {
                return false;
            }
        }
        //*------------------------------------------------------------*//

        public static bool VideoBufferIsActive
        {
            // Always false. The static actions below return without doing anything and never reach
            // everyplayManager.
            get
            {
                return false;
            }
        }
        //*------------------------------------------------------------*//

        public static void StartRecording()
        {
        }
        public static void StopRecording()
        {
        }
        //*------------------------------------------------------------*//

        public static void PauseRecording()
        {
        }
        public static void ResumeRecording()
        {
        }
        //*------------------------------------------------------------*//

        public static void OpenEveryplay()
        {
        }
        public static void OpenEveryplay(string path)
        {
        }
        //*------------------------------------------------------------*//

        public static void EditVideo()
        {
        }
        //*------------------------------------------------------------*//

        public static void ShareVideo(int levelId, string distance)
        {
        }
        //*------------------------------------------------------------*//
    }
}
