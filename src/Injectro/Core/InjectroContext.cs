using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// Holds the beans of a scene and the prototypes made from prefabs, injects [Inject] fields and
    /// calls PostResolved in dependency order. A bean is resolved from the nearest place that has
    /// one: mocks, then the prototype instance asking and the instances it was created under, then
    /// this context, then the global context.
    /// </summary>
    public abstract class InjectroContext : MonoBehaviour
    {
        /// <summary>
        /// Prefabs that CreatePrototype makes beans from, as the scene registers them.
        /// </summary>
        public List<GameObject> Prototypes = new List<GameObject>();

        private const BindingFlags FieldFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, FieldInfo[]> injectFields = new Dictionary<Type, FieldInfo[]>();

        private readonly List<Component> beans = new List<Component>();
        private readonly List<PrototypeInstance> instances = new List<PrototypeInstance>();
        private readonly Dictionary<GameObject, Stack<PrototypeInstance>> pools = new Dictionary<GameObject, Stack<PrototypeInstance>>();
        private readonly List<KeyValuePair<IKnowALoss, object>> lossWatchers = new List<KeyValuePair<IKnowALoss, object>>();

        /// <summary>
        /// The context asked when this one has no bean of a type; the global context has none.
        /// </summary>
        protected abstract InjectroContext Fallback { get; }

        public T GetBean<T>(GameObject gameObject = null)
        {
            var bean = Resolve(typeof(T), Chain(gameObject == null ? null : FindInstance(gameObject)));
            if (bean == null)
            {
                throw new NoSuchBeanException(typeof(T));
            }

            return (T) bean;
        }

        public ICollection<T> GetBeans<T>()
        {
            return ResolveAll(typeof(T), Chain(null)).Cast<T>().ToList();
        }

        public T CreatePrototype<T>(object parentBean = null, Transform parent = null)
        {
            var prefab = FindPrefab(typeof(T));
            if (prefab == null)
            {
                throw new NoSuchBeanException(typeof(T));
            }

            return Create<T>(prefab, parentBean, parent);
        }

        public T CreatePrototypeFromPrefab<T>(GameObject prefab)
        {
            return Create<T>(prefab, null, null);
        }

        /// <summary>
        /// A live prototype bean of the type created under fromBean, at any depth, or anywhere in the
        /// context without it; null when there is none.
        /// </summary>
        public T FarBean<T>(object fromBean = null)
        {
            return FarBeans<T>(fromBean).FirstOrDefault();
        }

        public ICollection<T> FarBeans<T>(object fromBean = null)
        {
            var from = fromBean == null ? null : FindInstance(fromBean);
            var scope = fromBean == null ? instances : instances.Where(i => i.IsUnder(fromBean, from));
            return scope.SelectMany(i => i.Beans).OfType<T>().Distinct().ToList();
        }

        /// <summary>
        /// Sends a prototype bean back to its pool: PreReturned, then the prototypes created under it
        /// go back too, watchers learn of the loss, and the instance is put away inactive.
        /// </summary>
        public void ReturnBean(object bean)
        {
            var instance = FindInstance(bean);
            if (instance == null)
            {
                Debug.LogErrorFormat("{0} is not a prototype bean of this context", bean);
                return;
            }

            Return(instance);
        }

        /// <summary>
        /// The root GameObject of the prototype instance that holds the bean.
        /// </summary>
        public GameObject GetOwnGameObject(object bean)
        {
            var instance = FindInstance(bean);
            return instance != null ? instance.Root : (bean as Component)?.gameObject;
        }

        public GameObject PrefabOf(GameObject instance)
        {
            return FindInstance(instance)?.Prefab;
        }

        /// <summary>
        /// The knower is told once when the lost prototype bean is returned; returning the knower
        /// first cancels it.
        /// </summary>
        public void MakeBeanKnowALoss(IKnowALoss knower, IBean lost)
        {
            lossWatchers.Add(new KeyValuePair<IKnowALoss, object>(knower, lost));
        }

        /// <summary>
        /// Registers the beans found under the given roots, injects every component there that wants
        /// it and post-resolves them.
        /// </summary>
        protected void ResolveScene(IEnumerable<GameObject> roots)
        {
            var components = roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToList();
            beans.AddRange(components.Where(c => c.GetType().IsDefined(typeof(SingletonAttribute), true)
                                                 || c.transform.IsChildOf(transform) && !(c is Transform) && c != this));
            InjectAndPostResolve(components, Chain(null));
        }

        private T Create<T>(GameObject prefab, object parentBean, Transform parent)
        {
            var parentInstance = parentBean == null ? null : FindInstance(parentBean);
            var home = parent != null ? parent : DefaultParent;
            PrototypeInstance instance;
            if (pools.TryGetValue(prefab, out var pool) && pool.Count > 0)
            {
                instance = pool.Pop();
                instance.Root.transform.SetParent(home, false);
                instance.Root.SetActive(true);
            }
            else
            {
                var root = home != null ? Instantiate(prefab, home) : Instantiate(prefab);
                instance = new PrototypeInstance(root, prefab);
            }

            instance.ParentBean = parentBean;
            instance.Parent = parentInstance;
            instances.Add(instance);
            InjectAndPostResolve(instance.Beans, Chain(instance));
            return instance.Beans.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Where prototypes without a parent transform are placed: global ones under the global
        /// context, so that they outlive the scene.
        /// </summary>
        protected virtual Transform DefaultParent => null;

        private void Return(PrototypeInstance instance)
        {
            lossWatchers.RemoveAll(w => instance.Beans.Contains(w.Key as Component));
            foreach (var hook in instance.Beans.OfType<IPreReturned>())
            {
                hook.PreReturned();
            }

            foreach (var child in instances.Where(i => i.Parent == instance).ToList())
            {
                Return(child);
            }

            foreach (var watcher in lossWatchers.Where(w => instance.Beans.Contains(w.Value as Component)).ToList())
            {
                lossWatchers.Remove(watcher);
                watcher.Key.KnowALoss(instance.Root, (IBean) watcher.Value);
            }

            instances.Remove(instance);
            instance.Parent = null;
            instance.ParentBean = null;
            instance.Root.SetActive(false);
            instance.Root.transform.SetParent(transform, false);
            if (!pools.TryGetValue(instance.Prefab, out var pool))
            {
                pools[instance.Prefab] = pool = new Stack<PrototypeInstance>();
            }

            pool.Push(instance);
        }

        private GameObject FindPrefab(Type type)
        {
            for (var context = this; context != null; context = context.Fallback)
            {
                var prefab = context.Prototypes.FirstOrDefault(p => p.GetComponentsInChildren<Component>(true).Any(type.IsInstanceOfType));
                if (prefab != null)
                {
                    return prefab;
                }
            }

            return null;
        }

        /// <summary>
        /// The live prototype instance that holds the bean or GameObject, innermost first.
        /// </summary>
        private PrototypeInstance FindInstance(object bean)
        {
            var gameObject = bean as GameObject ?? (bean as Component)?.gameObject;
            for (var t = gameObject == null ? null : gameObject.transform; t != null; t = t.parent)
            {
                var instance = instances.FirstOrDefault(i => i.Root == t.gameObject);
                if (instance != null)
                {
                    return instance;
                }
            }

            return null;
        }

        /// <summary>
        /// The bean sets asked in turn: the prototype instance and those it was created under, this
        /// context and its fallbacks.
        /// </summary>
        private List<IEnumerable<object>> Chain(PrototypeInstance instance)
        {
            var chain = new List<IEnumerable<object>>();
            for (var i = instance; i != null; i = i.Parent)
            {
                chain.Add(i.Beans);
            }

            for (var context = this; context != null; context = context.Fallback)
            {
                chain.Add(context.beans.Where(b => b != null));
            }

            return chain;
        }

        private object Resolve(Type type, List<IEnumerable<object>> chain)
        {
            if (typeof(InjectroContext).IsAssignableFrom(type))
            {
                return this;
            }

            return Mocks.For(type).FirstOrDefault()
                   ?? chain.Select(beanSet => beanSet.FirstOrDefault(type.IsInstanceOfType)).FirstOrDefault(b => b != null)
                   ?? Mocks.Substitute(type);
        }

        private static List<object> ResolveAll(Type type, List<IEnumerable<object>> chain)
        {
            var mocks = Mocks.For(type);
            return mocks.Count > 0 ? mocks : chain.SelectMany(beanSet => beanSet.Where(type.IsInstanceOfType)).Distinct().ToList();
        }

        private void InjectAndPostResolve(IEnumerable<Component> components, List<IEnumerable<object>> chain)
        {
            var targets = components.Where(c => c != null && (InjectFields(c.GetType()).Length > 0 || c is IPostResolved)).ToList();
            foreach (var target in targets)
            {
                Inject(target, chain);
            }

            PostResolve(targets.OfType<IPostResolved>().Cast<Component>().ToList());
        }

        private void Inject(Component target, List<IEnumerable<object>> chain)
        {
            foreach (var field in InjectFields(target.GetType()))
            {
                var elementType = ElementType(field.FieldType);
                object value;
                if (field.FieldType.IsArray)
                {
                    var all = ResolveAll(elementType, chain);
                    var array = Array.CreateInstance(elementType, all.Count);
                    for (int i = 0; i < all.Count; i++)
                    {
                        array.SetValue(all[i], i);
                    }

                    value = array;
                }
                else if (elementType != field.FieldType)
                {
                    var list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                    ResolveAll(elementType, chain).ForEach(b => list.Add(b));
                    value = list;
                }
                else
                {
                    value = Resolve(field.FieldType, chain);
                    if (value == null)
                    {
                        Debug.LogErrorFormat("No bean of type {0} for {1}.{2}", field.FieldType.FullName, target.GetType().Name, field.Name);
                        continue;
                    }
                }

                field.SetValue(target, value);
            }
        }

        /// <summary>
        /// Calls PostResolved on each component once the ones it depends on in this batch have had
        /// theirs; beans outside the batch and mocks count as resolved. Components left waiting on
        /// each other are skipped with an error.
        /// </summary>
        private static void PostResolve(List<Component> pending)
        {
            var dependencies = pending.ToDictionary(c => c, c => Dependencies(c.GetType()));
            bool progress = true;
            while (pending.Count > 0 && progress)
            {
                progress = false;
                foreach (var component in pending.ToList())
                {
                    bool ready = dependencies[component].All(type => Mocks.For(type).Count > 0
                                                                     || !pending.Any(other => other != component && type.IsInstanceOfType(other)));
                    if (!ready)
                    {
                        continue;
                    }

                    pending.Remove(component);
                    progress = true;
                    try
                    {
                        ((IPostResolved) component).PostResolved();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            if (pending.Count > 0)
            {
                Debug.LogError("Can not post resolve beans: [" +
                               string.Join(",", pending.Select(c => c.name + " (" + c.GetType().FullName + ")")) +
                               "].\nInjects loop found.");
            }
        }

        private static Type[] Dependencies(Type type)
        {
            var attribute = (PostResolveDependencyAttribute) type.GetCustomAttribute(typeof(PostResolveDependencyAttribute), true);
            if (attribute != null)
            {
                return attribute.Types ?? new Type[0];
            }

            return InjectFields(type).Select(f => ElementType(f.FieldType))
                .Where(t => !typeof(InjectroContext).IsAssignableFrom(t)).ToArray();
        }

        /// <summary>
        /// The bean type a field takes: the element type of an array or ICollection, else its own.
        /// </summary>
        private static Type ElementType(Type fieldType)
        {
            if (fieldType.IsArray)
            {
                return fieldType.GetElementType();
            }

            return fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(ICollection<>)
                ? fieldType.GetGenericArguments()[0]
                : fieldType;
        }

        private static FieldInfo[] InjectFields(Type type)
        {
            lock (injectFields)
            {
                if (!injectFields.TryGetValue(type, out var fields))
                {
                    var found = new List<FieldInfo>();
                    for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        found.AddRange(t.GetFields(FieldFlags).Where(f => f.IsDefined(typeof(InjectAttribute), true)));
                    }

                    injectFields[type] = fields = found.ToArray();
                }

                return fields;
            }
        }

        /// <summary>
        /// A GameObject made from a registered prefab, with the beans on it and its children.
        /// </summary>
        private class PrototypeInstance
        {
            public readonly GameObject Root;
            public readonly GameObject Prefab;
            public readonly List<Component> Beans;
            public object ParentBean;
            public PrototypeInstance Parent;

            public PrototypeInstance(GameObject root, GameObject prefab)
            {
                Root = root;
                Prefab = prefab;
                Beans = root.GetComponentsInChildren<Component>(true).Where(c => !(c is Transform)).ToList();
            }

            /// <summary>
            /// Whether the instance was created under the bean, directly or through the instances
            /// created under it; beanInstance is the instance that holds the bean, if any.
            /// </summary>
            public bool IsUnder(object bean, PrototypeInstance beanInstance)
            {
                for (var i = this; i != null; i = i.Parent)
                {
                    if (ReferenceEquals(i.ParentBean, bean) || beanInstance != null && i.Parent == beanInstance)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
