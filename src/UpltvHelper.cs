using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's rewarded-video ad wrapper. The ad network is not available here: no ad can be shown,
/// and a request reports that the ad failed to load in the next frame, after the caller has opened
/// its wait panel. It never grants a reward by itself.
/// </summary>
public class UpltvHelper : MonoSingleton<UpltvHelper>
{
    /// <summary>
    /// Test switch: while false no video plays. Only a test's own code sets it; the next request
    /// then plays through (rewarded, then closed) and the switch turns off again.
    /// </summary>
    public static bool TestPlayNextVideo;

    public bool CanShowAd
    {
        get { return TestPlayNextVideo; }
    }

    public void ShowRewardedVideo(Action onRewarded, Action onAdClosed, Action onAdFailedToLoad)
    {
        if (TestPlayNextVideo)
        {
            TestPlayNextVideo = false;
            Debug.Log("Rewarded video: the test's video plays through");
            StartCoroutine(Report(onRewarded, onAdClosed));
            return;
        }
        Debug.Log("Rewarded video: the ad network is not available");
        StartCoroutine(Report(onAdFailedToLoad, null));
    }

    private IEnumerator Report(Action first, Action then)
    {
        yield return null;
        if (first != null)
        {
            first();
        }
        if (then != null)
        {
            then();
        }
    }
}
