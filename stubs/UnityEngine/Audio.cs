// Stand-in for UnityEngine's AudioSource and AudioListener (engine; a device with no sound output: the state is kept).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        internal bool m_Playing;
        internal AudioClip m_LastOneShot;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            m_LastOneShot = clip;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
