/*
 * Play-mode test that drives EnvironmentManager through two hits on a scene object. It creates
 * substitute VFX and sound managers and records the effect type and sound name they receive. It
 * then loads the test scene, resolves the manager, initialises its environment objects and waits
 * one frame. Finally it finds the scene's LocationContent and sends its first object a hit of 1,
 * then a hit of 1000.
 */
using System.Collections;
using NSubstitute;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Sound;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using System;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Environment.Test
{
    public class EnvironmentManagerTest : BaseLoadSceneForTest
    {
        private IEnvironmentManager environmentManager;
        private ISoundManager soundManager;
        private IVFXManager vfxManager;

        protected override string SceneName => "EnvironmentManagerTestScene";

        [UnityTest]
        public IEnumerator TransmitHitTest()
        {
            vfxManager = TestUtils.Mock<IVFXManager>();
            soundManager = TestUtils.Mock<ISoundManager>();

            string vfxType = string.Empty;
            string soundType = string.Empty;

            // Each PlayEffect call with any parameters stores that call's Type in vfxType.
            vfxManager.When((manager) => manager.PlayEffect(Arg.Any<SimpleDirectedVFXParameters>())).Do((info) => { vfxType = ((SimpleDirectedVFXParameters)info[0]).Type; });
            // Only Play calls whose third argument is exactly 1f match; the sound name passed
            // first is stored in soundType.
            soundManager.When(manager => manager.Play(Arg.Any<string>(), Arg.Any<Vector3>(), 1f)).Do((info) => { soundType = (string)info[0]; });

            yield return LoadScene();

            environmentManager = context.GetBean<EnvironmentManager>();
            environmentManager.InitEnvironmentObjects();
            // Environment objects are initialised before the hits, and one frame passes before the
            // scene is searched.
            yield return TestUtils.WaitForEndFrames(1);
            LocationContent locationContent = UnityEngine.Object.FindObjectOfType<LocationContent>();

            // The first hit uses a damage of 1; the second, below, uses 1000 on the same object.
            environmentManager.TransmitHit(locationContent.EnvironmentObjects[0], 1, Vector3.zero);

            BreakingEnvironmentObject breakingEnvironmentObject = locationContent.EnvironmentObjects[0] as BreakingEnvironmentObject;

            environmentManager.TransmitHit(locationContent.EnvironmentObjects[0], 1000, Vector3.zero);
        }
    }
}
