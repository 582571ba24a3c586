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
    public bool CanShowAd
    {
        get { return false; }
    }

    public void ShowRewardedVideo(Action onRewarded, Action onAdClosed, Action onAdFailedToLoad)
    {
        Debug.Log("Rewarded video: the ad network is not available");
        StartCoroutine(ReportNotLoaded(onAdFailedToLoad));
    }

    private IEnumerator ReportNotLoaded(Action onAdFailedToLoad)
    {
        yield return null;
        if (onAdFailedToLoad != null)
        {
            onAdFailedToLoad();
        }
    }
}
