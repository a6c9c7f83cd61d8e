// Stand-in for the Unity engine: GameObject with its components and active state, written from what the game's code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        private bool active = true;

        /// <summary>The scene a root object belongs to; null for a prefab asset, which lives in no scene.</summary>
        internal SceneManagement.SceneData OwnerScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.TargetScene, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components) : this(name, SceneManager.TargetScene,
            components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, SceneManagement.SceneData scene, Type transformType)
        {
            this.name = name;
            AttachComponent((Transform)Activator.CreateInstance(transformType, true));
            OwnerScene = scene;
            scene?.Roots.Add(this);
        }

        /// <summary>
        /// A prefab asset: an object that lives in no scene, never wakes or updates, and is only
        /// instantiated. (The editor makes these; the stand-in lets a host or test make them.)
        /// </summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name, (SceneManagement.SceneData)null, components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                prefab.AddComponent(type);
            }

            return prefab;
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public Scene scene => new Scene(transform.root.gameObject.OwnerScene);

        /// <summary>Whether the object belongs to a loaded scene (prefab assets do not).</summary>
        internal bool IsInScene => transform.root.gameObject.OwnerScene != null;

        /// <summary>
        /// Always "Untagged" here, with no setter; in Unity the tag can be set to any tag defined
        /// in the project.
        /// </summary>
        public string tag { get; } = "Untagged";

        /// <summary>The physics layer, 0 to 31, that layer masks select.</summary>
        public int layer { get; set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                EngineLoop.RefreshActivation(this);
            }
        }

        internal void AttachComponent(Component component)
        {
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                if (transform != null)
                {
                    newTransform.CopyPlacementFrom(transform);
                    ComponentList.Remove(transform);
                }

                transform = newTransform;
                ComponentList.Insert(0, newTransform);
                return;
            }

            ComponentList.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Register(behaviour);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && transform is RectTransform)
            {
                return transform;
            }

            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.Required) == null)
                {
                    AddComponent(require.Required);
                }
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            EngineLoop.RefreshActivation(this);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => ComponentList.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => ComponentList.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants()
                .Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.ComponentList.OfType<T>())
                .ToArray();

        public T GetComponentInParent<T>()
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.ComponentList.OfType<T>());
                }
            }

            return found.FirstOrDefault();
        }

        /// <summary>
        /// Unity's sphere primitive also gets a MeshFilter and a MeshRenderer; this one gets only
        /// its Transform and a SphereCollider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) =>
            new GameObject(type.ToString(), typeof(SphereCollider));

        /// <summary>An active object of a loaded scene by name, or by a path of names joined with '/'.</summary>
        public static GameObject Find(string name)
        {
            var path = name.Trim('/').Split('/');
            foreach (var root in SceneManager.LoadedScenes().SelectMany(s => s.Roots).Where(r => r.activeSelf))
            {
                var found = path.Length == 1
                    ? root.transform.SelfAndDescendants().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.name == name)
                    : root.name == path[0] ? root.transform.Find(string.Join("/", path.Skip(1))) : null;
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }

            return null;
        }

        internal override void DestroyNow()
        {
            if (IsDestroyed)
            {
                return;
            }

            EngineLoop.DestroyHierarchy(this);
            transform.Detach();
            OwnerScene?.Roots.Remove(this);
            OwnerScene = null;
        }
    }
}
