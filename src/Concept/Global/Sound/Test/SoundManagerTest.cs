/*
 * Integration tests that load a test scene, take the SoundManager from the injection context and
 * check the sound objects it creates. Each test calls MockPoolManager before LoadScene. The mock's
 * pool clones the requested AudioSource on get and destroys its GameObject on return. So a sound
 * object can be found by its "(Clone)" name while playing and should be gone once returned. The
 * tests wait 0.1 s after Stop before checking, because Unity carries out Destroy only at the end
 * of the frame.
 */
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using System.Collections;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using Brarorix.Concept.Common.Pool;

namespace Brarorix.Concept.Global.Sound.Test
{

	public class SoundManagerTest : BaseLoadSceneForTest
	{

		/// <summary>
		/// The assertions rely on the clone names TestSoundPrefabHit, TestSoundPrefabMusic and
		/// TestSoundPrefabOverride of objects that appear after Play in this scene.
		/// </summary>
		protected override string SceneName { get => "SoundManagerTestScene"; }
        private void MockPoolManager() {
            var poolManager = Common.TestHelpers.TestUtils.Mock<IPoolManager>();
            // Instantiate names the copy after the prefab with "(Clone)" appended, which is the
            // name every GameObject.Find below searches for.
            poolManager.GetFromPool(Arg.Any<AudioSource>()).Returns(info => UnityEngine.Object.Instantiate(info.Arg<AudioSource>()));
            // Destroy is deferred to the end of the frame, so a returned object can still be found
            // in the same frame as the Stop call.
            poolManager.When(pool => pool.ReturnToPool(Arg.Any<AudioSource>()))
                .Do(info => UnityEngine.Object.Destroy(info.Arg<AudioSource>().gameObject));
        }
		[UnityTest]
		public IEnumerator Play_at_zero_position_works() {

            MockPoolManager();
			yield return LoadScene();

			var soundManager = context.GetBean<SoundManager>();
			// The returned id is the handle that SetPitch and Stop take later in this test.
			int id = soundManager.Play("Hit/BulletHit", 1f);
			var soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");

            Assert.That(soundObject, Is.Not.Null);
			// With no position argument the sound object is expected at the origin.
			Assert.That(soundObject.transform.position, Is.EqualTo(Vector3.zero));

			var source = soundObject.GetComponent<AudioSource>();
			Assert.That(source, Is.Not.Null);

			Assert.That(source.isPlaying, Is.True);
			Assert.That(source.pitch, Is.EqualTo(1f));

			// SetPitch must change the very AudioSource found above, so the same reference shows
			// 0.5.
			soundManager.SetPitch(id, 0.5f);
			Assert.That(source.pitch, Is.EqualTo(0.5f));

			soundManager.Stop(id);
			yield return new WaitForSeconds(0.1f);

			soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(soundObject, Is.Null);
			
			// The earlier clone was destroyed, so this Play yields a new instance; the pitch check
			// below confirms the 0.5 set on the previous sound does not carry over.
			id = soundManager.Play("Hit/BulletHit", 1f);
			soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");

			Assert.That(soundObject, Is.Not.Null);

			source = soundObject.GetComponent<AudioSource>();
			Assert.That(source, Is.Not.Null);

			Assert.That(source.isPlaying, Is.True);
			Assert.That(source.pitch, Is.EqualTo(1f));

			soundManager.Stop(id);
			yield return new WaitForSeconds(0.1f);
			
			soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(soundObject, Is.Null);
		}

		[UnityTest]
		public IEnumerator Play_at_position_works() {
            MockPoolManager();
			yield return LoadScene();
			
			Vector3 position = Vector3.one;
			var soundManager = context.GetBean<SoundManager>();
			// Vector3.one is (1, 1, 1), so the object must be placed away from the origin checked
			// in the previous test.
			int id = soundManager.Play("Hit/BulletHit", position, 1f);

			var soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(soundObject, Is.Not.Null);
			Assert.That(soundObject.transform.position, Is.EqualTo(position));
			
			soundManager.Stop(id);
			yield return new WaitForSeconds(0.1f);
			
			soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(soundObject, Is.Null);
		}
		
		[UnityTest]
		public IEnumerator Play_at_transform_works() {
            MockPoolManager();
			yield return LoadScene();
			
			var transformObject = new GameObject("MovingObject");
			transformObject.transform.position = Vector3.zero;


			var soundManager = context.GetBean<SoundManager>();
			// With a Transform the sound object is expected to follow it, checked after each move
			// below.
			int id = soundManager.Play("Hit/BulletHit", transformObject.transform, 1f);

			var soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(soundObject, Is.Not.Null);
			Assert.That(soundObject.transform.position, Is.EqualTo(transformObject.transform.position));
			
			transformObject.transform.position = Vector3.one;
			yield return new WaitForSeconds(0.1f);
			// After one 0.1 s wait the sound object must have moved to (1, 1, 1) with its target.
			Assert.That(soundObject.transform.position, Is.EqualTo(transformObject.transform.position));
			
			transformObject.transform.position = Vector3.zero;
			// The target is moved back to the origin before it is deactivated, and the sound
			// object is still expected to match it after the wait.
			transformObject.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			Assert.That(soundObject.transform.position, Is.EqualTo(transformObject.transform.position));
			
			soundManager.Stop(id);
			yield return new WaitForSeconds(0.1f);
			
			soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(soundObject, Is.Null);
		}

		[UnityTest]
		public IEnumerator Auto_delete_sound_object_works() {
            MockPoolManager();
			yield return LoadScene();

			var soundManager = context.GetBean<SoundManager>();
			int id = soundManager.Play("Hit/BulletHit", 1f);
			var soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");

			Assert.That(soundObject, Is.Not.Null);

			var source = soundObject.GetComponent<AudioSource>();
			Assert.That(source, Is.Not.Null);

			// Waits the clip length plus a 0.1 s margin; no Stop is called, so the object must
			// have been returned to the pool without one.
			yield return new WaitForSeconds(source.clip.length + 0.1f);

			soundObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(soundObject, Is.Null);
			
			// Stop is called with an id whose object has already been removed, and the test only
			// passes if that call does not throw.
			soundManager.Stop(id);
		}
		
		[UnityTest]
		public IEnumerator Save_volume_works() {
            MockPoolManager();
			yield return LoadScene();
			
			var soundManager = context.GetBean<SoundManager>();
			soundManager.SetMusicVolume(1f);
			soundManager.SetSoundVolume(0f);

			// The volumes are read back after a second LoadScene through the soundManager
			// reference obtained before it.
			yield return LoadScene();

			Assert.That(soundManager.GetMusicVolume(), Is.EqualTo(1f));
			Assert.That(soundManager.GetSoundVolume(), Is.EqualTo(0f));

			// Leaves both volumes at 0.5 instead of the sound volume of 0 set above.
			soundManager.SetMusicVolume(0.5f);
			soundManager.SetSoundVolume(0.5f);
		}
		
		[UnityTest]
		public IEnumerator Override_source_works() {
            MockPoolManager();
            yield return LoadScene();
			
			var soundManager = context.GetBean<SoundManager>();
			int id = soundManager.Play("UI/ButtonClick", 1f); //Loaded as 'TestSoundPrefabMusic(Clone)', is looped
			var soundObject = GameObject.Find("TestSoundPrefabMusic(Clone)");

			Assert.That(soundObject, Is.Not.Null);
			var source = soundObject.GetComponent<AudioSource>();
			Assert.That(source, Is.Not.Null);

			// The two names resolve to different prefabs, told apart by clone name, and the loop
			// flag of each played source is what differs.
			Assert.That(source.isPlaying, Is.True);
			Assert.That(source.loop, Is.True);

			soundManager.Stop(id);
			yield return new WaitForSeconds(0.1f);

			soundObject = GameObject.Find("TestSoundPrefabMusic(Clone)");
			Assert.That(soundObject, Is.Null);
			
			id = soundManager.Play("Music/MenuMusic", 1f); //Loaded as 'TestSoundPrefabOverride(Clone)', is not looped
			soundObject = GameObject.Find("TestSoundPrefabOverride(Clone)");

			Assert.That(soundObject, Is.Not.Null);
			source = soundObject.GetComponent<AudioSource>();
			Assert.That(source, Is.Not.Null);

			Assert.That(source.isPlaying, Is.True);
			Assert.That(source.loop, Is.False);

			soundManager.Stop(id);
			yield return new WaitForSeconds(0.1f);
			
			soundObject = GameObject.Find("TestSoundPrefabOverride(Clone)");
			Assert.That(soundObject, Is.Null);
		}
	}

}
