using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a music playlist in a loop, one clip after another, at the music volume.
/// </summary>
public class BackgroundAudioManager : Singleton<BackgroundAudioManager>
{
    [SerializeField]
    private AudioSource audioSource;

    private List<AudioClip> currentClipsList;
    private int clipIndex;

    private void Start()
    {
        Singleton<AudioSlidersController>.Instance.OnSlidersChange += UpdateVolume;
    }

    /// <summary>
    /// The list that is already playing goes on unless restart is set.
    /// </summary>
    public void PlayBackgroundAudio(List<AudioClip> clipsList, bool restart = false)
    {
        if (clipsList == currentClipsList && !restart)
        {
            return;
        }

        currentClipsList = clipsList;
        clipIndex = 0;
        PlayClip();
    }

    private void Update()
    {
        if (currentClipsList != null && currentClipsList.Count > 0 && !audioSource.isPlaying)
        {
            clipIndex = (clipIndex + 1) % currentClipsList.Count;
            PlayClip();
        }
    }

    private void PlayClip()
    {
        audioSource.Stop();
        if (currentClipsList.Count == 0)
        {
            return;
        }

        audioSource.clip = currentClipsList[clipIndex];
        UpdateVolume();
        audioSource.Play();
    }

    private void UpdateVolume()
    {
        audioSource.volume = AudioSlidersController.GetMusicVolume();
    }
}
