// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available here): records its state, emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float m_start;
        bool m_playing;
        bool m_paused;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public int playCount { get; private set; }

        public float time => m_playing ? Time.time - m_start : 0f;
        public bool isPlaying => m_playing && !m_paused && (loop || time < duration);
        public bool isPaused => m_playing && m_paused;
        public bool isStopped => !isPlaying && !isPaused;
        public int particleCount => isPlaying ? 1 : 0;

        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying || isPaused;

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (!p.m_paused || !p.m_playing) p.m_start = Time.time;
                p.m_playing = true;
                p.m_paused = false;
                p.playCount++;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_playing = false; p.m_paused = false; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_paused = p.m_playing; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
