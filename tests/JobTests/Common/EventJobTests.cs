/*
 * Checks how the scene load manager dispatches its scene events. Listeners added with the global
 * context are heard on every load. A listener can remove itself while it is being called. One
 * removed before any event is never heard. The listener added without a context is heard for the
 * unload of InitScene only, and not for the second load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Common
{
    public class EventJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator C2_events_reach_listeners_by_type_and_scene_ones_go_with_their_scene()
        {
            yield return LoadComposed("InitScene");
            var scenes = Global<ILoadSceneManager>();
            var heard = new List<string>();
            Action<SceneEvent> global = e => heard.Add("global " + e.Scene.name);
            Action<SceneEvent> removed = e => heard.Add("removed");
            Action<SceneEvent> once = null;
            once = e =>
            {
                heard.Add("once");
                scenes.RemoveListener(new LoadSceneEvent(), once, EventContextType.Global);
            };
            scenes.AddListener(new UnloadSceneEvent(), e => heard.Add("scene unload " + e.Scene.name));
            scenes.AddListener(new LoadSceneEvent(), once, EventContextType.Global);
            scenes.AddListener(new LoadSceneEvent(), global, EventContextType.Global);
            // The same delegate is added twice, yet the expected list has one "global Menu" per
            // load, so a repeated listener is called once per event.
            scenes.AddListener(new LoadSceneEvent(), global, EventContextType.Global);
            scenes.AddListener(new UnloadSceneEvent(), removed, EventContextType.Global);
            scenes.RemoveListener(new UnloadSceneEvent(), removed, EventContextType.Global);

            yield return Load("Menu");
            yield return Load("Menu");
            Assert.That(heard, Is.EqualTo(new[] {"scene unload InitScene", "once", "global Menu", "global Menu"}));
        }
    }
}
