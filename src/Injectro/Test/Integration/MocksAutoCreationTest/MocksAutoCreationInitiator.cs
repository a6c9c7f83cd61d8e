/*
 * Scene component that pulls objects from an injected pool manager by name and keeps each distinct
 * one. UndoAll hands them all back to the pool. PostResolved must run before CreateObject or
 * UndoAll, because it creates the list both of them use. The injected calculator is only exposed
 * so a test can call it.
 */
using Brarorix.Injectro.Example;
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration.MocksAutoCreationTest
{
    [PostResolveDependency()]
    public class MocksAutoCreationInitiator : MonoBehaviour, ITestMocksCreationInitiator, IPostResolved
    {
        [Inject]
        private IPoolManager poolManager;
        
        [Inject]
        private IMockCalculator calculator;

        public IMockCalculator Calculator => calculator;
        
        private List<GameObject> createdObjects;

        public void PostResolved()
        {
            createdObjects = new List<GameObject>();
        }
        
        public void CreateObject(string name)
        {
            Debug.LogFormat("Trying to pull ({0}) object", name);
            
            var go = poolManager.GetFromPool(name);
            // Skips duplicates so UndoAll returns each object once; a null result is added the
            // first time only.
            if(!createdObjects.Contains(go))
                createdObjects.Add(go);
            
            // GetFromPool may yield null, so the log falls back to the requested name instead of
            // dereferencing.
            Debug.LogFormat("Object ({0}) pulled successfully", go == null ? name : go.name);
            Debug.LogFormat("All pulled objects ({0}):", createdObjects.Count);
            foreach (var o in createdObjects)
            {
                Debug.LogFormat("{0}", o == null ? "null" : o.name);
            }
        }
        
        public void UndoAll()
        {
            Debug.LogFormat("Trying to undo changes");

            foreach (var go in createdObjects)
            {
                poolManager.ReturnToPool(go);
            }
            // Cleared after the loop, since changing a List while foreach enumerates it throws;
            // this also stops a second UndoAll from returning the same objects again.
            createdObjects.Clear();
            
            Debug.LogFormat("Pulled objects cleared ({0})", createdObjects.Count);
        }
    }
}
