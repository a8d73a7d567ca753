// Stand-in for the Unity engine's audio (UnityEngine, UnityEngine.Audio): clips, sources and mixers that keep settings and play nothing.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
    }

    // A device stand-in: Play/PlayOneShot are recorded in playedClips but nothing sounds, so isPlaying stays false.
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }

        // Host-facing: every clip this source was asked to play, in order.
        public List<AudioClip> playedClips { get; } = new List<AudioClip>();

        public void Play()
        {
            playedClips.Add(m_Clip);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
