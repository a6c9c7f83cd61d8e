// Stand-in for the Unity engine: what Instantiate does, written from its documented behaviour. It copies an object
// tree with its components' kept fields; references to objects inside the copied tree point at their copies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, (Vector3 position, Quaternion rotation)? placement)
        {
            if (original is ScriptableObject asset)
            {
                var copy = ScriptableObject.CreateInstance(asset.GetType());
                SerializedFields.CopyFields(asset, copy, o => o);
                copy.name = asset.name + "(Clone)";
                return copy;
            }

            // A null original ends in a NullReferenceException at the cast below in this stub,
            // where Unity's Instantiate throws an ArgumentException.
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            EngineLoop.DeferActivation++;
            GameObject root;
            try
            {
                root = CloneTree(sourceRoot, map);
                foreach (var pair in map.Where(p => p.Key is Component))
                {
                    SerializedFields.CopyFields(pair.Key, pair.Value, o => map.TryGetValue(o, out var mapped) ? mapped : o);
                }

                root.name = sourceRoot.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                }

                if (placement.HasValue)
                {
                    root.transform.position = placement.Value.position;
                    root.transform.rotation = placement.Value.rotation;
                }
            }
            finally
            {
                EngineLoop.DeferActivation--;
            }

            EngineLoop.RefreshActivation(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, SceneManagement.SceneManager.TargetScene, source.transform.GetType());
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.SetActive(source.activeSelf);
            foreach (var component in source.ComponentList.Where(c => !(c is Transform)))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.AttachComponent(componentCopy);
                map[component] = componentCopy;
            }

            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }

            return copy;
        }
    }
}
