// Stand-in for the AdColony plugin (global AdColony): no video is available unless a test sets AdColony.TestVideoAvailable; a shown video finishes on the next frame.
using System;
using UnityEngine;

public static class AdColony
{
    public delegate void VideoFinishedDelegate(bool ad_was_shown);

    public static VideoFinishedDelegate OnVideoFinished;

    // Test hook: only a test sets a video available.
    public static bool TestVideoAvailable { get; set; }

    public static void Configure(string app_version, string app_id, params string[] zone_ids)
    {
        Console.WriteLine("AdColony: configure " + app_id + " zones " + string.Join(", ", zone_ids ?? new string[0]));
    }

    public static bool IsVideoAvailable(string zone_id)
    {
        return TestVideoAvailable;
    }

    public static bool ShowVideoAd(string zone_id)
    {
        Console.WriteLine("AdColony: show video in zone " + zone_id + (TestVideoAvailable ? "" : ": no video available"));
        if (!TestVideoAvailable) return false;
        var go = new GameObject("AdColonyVideo");
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<AdColonyVideo>();
        return true;
    }
}

// Plays the part of the video: it ends one frame after it was shown, as the real one ends after the player watched it.
internal sealed class AdColonyVideo : MonoBehaviour
{
    void Update()
    {
        Destroy(gameObject);
        Console.WriteLine("AdColony: video finished");
        AdColony.OnVideoFinished?.Invoke(true);
    }
}
