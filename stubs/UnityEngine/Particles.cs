// Stand-in for the Unity engine: particle systems (Shuriken) and the legacy particle emitter.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_playing;
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float emissionRate = 10f;
        public bool enableEmission = true;
        // Particles never die here: the count is everything emitted so far.
        public int particleCount { get; private set; }

        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing; } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Emit(int count) { particleCount += count; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }
}
