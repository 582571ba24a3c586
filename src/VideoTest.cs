/*
 * Sets the first clip loaded from Resources to play once. After a three-second delay it polls
 * every frame until the player stops, then switches to the second clip on loop.
 */
using UnityEngine;
using UnityEngine.Video;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class VideoTest : MonoBehaviour {
    [Tooltip("视频路径")]
    public string movPath;
    [Tooltip("视频名字1")]
    public string movName1;
    [Tooltip("视频名字2")]
    public string movName2;

    VideoPlayer video;
    VideoClip section1;
    VideoClip section2;

    private void Start()
    {
        video = gameObject.GetComponent<VideoPlayer>();
        // The as cast gives null when the path is missing or the asset is not a VideoClip.
        section1 = Resources.Load(movPath + "/" + movName1) as VideoClip;
        section2 = Resources.Load(movPath + "/" + movName2) as VideoClip;
        video.clip = section1;
        video.isLooping = false;
        StartCoroutine(IsPlaying());
    }

    IEnumerator IsPlaying()
    {
        // The delay gives the first clip time to start; polling at once could see isPlaying false
        // before playback begins and skip the first clip.
        yield return new WaitForSeconds(3);
        StartCoroutine(NextVideoPlay());
    }

    IEnumerator NextVideoPlay()
    {
        while (true)
        {
            if (video.isPlaying == false)
            {
                video.clip = section2;
                video.isLooping = true;
                video.Play();
                // StopAllCoroutines stops the other coroutines on this component, and the break
                // ends this loop.
                StopAllCoroutines();
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
