/*
 * Integration tests for loss notifications. Each test registers substitutes, loads the scene,
 * builds a singleton to prototype to slave chain, subscribes a bean through MakeBeanKnowALoss,
 * then returns beans to the pool. The substitute processor records which KnowALoss calls arrive,
 * and the test checks them. The three cases check that a notification is not repeated by a later
 * chain, that subscriptions on both slave and master fire on one return, and that a returned
 * subscriber gets nothing.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Example;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.KnowALoss
{
    public class KnowALossTest : BaseLoadSceneForTest
    {
        protected override string SceneName => @"KnowALossTestScene";

        [UnityTest]
        public IEnumerator Singleton_know_for_Slave_bean_on_master_bean_return()
        {
            IKnowALossProcessor processor;

            yield return InitSceneAndMocks(out processor);

            var bean = context.GetBean<KnowALossBean>();
            var proto = context.CreatePrototype<PrototypeBean>(bean);
            var slave = context.CreatePrototype<SlaveBean>(proto);
            // Captured while the slave is live so the assertion can match the GameObject passed
            // along with the loss.
            var slaveGo = context.GetOwnGameObject(slave);
            
            context.MakeBeanKnowALoss(bean, slave);
            
            // slave was created from proto, so returning proto is the step expected to deliver the
            // loss of slave.
            context.ReturnBean(proto);
            
            // A second chain with no subscription; Received(1) below proves that returning it does
            // not notify about the first slave again.
            proto = context.CreatePrototype<PrototypeBean>(bean);
            context.CreatePrototype<SlaveBean>(proto);
            context.ReturnBean(proto);
            
            processor.Received(1).KnowALoss(slaveGo, slave);

            yield return null;
        }

        [UnityTest]
        public IEnumerator Singleton_know_for_Slave_and_Master_beans_return()
        {
            IKnowALossProcessor processor;

            yield return InitSceneAndMocks(out processor);

            var bean = context.GetBean<KnowALossBean>();
            var proto = context.CreatePrototype<PrototypeBean>(bean);
            var slave = context.CreatePrototype<SlaveBean>(proto);
            
            var slaveGo = context.GetOwnGameObject(slave);
            var protoGo = context.GetOwnGameObject(proto);
            
            // Subscribe on slave
            context.MakeBeanKnowALoss(bean, slave);
            
            // Subscribe on proto
            context.MakeBeanKnowALoss(bean, proto);
            
            // Return proto to pool. Send notification
            context.ReturnBean(proto);

            processor.Received(1).KnowALoss(slaveGo, slave);
            processor.Received(1).KnowALoss(protoGo, proto);

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Not_known_by_removed_prototype_bean()
        {
            IKnowALossProcessor processor;

            yield return InitSceneAndMocks(out processor);

            var bean = context.GetBean<KnowALossBean>();
            var proto = context.CreatePrototype<PrototypeBean>(bean);
            var slave = context.CreatePrototype<SlaveBean>(proto);
            var lossProto = context.CreatePrototype<KnowALossProto>(bean);

            // The subscriber here is a prototype, not the singleton.
            context.MakeBeanKnowALoss(lossProto, slave);

            // The subscriber is returned before the slave's master, so the later return of proto
            // must find no live subscription.
            context.ReturnBean(lossProto);
            context.ReturnBean(proto);

            // Arg.Any for both parameters makes this fail on any KnowALoss call at all.
            processor.DidNotReceive().KnowALoss(Arg.Any<GameObject>(), Arg.Any<IBean>());

            yield return null;
        }

        /// <summary>
        /// Has no yield, so it is not an iterator, which is what allows the out parameter. The
        /// mocks are added as soon as it is called, and the LoadScene enumerator is handed back for
        /// the caller to yield.
        /// </summary>
        private IEnumerator InitSceneAndMocks(out IKnowALossProcessor processor)
        {
            processor = Substitute.For<IKnowALossProcessor>();
            
            Mocks.Add<IKnowALossProcessor>(processor);
            Mocks.Add<IHierarchyBean>(Substitute.For<IHierarchyBean>());
            Mocks.Add<PrototypeBean2>(Substitute.For<PrototypeBean2>());
            Mocks.Add<ITestBean>(Substitute.For<ITestBean>());

            return LoadScene();
        }
    }
}
