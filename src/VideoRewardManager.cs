/*
 * Static wrappers over the AdsUnity singleton for rewarded video: IsVideoReady returns false when
 * no instance exists, and ShowVideoHasCheck shows a video only when one is ready, otherwise
 * skipping the callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoRewardManager
{
    public static void ShowVideoAvailable(Action<bool> callback) {
        AdsUnity.instance.ShowVideoUnity(callback);
    }

    public static void ShowVideoHasCheck(Action<bool> callback) {
        if(IsVideoReady()) {
            ShowVideoAvailable(callback);
        }
    }

    public static bool IsVideoReady() {
        return AdsUnity.instance ? AdsUnity.instance.IsLoadVideoUnity() : false;
    }
}
