// Stand-in for the rewarded-video ad wrapper (Unity Ads). No ad network is reached: no video is
// loaded unless a test's own call loads one.
using System;
using UnityEngine;

public class AdsUnity : MonoBehaviour
{
    public static AdsUnity instance;
    bool loaded;

    void Awake() { instance = this; }

    /// <summary>For tests only: a video is ready (or not).</summary>
    public void SetVideoLoaded(bool value) { loaded = value; }

    public bool IsLoadVideoUnity() { return loaded; }

    /// <summary>Plays the loaded video to its end (true) and uses it up; false when none is loaded.</summary>
    public void ShowVideoUnity(Action<bool> callback)
    {
        bool watched = loaded;
        loaded = false;
        callback?.Invoke(watched);
    }
}
