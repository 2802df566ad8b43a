/*
 * Controls gameplay video recording and sharing through the Everyplay plugin, behind one shared
 * instance that Init clones from a prefab. Two flags gate the work. EveryplayReadyForRecording is
 * turned on by the plugin's ready callback when the device supports recording and the player's
 * option allows it, and then follows that option whenever it changes. VideoBufferIsActive marks a
 * recording this class started that has not yet been stopped or shared. Every public action
 * returns at once while the ready flag is false. A typical run is StartRecording, then an optional
 * pause and resume, then ShareVideo, which stops recording, attaches metadata and opens the
 * sharing dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.UI;

namespace RC.SDK
{
    public sealed class EveryplayManager : BaseSDKManager
    {
        /// <summary>
        /// Gate for every action method; only OnReadyForRecording and the option-change handler
        /// write it.
        /// </summary>
        [System.NonSerialized]
        public bool EveryplayReadyForRecording = false;
        /// <summary>
        /// True from StartRecording until StopRecording or ShareVideo. Stop, Pause and Resume act
        /// only while it is set, so they leave alone a recording this class did not start.
        /// </summary>
        [System.NonSerialized]
        public bool VideoBufferIsActive = false;

        private static EveryplayManager instanceCache = null;
        //*------------------------------------------------------------*//

        private EveryplayManager()
        {
            ;
        }
        //*------------------------------------------------------------*//

        public static EveryplayManager Instance
        {
            get
            {
                return instanceCache;
            }
        }
        public static bool WasInit
        {
            get
            {
                // The null check short-circuits before InitWasSuccess, so asking before Init
                // neither throws nor logs a warning.
                if (Instance != null && Instance.InitWasSuccess)
                {
                    return true;
                }
                return false;
            }
        }
        //*------------------------------------------------------------*//

        public static void Init(EveryplayManager everyplayManager)
        {
            if (instanceCache == null)
            {                
                var newInstance = Instantiate(everyplayManager);
                instanceCache = newInstance;
                Instance.InitEveryplay();
            }
        }
        //*------------------------------------------------------------*//

        public void InitEveryplay()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.initEveryplay : Everyplay init");
            }
            // No plugin call is made here. InitWasSuccess becomes true at once, while recording
            // becomes possible only when the ready event arrives.
            DontDestroyOnLoad(gameObject);
            InitWasSuccess = true;
        }
        //*------------------------------------------------------------*//

        private void OnEnable()
        {
            // Handlers are attached only while enabled. A ready event raised while the object is
            // disabled is not seen here.
            Everyplay.ReadyForRecording += new Everyplay.ReadyForRecordingDelegate(OnReadyForRecording);
            Everyplay.RecordingStarted += new Everyplay.RecordingStartedDelegate(RecordingStarted);
            Everyplay.RecordingStopped += new Everyplay.RecordingStoppedDelegate(RecordingStopped);
            Everyplay.FaceCamRecordingPermission += new Everyplay.FaceCamRecordingPermissionDelegate(FaceCamRecordingPermission);

            CoreDataOptions.EveryplayVideoRecordingActiveCacheWasChanged += EveryplayVideoRecordingActiveCacheWasChanged;
        }
        private void OnDisable()
        {
            // New delegates over the same method and target compare equal, so these remove the
            // handlers added in OnEnable.
            Everyplay.ReadyForRecording -= new Everyplay.ReadyForRecordingDelegate(OnReadyForRecording);
            Everyplay.RecordingStarted -= new Everyplay.RecordingStartedDelegate(RecordingStarted);
            Everyplay.RecordingStopped -= new Everyplay.RecordingStoppedDelegate(RecordingStopped);
            Everyplay.FaceCamRecordingPermission -= new Everyplay.FaceCamRecordingPermissionDelegate(FaceCamRecordingPermission);

            CoreDataOptions.EveryplayVideoRecordingActiveCacheWasChanged -= EveryplayVideoRecordingActiveCacheWasChanged;
        }
        //*------------------------------------------------------------*//

        public void StartRecording()
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }

            // The plugin's own state is checked. If a recording is already running, it is left as
            // is and VideoBufferIsActive is not set.
            if (!Everyplay.IsRecording())
            {
                Everyplay.StartRecording();

                VideoBufferIsActive = true;

                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("EveryplayManager.StartRecording.");
                }
            }
        }
        public void StopRecording()
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }

            // Both conditions must hold, so a recording this class did not start is not stopped
            // here.
            if (Everyplay.IsRecording() && VideoBufferIsActive)
            {
                Everyplay.StopRecording();

                VideoBufferIsActive = false;

                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("EveryplayManager.StopRecording.");
                }
            }
        }
        //*------------------------------------------------------------*//

        public void PauseRecording()
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }

            // A second pause does nothing, because IsPaused is already true.
            if (!Everyplay.IsPaused() && VideoBufferIsActive)
            {
                Everyplay.PauseRecording();

                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("EveryplayManager.PauseRecording.");
                }
            }
        }
        public void ResumeRecording()
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }

            // Resumes only a paused recording that this class started.
            if (Everyplay.IsPaused() && VideoBufferIsActive)
            {
                Everyplay.ResumeRecording();

                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("EveryplayManager.ResumeRecording.");
                }
            }
        }
        //*------------------------------------------------------------*//

        public void OpenEveryplay()
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }
            Everyplay.Show();

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.OpenEveryplay : Show.");
            }
        }
        public void OpenEveryplay(string path)
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }
            // path is passed to the plugin unchanged.
            Everyplay.ShowWithPath(path);

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.OpenEveryplay : ShowWithPath " + path + ".");
            }
        }
        //*------------------------------------------------------------*//

        public void EditVideo()
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }
            // Plays back the most recent recording the plugin holds.
            Everyplay.PlayLastRecording();

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.EditVideo : PlayLastRecording.");
            }
        }
        //*------------------------------------------------------------*//

        public void ShareVideo(int levelId, string distance)
        {
            if (!EveryplayReadyForRecording)
            {
                return;
            }
            // Stopping comes first, before the metadata is set and the dialog opens. If this class
            // had no recording running, the stop does nothing and the dialog still opens.
            StopRecording();

            Dictionary<string, object> metadata = new Dictionary<string, object>();
            // The level name comes from the game mode for levelId; distance is passed exactly as
            // the caller formatted it.
            string levelName = CoreData.gameMode.GetLevelNameForShareVideo(levelId);
            metadata["location"] = levelName;
            metadata["distance"] = distance;

            Everyplay.SetMetadata(metadata);
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.ShareVideo : SetMetadata.");
            }
            Everyplay.ShowSharingModal();
            // Cleared even if StopRecording already cleared it. After sharing, Stop, Pause and
            // Resume do nothing until StartRecording runs again.
            VideoBufferIsActive = false;
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.ShareVideo : ShowSharingModal.");
            }
        }
        //*------------------------------------------------------------*//

        private void OnReadyForRecording(bool enabled)
        {
            // The support checks run before enabled is read, so an unsupported device never sets
            // the flag. A false enabled value leaves the flag unchanged, because only the true
            // path writes it.
            if (!Everyplay.IsSupported())
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("EveryplayManager.OnReadyForRecording : Not supported current device.");
                }
                return;
            }
            if (!Everyplay.IsRecordingSupported())
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("EveryplayManager.OnReadyForRecording : Recording not supported.");
                }
                return;
            }
            if (enabled)
            {
                // The player's option takes priority: with it off, the flag is not set even when
                // recording is available.
                if (!CoreDataOptions.EveryplayVideoRecordingActive)
                {
                    if (SplashDevMenu.isLogDebugInfo)
                    {
                        Debug.Log("EveryplayManager.OnReadyForRecording : Everyplay turn off.");
                    }
                    return;
                }
                EveryplayReadyForRecording = true;
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("EveryplayManager.OnReadyForRecording : Was active.");
                }
            }
        }
        //*------------------------------------------------------------*//

        private void RecordingStarted()
        {          
            // The started, stopped and face-cam callbacks only log; the action methods track
            // recording state on their own.
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.RecordingStarted.");
            }
        }
        private void RecordingStopped()
        {            
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.RecordingStopped.");
            }
        }
        private void FaceCamRecordingPermission(bool granted)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("EveryplayManager.FaceCamRecordingPermission : granted = " + granted + ".");
            }
        }
        //*------------------------------------------------------------*//

        private void EveryplayVideoRecordingActiveCacheWasChanged()
        {
            // Copies the option straight into the ready flag, so switching it in settings turns
            // every action method on or off at once.
            EveryplayReadyForRecording = CoreDataOptions.EveryplayVideoRecordingActive;
        }
        //*------------------------------------------------------------*//
 
    }
}
