/*
 * Plays sounds from the first scene's sound table and watches the AudioSource each one is given:
 * its position, volume, looping, pitch-shortened length, following of a target, pause and return
 * to the pool. Finally the sound and music volumes set at the start must be read back after the
 * scene is composed again.
 */
using System.Collections;
using System.Linq;
using Brarorix.Concept.Global.Sound;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G11: sounds of the first scene's sound table on the pool's sources.
    /// </summary>
    public class SoundJobTests : JobTest
    {
        /// <summary>
        /// FindObjectsOfType skips inactive objects, so this finds the one active source and throws
        /// if there are none or several.
        /// </summary>
        private static AudioSource Playing()
        {
            return Object.FindObjectsOfType<AudioSource>().Single();
        }

        [UnityTest]
        public IEnumerator G11_sounds_play_at_a_point_or_follow_a_target_pause_go_back_to_the_pool_and_volumes_are_kept()
        {
            yield return LoadComposed("InitScene");
            var sounds = Global<ISoundManager>();
            sounds.SetSoundVolume(0.25f);
            sounds.SetMusicVolume(0.75f);

            var hitId = sounds.Play("Hit/BulletHit", Vector3.one, 0.8f);
            // The table's clips are blank placeholders; this one is given half a second.
            var hit = Playing();
            hit.clip.length = 0.5f;
            Assert.That(hit.transform.position, Is.EqualTo(Vector3.one));
            // The source's volume is the sound volume times the call's volume: 0.25 × 0.8 = 0.2.
            Assert.That(hit.volume, Is.EqualTo(0.2f).Within(1e-5));
            Assert.That(hit.loop, Is.False);
            sounds.SetPitch(hitId, 2f);
            yield return new WaitForSeconds(0.2f);
            Assert.That(hit.gameObject.activeSelf, Is.True);
            // At pitch 2 the half-second clip is over after a quarter of a second.
            yield return new WaitForSeconds(0.1f);
            Assert.That(hit.gameObject.activeSelf, Is.False);
            sounds.Stop(hitId);

            var target = new GameObject("Target").transform;
            var musicId = sounds.Play("Music/MenuMusic", target, 1f);
            var music = Playing();
            // Music gets the music volume, 0.75 × 1, and loops.
            Assert.That(music.loop && music.volume == 0.75f, Is.True);
            target.position = new Vector3(3f, 0f, 1f);
            sounds.SetPause(true);
            yield return new WaitForSeconds(0.1f);
            // The source keeps following the moved target even while paused.
            Assert.That(music.transform.position, Is.EqualTo(target.position));
            // Paused means not playing while still active, not handed back to the pool.
            Assert.That(music.isPlaying || !music.gameObject.activeSelf, Is.False);
            sounds.SetPause(false);
            Assert.That(music.isPlaying, Is.True);
            sounds.Stop(musicId);
            Assert.That(music.gameObject.activeSelf, Is.False);
            // The pool hands the hit's copy out again.
            sounds.Play("Hit/Enemy", Vector3.zero, 1f);
            // The reused source comes back active with its pitch reset to 1 from the hit's pitch
            // of 2.
            Assert.That(hit.gameObject.activeSelf && hit.pitch == 1f, Is.True);

            DestroyEverything();
            yield return LoadComposed("InitScene");
            Assert.That(Global<ISoundManager>().GetSoundVolume(), Is.EqualTo(0.25f));
            Assert.That(Global<ISoundManager>().GetMusicVolume(), Is.EqualTo(0.75f));
        }
    }
}
