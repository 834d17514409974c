// Stand-in for the Everyplay SDK (gameplay recording and sharing): keeps whether it is recording and the
// metadata set; starting and stopping raise RecordingStarted/RecordingStopped at once, TakeThumbnail
// raises ThumbnailTextureReady with the target texture. Nothing is recorded.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps only the recording flag and the metadata. Nothing is captured, ReadyForRecording is never
/// raised, and TakeThumbnail hands back the target texture with nothing drawn on it. Show and
/// PlayLastRecording just log, where the SDK opens its own view.
/// </summary>
public class Everyplay : MonoBehaviour
{
    public delegate void ReadyForRecordingDelegate(bool enabled);
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();
    public delegate void ThumbnailTextureReadyDelegate(Texture2D texture, bool portrait);

    public static event ReadyForRecordingDelegate ReadyForRecording;
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;
    public static event ThumbnailTextureReadyDelegate ThumbnailTextureReady;

    public static bool recording;
    public static Dictionary<string, object> metadata = new Dictionary<string, object>();
    static Texture2D thumbnailTarget;

    public static void StartRecording()
    {
        if (recording) return;
        recording = true;
        RecordingStarted?.Invoke();
    }

    public static void StopRecording()
    {
        if (!recording) return;
        recording = false;
        RecordingStopped?.Invoke();
    }

    public static void TakeThumbnail()
    {
        if (thumbnailTarget != null) ThumbnailTextureReady?.Invoke(thumbnailTarget, false);
    }

    public static void SetThumbnailTargetTexture(Texture2D texture) { thumbnailTarget = texture; }

    public static void SetMetadata(string key, object val) { metadata[key] = val; }

    public static void SetAudioResamplerQuality(int quality) { }

    public static void SetLowMemoryDevice(bool state) { }

    public static void PlayLastRecording() { Debug.Log("Everyplay: play last recording"); }

    public static void Show() { Debug.Log("Everyplay: show"); }

    public static void ShowWithPath(string path) { Debug.Log("Everyplay: show " + path); }
}
