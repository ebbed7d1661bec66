// Stand-in for UnityEngine: audio clips and sources, movie textures and text assets keeping their play state only.
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>A sound asset (no samples here).</summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Plays a clip (play state only: no sound, time does not run).</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_Volume = 1f;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play() => isPlaying = m_Clip != null;
        public void Pause() => isPlaying = false;
        public void UnPause() => Play();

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
        public bool loop { get; set; }
        public float duration { get; internal set; } = -1f;
        public AudioClip audioClip { get; internal set; }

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
        public byte[] bytes => m_Bytes;
    }
}
