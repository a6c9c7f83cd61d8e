// Stand-in for the Unity engine: the base of every engine object, written from what the game's code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;
        private readonly int instanceId = Interlocked.Increment(ref lastInstanceId);
        private string objectName = "";

        /// <summary>Set once the object is destroyed; the object then compares equal to null.</summary>
        [NonSerialized] internal bool IsDestroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.IsDestroyed;

        public static implicit operator bool(Object obj) => !IsNull(obj);

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && IsDestroyed;

        public override int GetHashCode() => instanceId;

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineLoop.ScheduleDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow() => IsDestroyed = true;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, (position, rotation));

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject != null)
            {
                SceneManager.MoveToDontDestroyOnLoad(gameObject.transform.root.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>The live objects of the loaded scenes that are active in the hierarchy.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var gameObject in SceneManager.AllGameObjects().Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(gameObject))
                {
                    found.Add(gameObject);
                }

                found.AddRange(gameObject.ComponentList.Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)));
            }

            return found.ToArray();
        }
    }
}
