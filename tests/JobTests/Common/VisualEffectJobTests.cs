/*
 * Checks the effect manager with two kinds of parameters. A parented effect is played, emitted and
 * stopped under a transform made in code. A shot tracer is emitted once, goes back to the pool
 * after a short time and is reused by the next emit.
 */
using System.Collections;
using Brarorix.Concept.Common.VisualEffects;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Common
{
    public class VisualEffectJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator C4_effects_play_emit_and_stop_and_one_shots_go_back_to_the_pool()
        {
            yield return LoadComposed("InitScene");
            var effects = Global<VFXManager>();
            var muzzle = new GameObject("Muzzle").transform;
            var fire = new ParentedVFXParameters("GunFire", muzzle);
            effects.PlayEffect(fire);
            effects.EmitEffect(fire);
            // The effect's particle system is placed somewhere below the muzzle transform, where
            // GetComponentInChildren finds it.
            var fireSystem = muzzle.GetComponentInChildren<ParticleSystem>();
            Assert.That(fireSystem.isPlaying && fireSystem.particleCount == 1, Is.True);
            effects.StopEffect(fire);
            // Stopping both stops the system and turns its object off.
            Assert.That(fireSystem.isPlaying || !fireSystem.gameObject.activeInHierarchy, Is.False);

            var tracer = new ShotTracerVFXParameters("ShotTracer");
            tracer.Set(Vector3.up, Vector3.right, 60f);
            effects.EmitEffect(tracer);
            var tracerSystem = Object.FindObjectOfType<ShotTracerRendererController>().GetComponentInChildren<ParticleSystem>();
            // The tracer's system starts at the first point passed to Set.
            Assert.That(tracerSystem.transform.position, Is.EqualTo(Vector3.up));
            Assert.That(tracerSystem.particleCount, Is.EqualTo(1));
            // The tracer is still out at 0.4 s and back in the pool by 0.6 s.
            yield return new WaitForSeconds(0.4f);
            Assert.That(tracerSystem.gameObject.activeInHierarchy, Is.True);
            yield return new WaitForSeconds(0.2f);
            Assert.That(tracerSystem.gameObject.activeInHierarchy, Is.False);
            effects.EmitEffect(tracer);
            // The same system is reused, and its particle count goes on from 1 to 2.
            Assert.That(tracerSystem.gameObject.activeInHierarchy && tracerSystem.particleCount == 2, Is.True);
        }
    }
}
