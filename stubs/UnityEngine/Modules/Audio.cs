// Stand-in for UnityEngine.AudioSource and AudioClip: no sound, but the playhead runs on the engine
// clock, so `time` advances and a non-looping clip stops playing when its length has elapsed.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float m_Length;

        public float length
        {
            get { return m_Length; }
        }

        // Unity's way to make a clip from code; the host uses it to give clips a length.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] float m_Volume = 1f;
        bool playing;
        bool seeked;
        float offset;
        float startedAt;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                Stop();
                m_Clip = value;
            }
        }

        public bool loop
        {
            get { return m_Loop; }
            set
            {
                Rebase();
                m_Loop = value;
            }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Rebase();
                m_Pitch = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        // Playhead in seconds within the clip; setting it seeks, also before Play().
        public float time
        {
            get
            {
                Settle();
                float t = Position();
                return m_Loop && m_Clip != null && m_Clip.length > 0f ? t % m_Clip.length : t;
            }
            set
            {
                offset = Math.Max(0f, value);
                startedAt = Clock;
                seeked = true;
            }
        }

        public bool isPlaying
        {
            get
            {
                Settle();
                return playing;
            }
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            if (!seeked || offset >= m_Clip.length)
            {
                offset = 0f;
            }
            seeked = false;
            playing = true;
            startedAt = Clock;
        }

        public void Stop()
        {
            playing = false;
            seeked = false;
            offset = 0f;
        }

        // A non-looping clip that has run to its end stops, and its playhead goes back to 0.
        void Settle()
        {
            if (playing && !m_Loop && (m_Clip == null || Position() >= m_Clip.length))
            {
                Stop();
            }
        }

        float Position()
        {
            return playing ? offset + (Clock - startedAt) * Math.Abs(m_Pitch) : offset;
        }

        void Rebase()
        {
            offset = time;
            startedAt = Clock;
        }

        static float Clock
        {
            get { return Time.unscaledTime; }
        }
    }
}
