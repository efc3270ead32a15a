// Stand-in for UnityEngine's ParticleSystem (the Unity engine is not available here): a data holder, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void Clear() { }

        // As in Unity, the module is a struct that writes through to its particle system.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
        }

        [System.Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
