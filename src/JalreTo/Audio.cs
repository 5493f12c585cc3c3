/*
 * Audio plays clips by name: playName scans the clips array and plays the first match once on this
 * object's AudioSource. setVolume sets that same source's volume. Language maps a text key to
 * English.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalreTo
{
    /// <summary>
    /// Plays the scene's clips by name on this object's AudioSource.
    /// </summary>
    public class Audio : MonoBehaviour
    {
        public static Audio instance;

        public AudioClip[] clips;
        AudioSource source;

        void Awake()
        {
            instance = this;
            source = GetComponent<AudioSource>();
            // An AudioSource on the object is reused; one is added only if it is missing.
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
        }

        public void playName(string clipName)
        {
            foreach (AudioClip clip in clips)
            {
                // Null entries are skipped, and the first match wins if a name repeats.
                if (clip != null && clip.name == clipName)
                {
                    source.PlayOneShot(clip);
                    return;
                }
            }
            Debug.LogError("Audio: no clip named " + clipName);
        }

        public void setVolume(float volume)
        {
            source.volume = volume;
        }
    }

    /// <summary>
    /// The game's texts; only English is kept.
    /// </summary>
    public static class Language
    {
        static readonly Dictionary<string, string> english = new Dictionary<string, string>
        {
            { "GameplayScreen.Best", "Best" },
            { "Shop.Shop", "Shop" },
            { "Shop.Free", "Free" },
        };

        /// <summary>
        /// An unknown key comes back as itself.
        /// </summary>
        public static string get(string key, bool upper)
        {
            string text;
            if (!english.TryGetValue(key, out text))
            {
                text = key;
            }
            // For example, "Shop.Free" with upper set gives "FREE", and an unknown key comes back
            // upper-cased as itself.
            return upper ? text.ToUpper() : text;
        }
    }
}
