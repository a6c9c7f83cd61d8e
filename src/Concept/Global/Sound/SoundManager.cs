/*
 * Plays named sound types on audio sources taken from a pool. Each type maps to a clip and a music
 * flag, and an optional override prefab replaces the default music or sound source prefab. Each
 * play gets a new id, under which the source, follow target, base volume and pause state are kept;
 * the effective volume is that base times the saved music or sound volume. Every frame Update
 * moves sources to their targets and stops sounds whose source is gone or has finished while not
 * paused, which returns the source to the pool. Volume changes are saved and applied to sounds
 * already playing.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;
using static Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Global.Sound
{
    /// <summary>
    /// Plays each sound type's clip on a pooled copy of the music or sound source prefab, or of the
    /// type's override prefab. A sound that does not loop goes back to the pool when its clip ends.
    /// </summary>
    [Singleton]
    public class SoundManager : MonoBehaviour, ISoundManager, IPostResolved
    {
        /// <summary>
        /// Inspector entry tying a sound type name to its clip and to whether the music volume or
        /// the sound volume scales it.
        /// </summary>
        [Serializable]
        public class SoundContent
        {
            [SelectiveString("SoundTypes")] public string Type;
            public AudioClip Clip;
            public bool IsMusic;
        }

        /// <summary>
        /// Inspector entry giving a sound type its own source prefab in place of the default music
        /// or sound prefab.
        /// </summary>
        [Serializable]
        public class SourceOverride
        {
            [SelectiveString("SoundTypes")] public string Type;
            public AudioSource SourcePrefab;
        }

        /// <summary>
        /// State of one started sound, kept under its id until Stop removes it.
        /// </summary>
        private class PlayingSound
        {
            public AudioSource Source;
            public Transform Target;
            public float Volume;
            public bool IsMusic;
            /// <summary>
            /// Set by SetPause; a paused source reports it is not playing, and this flag keeps
            /// Update from treating it as ended.
            /// </summary>
            public bool Paused;
        }

        /// <summary>
        /// Used for both the music and the sound volume when none has been saved.
        /// </summary>
        private const float DefaultVolume = 0.5f;
        /// <summary>
        /// Returned for an unknown type; the ids handed out count up from 1.
        /// </summary>
        private const int NoSoundId = -1;

        [SerializeField] private AudioSource soundSourcePrefab;
        [SerializeField] private AudioSource musicSourcePrefab;
        [SerializeField] private SoundContent[] sounds;
        [SerializeField] private SourceOverride[] sourceOverrides;

        [Inject] private IPoolManager poolManager;
        [Inject] private IPreferenceManager preferenceManager;

        private readonly Dictionary<int, PlayingSound> playingSounds = new Dictionary<int, PlayingSound>();
        /// <summary>
        /// Ids found ended during an Update pass; they are stopped after the loop because Stop
        /// removes entries from playingSounds, which cannot change while it is being enumerated.
        /// </summary>
        private readonly List<int> endedSounds = new List<int>();
        private Dictionary<string, SoundContent> soundsByType;
        private Dictionary<string, AudioSource> overridesByType;
        private float musicVolume;
        private float soundVolume;
        private int lastSoundId;

        public void PostResolved()
        {
            soundsByType = new Dictionary<string, SoundContent>();
            foreach (var sound in sounds)
            {
                // A later entry with the same type replaces an earlier one.
                soundsByType[sound.Type] = sound;
            }

            overridesByType = new Dictionary<string, AudioSource>();
            foreach (var sourceOverride in sourceOverrides)
            {
                overridesByType[sourceOverride.Type] = sourceOverride.SourcePrefab;
            }

            // With nothing saved, both volumes start at 0.5.
            musicVolume = preferenceManager.LoadValue(OptionsKeys.MusicVolumeKey, DefaultVolume);
            soundVolume = preferenceManager.LoadValue(OptionsKeys.SoundVolumeKey, DefaultVolume);
        }

        public int Play(string soundType, float volume)
        {
            return Play(soundType, Vector3.zero, null, volume);
        }

        public int Play(string soundType, Vector3 position, float volume = 1f)
        {
            return Play(soundType, position, null, volume);
        }

        public int Play(string soundType, Transform target, float volume)
        {
            // The target's position at this moment places the source; Update then keeps it
            // following the target.
            return Play(soundType, target.position, target, volume);
        }

        /// <summary>
        /// Stopping an id that has ended or was never given does nothing.
        /// </summary>
        public void Stop(int soundId)
        {
            if (!playingSounds.TryGetValue(soundId, out var sound))
            {
                return;
            }

            // Removed before the source is checked, so an id whose source is destroyed is still
            // dropped.
            playingSounds.Remove(soundId);
            // A source that went down with its scene is gone already.
            if (sound.Source != null)
            {
                sound.Source.Stop();
                poolManager.ReturnToPool(sound.Source);
            }
        }

        public void SetPitch(int soundId, float pitch)
        {
            if (playingSounds.TryGetValue(soundId, out var sound) && sound.Source != null)
            {
                sound.Source.pitch = pitch;
            }
        }

        /// <summary>
        /// Pauses the sounds playing now and resumes them; sounds started during the pause play.
        /// </summary>
        public void SetPause(bool isPaused)
        {
            foreach (var sound in playingSounds.Values)
            {
                // Skipping sounds already in the requested state avoids repeated Pause or UnPause
                // calls.
                if (sound.Source == null || sound.Paused == isPaused)
                {
                    continue;
                }

                sound.Paused = isPaused;
                if (isPaused)
                {
                    sound.Source.Pause();
                }
                else
                {
                    sound.Source.UnPause();
                }
            }
        }

        public void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            preferenceManager.SaveValue(OptionsKeys.MusicVolumeKey, volume);
            ApplyVolumes();
        }

        public void SetSoundVolume(float volume)
        {
            soundVolume = volume;
            preferenceManager.SaveValue(OptionsKeys.SoundVolumeKey, volume);
            ApplyVolumes();
        }

        public float GetMusicVolume()
        {
            return musicVolume;
        }

        public float GetSoundVolume()
        {
            return soundVolume;
        }

        /// <summary>
        /// An unknown type only logs a warning and gives no id.
        /// </summary>
        private int Play(string soundType, Vector3 position, Transform target, float volume)
        {
            if (!soundsByType.TryGetValue(soundType, out var sound))
            {
                Debug.LogWarningFormat("Sound of type \"{0}\" wasn't found", soundType);
                return NoSoundId;
            }

            if (!overridesByType.TryGetValue(soundType, out var prefab))
            {
                // Without an override, the music flag picks which default prefab is used.
                prefab = sound.IsMusic ? musicSourcePrefab : soundSourcePrefab;
            }

            var playing = new PlayingSound
            {
                Source = poolManager.GetFromPool(prefab), Target = target, Volume = volume, IsMusic = sound.IsMusic
            };
            playing.Source.transform.position = position;
            playing.Source.clip = sound.Clip;
            // Reset because a pooled source may keep a pitch SetPitch gave it on an earlier use.
            playing.Source.pitch = 1f;
            playing.Source.volume = VolumeOf(playing);
            playing.Source.Play();
            // The counter is incremented before the sound is stored, so the first id is 1 and the
            // returned id is the one just stored.
            playingSounds.Add(++lastSoundId, playing);
            return lastSoundId;
        }

        private float VolumeOf(PlayingSound sound)
        {
            // A sound played at 0.8 with a saved sound volume of 0.5 gets a source volume of 0.4.
            return sound.Volume * (sound.IsMusic ? musicVolume : soundVolume);
        }

        private void ApplyVolumes()
        {
            foreach (var sound in playingSounds.Values)
            {
                if (sound.Source != null)
                {
                    sound.Source.volume = VolumeOf(sound);
                }
            }
        }

        /// <summary>
        /// Moves sounds to their targets; a target that is gone leaves its sound where it was.
        /// </summary>
        private void Update()
        {
            foreach (var sound in playingSounds)
            {
                var source = sound.Value.Source;
                if (source != null && sound.Value.Target != null)
                {
                    source.transform.position = sound.Value.Target.position;
                }

                // A missing source, or one that stopped on its own while not paused, counts as
                // ended; a looping clip keeps playing and stays until Stop.
                if (source == null || !sound.Value.Paused && !source.isPlaying)
                {
                    endedSounds.Add(sound.Key);
                }
            }

            foreach (var soundId in endedSounds)
            {
                // Stop also returns the source to the pool.
                Stop(soundId);
            }

            endedSounds.Clear();
        }
    }
}
