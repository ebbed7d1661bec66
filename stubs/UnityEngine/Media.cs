// Stand-in for UnityEngine: audio clips and sources, movie textures and text assets keeping their
// play state only.
using System.Text;

namespace UnityEngine
{
    /// <summary>A sound asset (no samples here).</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>Plays a clip (play state only: no sound, time does not run).</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play() => isPlaying = m_Clip != null;
        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }

    /// <summary>A video texture (play state only, no frames).</summary>
    public class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
    }
}
