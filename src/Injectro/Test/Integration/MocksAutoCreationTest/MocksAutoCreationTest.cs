/*
 * Registers a calculator substitute, loads the scene, drives the initiator through two pulls and
 * an undo, and checks that the initiator's calculator is the registered substitute.
 */
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Example;
using NSubstitute;
using NUnit.Framework;
using System.Collections;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.MocksAutoCreationTest
{
    public class MocksAutoCreationTest : BaseLoadSceneForTest
    {
        protected override string SceneName => @"MocksAutoCreationTestScene";

        [UnityTest]
        public IEnumerator Test_mocks_works_properly()
        {
            // Arrange
            IMockCalculator calculator = Substitute.For<IMockCalculator>();
            // ReturnsForAnyArgs ignores the (1, 1) given here, so Add(10, 5) later yields 10
            // rather than 15, which only the substitute would return.
            calculator.Add<int>(1, 1).ReturnsForAnyArgs(10);

            Mocks.Add<IMockCalculator>(calculator);

            // Act
            yield return LoadScene();
            
            var initiator = context.GetBean<ITestMocksCreationInitiator>();
            
            initiator.CreateObject("String 1");
            initiator.CreateObject("String 2");
            initiator.UndoAll();
            
            // Assert
            Assert.That(initiator.Calculator.Add(10, 5), Is.EqualTo(10));

            yield return null;
        }
    }
}
