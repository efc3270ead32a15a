// Stand-in for UnityEngine's AudioClip and AudioSource (the Unity engine is not available here): no sound; a source plays for its clip's length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private int m_Samples = 44100, m_Channels = 1, m_Frequency = 44100;

        // A blank clip is one second of silence; Create makes one of another length, as in Unity.
        public AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
    }

    // Playback runs on unscaled time (audio ignores Time.timeScale); a non-looping source stops at the clip's end.
    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public float spatialBlend { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool mute { get; set; }
        [System.NonSerialized] private bool m_Playing;
        [System.NonSerialized] private float m_StartedAt;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && (clip == null || (Time.unscaledTime - m_StartedAt) * System.Math.Abs(pitch) >= clip.length)) m_Playing = false;
                return m_Playing;
            }
        }

        // As in Unity, a source without a clip does not start playing.
        public void Play() { m_Playing = clip != null; m_StartedAt = Time.unscaledTime; }
        public void Stop() => m_Playing = false;
        public void Pause() => m_Playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}
