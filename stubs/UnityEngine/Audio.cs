// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener (engine not available here): keeps state, plays nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float m_start;
        bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int playCount { get; private set; }

        public float time => m_playing ? Time.time - m_start : 0f;
        public bool isPlaying => m_playing && (loop || clip == null || time < clip.length);

        public void Play() { m_playing = true; m_start = Time.time; playCount++; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip c) { playCount++; }
        public void PlayOneShot(AudioClip c, float volumeScale) { playCount++; }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
    }
}
