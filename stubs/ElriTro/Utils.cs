// Stand-in for the maker's ElriTro.Utils package (not served by any registry): transform search, AudioManager and AudioHelper.
using UnityEngine;
using UnityEngine.Audio;

namespace ElriTro.Utils
{
    public static class TransformExtensions
    {
        // Depth first over the children (not the transform itself), inactive ones too; null when absent.
        public static Transform FindChildRecursive(this Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                Transform found = child.FindChildRecursive(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // The first T met depth first among the children (not the transform itself); null when absent.
        public static T FindChildComponentRecursive<T>(this Transform parent) where T : Component
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                T component = child.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
                T found = child.FindChildComponentRecursive<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;

        public AudioMixerGroup effectsMixerGroup;

        private void Awake()
        {
            instance = this;
        }
    }

    public static class AudioHelper
    {
        // A temporary object at the position with an AudioSource routed to the group, destroyed after the clip's length.
        public static AudioSource PlayClipAtPointWithMixer(AudioClip clip, Vector3 position, AudioMixerGroup group, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.outputAudioMixerGroup = group;
            source.Play();
            Object.Destroy(go, clip != null ? clip.length : 0f);
            return source;
        }
    }
}
