using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Sound
{
    /// <summary>
    /// Plays sounds by type name, at the listener, at a point or following a transform; each
    /// playing sound has an id to change or stop it by. Holds the music and sound volumes and
    /// pauses all sounds.
    /// </summary>
    public interface ISoundManager : IBean
    {
        int Play(string soundType, float volume);
        int Play(string soundType, Vector3 position, float volume = 1f);
        int Play(string soundType, Transform target, float volume);
        void Stop(int soundId);
        void SetPitch(int soundId, float pitch);
        void SetPause(bool isPaused);
        void SetMusicVolume(float volume);
        void SetSoundVolume(float volume);
        float GetMusicVolume();
        float GetSoundVolume();
    }
}
