// Stand-in for the Unity engine: audio sources, clips and the listener (silent; playback position follows Time.time).
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        float m_length = 1f;
        public float length { get { return m_length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, m_length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        // What the last PlayOneShot asked for, for a host to read back.
        public AudioClip lastOneShotClip;

        bool m_playing;
        float m_position, m_startedAt;

        /// <summary>
        /// Follows scaled Time.time, so playback slows or stops with Time.timeScale; Unity's audio
        /// ignores time scale.
        /// </summary>
        float Position { get { return m_playing ? m_position + System.Math.Max(0f, Time.time - m_startedAt) * pitch : m_position; } }

        public bool isPlaying
        {
            get
            {
                if (m_playing && !loop && (clip == null || Position >= clip.length)) { m_playing = false; m_position = 0f; }
                return m_playing;
            }
        }

        public float time
        {
            get { float p = isPlaying ? Position : m_position; return loop && clip != null && clip.length > 0f ? p % clip.length : p; }
            set { m_position = value; m_startedAt = Time.time; }
        }

        public void Play() { m_playing = clip != null; m_position = 0f; m_startedAt = Time.time; }
        public void PlayDelayed(float delay) { Play(); m_startedAt += delay; }
        public void Stop() { m_playing = false; m_position = 0f; }
        /// <summary>
        /// Only records the clip: nothing plays and isPlaying is untouched, while Unity plays it
        /// over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastOneShotClip = clip; }

        // As in Unity: a temporary "One shot audio" object that plays the clip and goes when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }
    }
}
