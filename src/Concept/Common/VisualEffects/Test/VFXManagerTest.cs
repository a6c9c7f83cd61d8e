/*
 * Loads a test scene, drives its EffectsHandyTest object, and counts marker components with
 * FindObjectsOfType to check that effects are spawned, parented, played, stopped and removed. The
 * marker classes have no members and are only searched for by type. Each test calls LoadScene
 * before any lookup.
 */
using System.Collections;
using NSubstitute;
using NUnit.Framework;
using Brarorix.Concept.Common.VisualEffects.Test;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Common.VisualEffects.Test
{
	public class UICameraPseudoTag : MonoBehaviour
	{
	}

	public class UIEffectPseudoTag : MonoBehaviour
	{
	}

	public class GunFirePseudoTag : MonoBehaviour
	{
	}

	public class TracerPseudoTag : MonoBehaviour
	{
	}

	public class VFXManagerTest : Brarorix.Injectro.Test.Integration.BaseLoadSceneForTest
	{
		protected override string SceneName
		{
			get { return "VFXManagerTestScene"; }
		}

		/// <summary>
		/// Found again after each scene load, because each test loads the scene anew.
		/// </summary>
		private EffectsHandyTest handyTest;

		private GunFirePseudoTag[] gunFires;
		private TracerPseudoTag[] tracers;
		private UIEffectPseudoTag[] uiEffects;

		[UnityTest]
		public IEnumerator Effects_creation_and_destraction()
		{
			yield return LoadScene();
			
			handyTest = UnityEngine.Object.FindObjectOfType<EffectsHandyTest>();
			gunFires = UnityEngine.Object.FindObjectsOfType<GunFirePseudoTag>();
			tracers = UnityEngine.Object.FindObjectsOfType<TracerPseudoTag>();
			// Before any shot the scene must hold no gun-fire or tracer markers.
			Assert.That(gunFires.Length, Is.EqualTo(0));
			Assert.That(tracers.Length, Is.EqualTo(0));

			handyTest.MakeAShot();
			gunFires = UnityEngine.Object.FindObjectsOfType<GunFirePseudoTag>();
			tracers = UnityEngine.Object.FindObjectsOfType<TracerPseudoTag>();
			// One shot yields two gun-fire instances and one tracer. The gun fires must sit under
			// a parent and the tracer must sit at the root.
			Assert.That(gunFires.Length, Is.EqualTo(2));
			Assert.That(tracers.Length, Is.EqualTo(1));
			for (int i = 0; i < 2; i++)
			{
				Assert.That(gunFires[i].gameObject.transform.parent, Is.Not.Null);
			}
			Assert.That(tracers[0].gameObject.transform.parent, Is.Null);

			handyTest.PlayFire();

			// After three seconds the tracer must be gone, while both gun fires stay and keep
			// playing.
			yield return new WaitForSeconds(3);
			gunFires = UnityEngine.Object.FindObjectsOfType<GunFirePseudoTag>();
			tracers = UnityEngine.Object.FindObjectsOfType<TracerPseudoTag>();
			Assert.That(gunFires.Length, Is.EqualTo(2));
			Assert.That(tracers.Length, Is.EqualTo(0));
			for (int i = 0; i < 2; i++)
			{
				Assert.That(gunFires[i].GetComponentInChildren<ParticleSystem>().isPlaying, Is.True);
			}

			handyTest.StopFire();

			// A 0.1 s wait lets StopFire take effect before each particle system is checked.
			yield return new WaitForSeconds(0.1f);
			for (int i = 0; i < 2; i++)
			{
				Assert.That(gunFires[i].GetComponentInChildren<ParticleSystem>().isPlaying, Is.False);
			}

			yield return null;
		}

		[UnityTest]
		public IEnumerator UI_Effects_creation_and_destraction()
		{
			yield return LoadScene();

			yield return new WaitForSeconds(0.1f);
			handyTest = UnityEngine.Object.FindObjectOfType<EffectsHandyTest>();
			uiEffects = UnityEngine.Object.FindObjectsOfType<UIEffectPseudoTag>();
			Assert.That(uiEffects.Length, Is.EqualTo(0));

			handyTest.PlayUIEffect();
			uiEffects = UnityEngine.Object.FindObjectsOfType<UIEffectPseudoTag>();
			Assert.That(uiEffects.Length, Is.EqualTo(1));
			Assert.That(uiEffects[0].GetComponentInChildren<ParticleSystem>().isPlaying, Is.True);
			var uiPosition = uiEffects[0].gameObject.transform.position;

			// The second play reuses uiEffects[0] from the first lookup. The nonzero difference
			// shows that the same instance moved.
			handyTest.PlayUIEffect();
			uiPosition = uiPosition - uiEffects[0].gameObject.transform.position;
			Assert.That(uiPosition, Is.Not.EqualTo(Vector3.zero));

			handyTest.StopUIEffect();
			// The 1.1 s wait must be enough for the stopped UI effect to be removed entirely.
			yield return new WaitForSeconds(1.1f);
			uiEffects = UnityEngine.Object.FindObjectsOfType<UIEffectPseudoTag>();
			Assert.That(uiEffects.Length, Is.EqualTo(0));

			yield return null;
		}
	}
}
