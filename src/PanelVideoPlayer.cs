/*
 * Plays clips on an assigned VideoPlayer. SetVideo swaps the clip and starts it. Play and stop are
 * skipped while the player's object is inactive in the hierarchy.
 */
using UnityEngine;
using UnityEngine.Video;

public class PanelVideoPlayer : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer videoPlayer;

    public void SetVideo(VideoClip videoClip)
    {
        videoPlayer.clip = videoClip;
        PlayVideo();
    }

    public void PlayVideo()
    {
        if(videoPlayer.gameObject.activeInHierarchy)
            videoPlayer.Play();
    }

    public void StopVideo(){

        if (videoPlayer.gameObject.activeInHierarchy)
            videoPlayer.Stop();
    }
    
}
