using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects by type from the AudioClipObject assets, on a pool of AudioSources. Each type
/// sounds at most copiesPlayedAtOnce times at once. Sounds given a position fade with their
/// distance from the player set by Reset, up to hearingDistance.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private List<AudioClipObject> audioClipObjectsList;

    [SerializeField]
    private float hearingDistance = 30f;

    private List<AudioSource> sourcesList = new List<AudioSource>();
    private Dictionary<AudioSource, AudioClipObject> playingObjects = new Dictionary<AudioSource, AudioClipObject>();
    private Transform playerTransform;

    private void Start()
    {
        Singleton<AudioSlidersController>.Instance.OnSlidersChange += UpdateVolumes;
    }

    /// <summary>
    /// Returns the source that plays the clip, or null when the type has no clips, is already
    /// playing as often as it may, or is out of hearing.
    /// </summary>
    public AudioSource PlaySFX(AudioClipTypes clipType, Vector3 position = default)
    {
        AudioClipObject clipObject = audioClipObjectsList.Find(x => x.audioClipEnum == clipType);
        if (clipObject == null || CountPlaying(clipObject) >= clipObject.copiesPlayedAtOnce)
        {
            return null;
        }

        float distanceVolume = GetDistanceVolume(position);
        if (distanceVolume <= 0)
        {
            return null;
        }

        AudioSource source = GetFreeSource();
        source.clip = clipObject.GetAudioClip();
        source.loop = clipObject.isLoopable;
        source.mute = false;
        source.volume = clipObject.volume * distanceVolume * AudioSlidersController.GetSFXVolume();
        source.Play();
        playingObjects[source] = clipObject;

        return source;
    }

    public void StopLoopedAudioSource(AudioSource audioSource)
    {
        audioSource.Stop();
        playingObjects.Remove(audioSource);
    }

    public void MuteLoopedMusic(bool mute)
    {
        foreach (AudioSource source in sourcesList)
        {
            if (source.loop)
            {
                source.mute = mute;
            }
        }
    }

    /// <summary>
    /// A new run: every sound stops and distances are taken from the given player.
    /// </summary>
    public void Reset(Transform player)
    {
        ResetSources();
        playerTransform = player;
    }

    public void ResetSources()
    {
        foreach (AudioSource source in sourcesList)
        {
            source.Stop();
        }
        playingObjects.Clear();
        playerTransform = null;
    }

    private float GetDistanceVolume(Vector3 position)
    {
        // Sounds without a position, and all sounds outside a run, play at full volume.
        if (position == Vector3.zero || playerTransform == null)
        {
            return 1f;
        }

        return 1f - Mathf.Clamp01(Vector2.Distance(position, playerTransform.position) / hearingDistance);
    }

    private int CountPlaying(AudioClipObject clipObject)
    {
        int count = 0;
        foreach (KeyValuePair<AudioSource, AudioClipObject> playing in playingObjects)
        {
            if (playing.Value == clipObject && playing.Key.isPlaying)
            {
                count++;
            }
        }
        return count;
    }

    private AudioSource GetFreeSource()
    {
        foreach (AudioSource source in sourcesList)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        GameObject sourceObject = new GameObject("AudioSource " + sourcesList.Count);
        sourceObject.transform.SetParent(transform);
        AudioSource newSource = sourceObject.AddComponent<AudioSource>();
        sourcesList.Add(newSource);
        return newSource;
    }

    private void UpdateVolumes()
    {
        foreach (KeyValuePair<AudioSource, AudioClipObject> playing in playingObjects)
        {
            playing.Key.volume = playing.Value.volume * AudioSlidersController.GetSFXVolume();
        }
    }
}
