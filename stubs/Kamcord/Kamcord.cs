// Stand-in for the Kamcord SDK (gameplay video recording and sharing): recording is never available; the share view closes at once.
using System.Collections.Generic;
using UnityEngine;

public class Kamcord : MonoBehaviour
{
    static readonly List<KCCallbackHandler> listeners = new List<KCCallbackHandler>();

    public static void AddListener(KCCallbackHandler listener)
    {
        if (listener != null && !listeners.Contains(listener)) listeners.Add(listener);
    }

    public static void SetDefaultTitle(string title)
    {
    }

    public static void SetYouTubeSettings(string description, string tags)
    {
    }

    public static void SetFacebookSettings(string title, string caption, string description)
    {
    }

    public static void SetTwitterDescription(string description)
    {
    }

    public static void SetDefaultEmailSubjectAndBody(string subject, string body)
    {
    }

    // Recording is not available: nothing is recorded.
    public static void StartRecording()
    {
    }

    public static void StopRecording()
    {
    }

    // No video, so no view is shown: the listeners hear at once that it has gone.
    public static void ShowView()
    {
        foreach (KCCallbackHandler listener in listeners.ToArray()) listener.KamcordViewDidDisappear();
    }
}
