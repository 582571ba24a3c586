using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Plays sounds loaded from Resources by path; the background music has its own AudioSource on
    /// this manager.
    /// </summary>
    public class SoundManager : Manager {
        private static AudioSource backSound;
        private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

        void Awake() {
            backSound = gameObject.AddComponent<AudioSource>();
            backSound.playOnAwake = false;
            backSound.loop = false;
        }

        /// <summary>
        /// Loaded once per path and kept; null when there is no such clip.
        /// </summary>
        AudioClip LoadAudioClip(string path) {
            AudioClip clip;
            if (!m_clips.TryGetValue(path, out clip)) {
                clip = Resources.Load<AudioClip>(path);
                if (clip == null) {
                    Debug.LogWarning("SoundManager: no clip " + path);
                    return null;
                }
                m_clips.Add(path, clip);
            }
            return clip;
        }

        public void PlayClipAtPoint(string path, Vector3 position) {
            AudioClip clip = LoadAudioClip(path);
            if (clip != null) {
                AudioSource.PlayClipAtPoint(clip, position);
            }
        }

        /// <summary>
        /// Replaces what the source plays, looped until the caller stops the source.
        /// </summary>
        public void Play3DSound(string path, AudioSource source) {
            AudioClip clip = LoadAudioClip(path);
            if (clip != null && source != null) {
                source.clip = clip;
                source.loop = true;
                source.Play();
            }
        }

        /// <summary>
        /// Plays over what the source already plays.
        /// </summary>
        public void Play3DSoundOneShot(string path, AudioSource source) {
            AudioClip clip = LoadAudioClip(path);
            if (clip != null && source != null) {
                source.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// Starts the background music; returns the clip's length in seconds, 0 without a clip.
        /// </summary>
        public float PlayBacksound(string path) {
            AudioClip clip = LoadAudioClip(path);
            if (clip == null) {
                return 0f;
            }
            backSound.clip = clip;
            backSound.Play();
            return clip.length;
        }

        public static void StopBacksound() {
            if (backSound != null) {
                backSound.Stop();
            }
        }
    }
}
