// Stand-in for UnityEngine.Video's VideoClip and VideoPlayer (the Unity engine is not available here): data holders, no video.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public VideoClip() { }
    }

    public class VideoPlayer : Behaviour
    {
        [field: SerializeField] public VideoClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }
}
