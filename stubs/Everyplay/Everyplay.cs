// Stand-in for the Everyplay plug-in (global class Everyplay): video recording is not supported
// off-device; the recording and pause flags are kept and the recording events are raised.
using System.Collections.Generic;
using UnityEngine;

public class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();
    public delegate void FaceCamRecordingPermissionDelegate(bool granted);

    // Readiness and face-cam permission come from the device, so off-device they are never raised.
#pragma warning disable CS0067
    public static event ReadyForRecordingDelegate ReadyForRecording;
    public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;
#pragma warning restore CS0067
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;

    private static bool recording;
    private static bool paused;
    private static Dictionary<string, object> metadata = new Dictionary<string, object>();

    public static bool IsSupported()
    {
        return false;
    }

    public static bool IsRecordingSupported()
    {
        return false;
    }

    public static bool IsRecording()
    {
        return recording;
    }

    public static bool IsPaused()
    {
        return paused;
    }

    public static void StartRecording()
    {
        recording = true;
        paused = false;
        if (RecordingStarted != null)
        {
            RecordingStarted();
        }
    }

    public static void StopRecording()
    {
        recording = false;
        paused = false;
        if (RecordingStopped != null)
        {
            RecordingStopped();
        }
    }

    public static void PauseRecording()
    {
        paused = recording;
    }

    public static void ResumeRecording()
    {
        paused = false;
    }

    public static void Show()
    {
        Debug.Log("Everyplay: Show (not available off-device)");
    }

    public static void ShowWithPath(string path)
    {
        Debug.Log("Everyplay: ShowWithPath " + path + " (not available off-device)");
    }

    public static void PlayLastRecording()
    {
        Debug.Log("Everyplay: PlayLastRecording (not available off-device)");
    }

    public static void SetMetadata(Dictionary<string, object> values)
    {
        foreach (KeyValuePair<string, object> pair in values)
        {
            metadata[pair.Key] = pair.Value;
        }
    }

    public static void ShowSharingModal()
    {
        Debug.Log("Everyplay: ShowSharingModal (not available off-device)");
    }
}
