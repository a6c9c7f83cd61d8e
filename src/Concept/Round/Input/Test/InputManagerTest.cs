/*
 * Play-mode tests that load a scene, take IInputManager from the injection context, and check
 * unsubscription, clamping, sensitivity scaling and logical events. Each test sets sensitivity
 * explicitly first, so the expected values do not depend on whatever sensitivity is stored.
 */
using Brarorix.Concept.Common.TestHelpers;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using System;
using System.Collections;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Input.Test
{
    public class InputManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "InputManagerTestScene";

        [UnityTest]
        public IEnumerator Invoke_InputManager_Unsubscribe()
        {
            yield return LoadScene();

            IInputManager inputManager;
            Action<float> testAction;
            bool isCalled;

            inputManager = context.GetBean<IInputManager>();

            // Fixing the multiplier at 1 means only clamping affects the raised value.
            inputManager.SetSensivity(1);

            isCalled = false;
            testAction = (f) => { isCalled = true; };
            inputManager.SubscribeToInputEvent(InputType.Horizontal, testAction);
            inputManager.UnsubscribeFromInputEvent(InputType.Horizontal, testAction);

            // At multiplier 1 this would reach a subscriber as 1, but the lambda is no longer
            // subscribed, so isCalled stays false.
            inputManager.RaiseInputEvent(InputType.Horizontal, 3);
            Assert.That(isCalled, Is.EqualTo(false));
        }

        [UnityTest]
        public IEnumerator Invoke_InputManager_Raise()
        {
            yield return LoadScene();

            IInputManager inputManager;
            Action<float> testAction;
            float horizontal;

            inputManager = context.GetBean<IInputManager>();

            inputManager.SetSensivity(1);

            horizontal = 0;
            testAction = (f) => { horizontal = f; };
            inputManager.SubscribeToInputEvent(InputType.Horizontal, testAction);

            inputManager.RaiseInputEvent(InputType.Horizontal, 3);
            // 3 × 1 = 3, which is clamped to 1; likewise -3 is clamped to -1 below.
            Assert.That(horizontal, Is.EqualTo(1));

            inputManager.RaiseInputEvent(InputType.Horizontal, -3);
            Assert.That(horizontal, Is.EqualTo(-1));
        }

        [UnityTest]
        public IEnumerator Change_Sensivity_Events()
        {
            yield return LoadScene();

            // The Received checks below pass only if the manager saves through this substitute.
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();

            IInputManager inputManager;
            Action<float> testAction;
            float horizontal;

            inputManager = context.GetBean<IInputManager>();

            horizontal = 0;
            testAction = (f) => { horizontal = f; };
            inputManager.SetSensivity(1);
            // SaveValue receives the raw argument 1, which here equals the multiplier.
            preferenceManager.Received().SaveValue(OptionsKeys.SensitivityKey, 1.0f);
            inputManager.SubscribeToInputEvent(InputType.Horizontal, testAction);

            inputManager.RaiseInputEvent(InputType.Horizontal, 1);
            Assert.That(horizontal, Is.EqualTo(1));

            inputManager.SetSensivity(0.5f);
            preferenceManager.Received().SaveValue(OptionsKeys.SensitivityKey, 0.5f);
            // 0.5 × 0.5 = 0.25 lies within [-1, 1], so it arrives unclamped.
            inputManager.RaiseInputEvent(InputType.Horizontal, 0.5f);
            Assert.That(horizontal, Is.EqualTo(0.25f));
        }

        [UnityTest]
        public IEnumerator Logical_Events_Check_Min_Sensivity()
        {
            yield return LoadScene();

            var preferenceManager = TestUtils.Mock<IPreferenceManager>();

            IInputManager inputManager;
            Action<float> testAction;
            float jump;

            inputManager = context.GetBean<IInputManager>();

            jump = 0;
            testAction = (f) => { jump = f; };
            inputManager.SetSensivity(1);
            preferenceManager.Received().SaveValue(OptionsKeys.SensitivityKey, 1.0f);
            // Jump is fed through RaiseLogicalInputEvent, so only 1 or 0 can arrive.
            inputManager.SubscribeToInputEvent(InputType.Jump, testAction);

            inputManager.RaiseLogicalInputEvent(InputType.Jump, true);
            Assert.That(jump, Is.EqualTo(1));

            inputManager.RaiseLogicalInputEvent(InputType.Jump, false);
            Assert.That(jump, Is.EqualTo(0));

            // A sensitivity of 0 leaves the multiplier at 0.05, and logical raises ignore the
            // multiplier anyway, so true still yields 1.
            inputManager.SetSensivity(0);
            inputManager.RaiseLogicalInputEvent(InputType.Jump, true);
            Assert.That(jump, Is.EqualTo(1));
            // GetSensivity reports the clamped multiplier, not the raw value that was saved.
            Assert.That(inputManager.GetSensivity(), Is.EqualTo(0.05f));
        }
    }
}
