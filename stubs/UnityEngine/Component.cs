// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, written from what the game's code calls.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [field: NonSerialized] public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            if (!IsDestroyed)
            {
                EngineLoop.DestroyComponent(this);
                gameObject.ComponentList.Remove(this);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    EngineLoop.RefreshActivation(gameObject);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Lifecycle state kept by the frame loop.</summary>
        [NonSerialized] internal bool Awoken, Enabled, Started;

        /// <summary>
        /// The routine starts even when the object is inactive, unlike Unity, which logs an error
        /// and does not start a coroutine on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(routine, this);

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

        /// <summary>Calls the named method of this behaviour after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => EngineLoop.Invoke(this, methodName, time);
    }
}
