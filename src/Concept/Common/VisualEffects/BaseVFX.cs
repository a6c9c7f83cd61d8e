/*
 * Manages renderer instances of one effect type. Renderers come from a pool manager and are kept
 * in a dictionary by an instance key, built from the effect type and, unless the effect is
 * singleton, the parameters' identificator. Init must run before any effect call, because
 * instances are taken from the pool it supplies. Play, Emit and Stop find or create an instance
 * through GetInstanceInfo, which leaves the result in the shared InstanceInfo field that
 * subclasses read right after. UpdateEffect stops instances whose lifetime has passed, and oneshot
 * effects return their renderer to the pool when stopped.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public abstract class BaseVFX : ScriptableObject
    {
        /// <summary>
        /// Working slot written by GetInstanceInfo, StopEffect and RemoveVFXInstance. It is only
        /// meaningful right after one of them, and it is null after a failed lookup.
        /// </summary>
        protected VFXInstanceInfo InstanceInfo;

        [SerializeField, SelectiveString("VisualEffect")]
        private string effectType = "None";
        [SerializeField]
        private bool singleton;
        /// <summary>
        /// A value of zero or less turns off the time-based stop in UpdateEffect and makes
        /// NeedUpdate false.
        /// </summary>
        [SerializeField]
        private float lifeTime = -1.0f;
        [SerializeField]
        private bool oneshot;
        [SerializeField]
        private BaseVFXRendererController rendererControllerPrefab;

        private IPoolManager poolManager = default;

        private Dictionary<string, VFXInstanceInfo> existingInstances = new Dictionary<string, VFXInstanceInfo>();
        private List<VFXInstanceInfo> stopList = new List<VFXInstanceInfo>();

        public string Type => effectType;
        public virtual bool NeedUpdate => lifeTime > 0.0f;

        public void Init(IPoolManager incPoolManager)
        {
            poolManager = incPoolManager;
            // Prepares the pool for the renderer prefab with a count of 2;
            // rendererControllerPrefab must be assigned for this to work.
            poolManager.InitPoolingPrefab(rendererControllerPrefab.gameObject, 2);

            // Dropping old entries means no key still points at a renderer handed out before this
            // Init.
            existingInstances.Clear();
        }

        public void DeInit()
        {
            poolManager = null;
            existingInstances.Clear();
        }

        public virtual void EmitEffect(VFXParameters incParameters)
        {
            GetInstanceInfo(incParameters);
            InstanceInfo.RendererController.Emit(incParameters);
            InstanceInfo.StartTime = Time.time;
        }

        public virtual void PlayEffect(VFXParameters incParameters)
        {
            GetInstanceInfo(incParameters);
            InstanceInfo.RendererController.Play(incParameters);
            InstanceInfo.StartTime = Time.time;
        }

        public virtual void StopEffect(VFXParameters incParameters)
        {
            StopEffect(CreateInstanceKey(incParameters.Identificator));
        }

        private void StopEffect(string instanceKey)
        {
            // TryGetValue sets InstanceInfo to null when the key is missing, so stopping an
            // unknown key does nothing.
            existingInstances.TryGetValue(instanceKey, out InstanceInfo);
            if (InstanceInfo == null)
            {
                return;
            }
            InstanceInfo.RendererController.Stop();

            // Without oneshot the stopped instance stays registered, so a later play with the same
            // key reuses the same renderer.
            if (oneshot)
            {
                RemoveVFXInstance(instanceKey);
            }
        }
        
        public virtual void UpdateEffect()
        {
            // Expired instances are gathered first because StopEffect can remove entries, and
            // removing from a dictionary while enumerating it throws. With lifeTime 2 and
            // StartTime 10, an instance is stopped on the first update at or after time 12.
            foreach (var instance in existingInstances.Values)
            {
                if (instance.StartTime + lifeTime <= Time.time)
                {
                    stopList.Add(instance);
                }
            }
            if (stopList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < stopList.Count; ++i)
            {
                StopEffect(stopList[i].InstanceKey);
            }
            stopList.Clear();
        }


        /// <summary>
        /// Type "Spark" with ID 42 gives "Spark42" normally and "Spark" when singleton, so a
        /// singleton effect shares one instance among all callers.
        /// </summary>
        protected string CreateInstanceKey(int instanceID)
        {
            if (singleton)
            {
                return effectType;
            }
            else
            {
                return effectType + instanceID.ToString();
            }
        }

        /// <summary>
        /// Must run before InstanceInfo is read; it creates and registers an instance only when the
        /// key has none yet.
        /// </summary>
        protected void GetInstanceInfo(VFXParameters incParameters)
        {
            existingInstances.TryGetValue(CreateInstanceKey(incParameters.Identificator), out InstanceInfo);
            if (InstanceInfo == null)
            {
                InstanceInfo = CreateVFXInstance(incParameters);
            }
        }

        /// <summary>
        /// Overrides call this first to get a registered instance and then adjust its transform.
        /// The pooled object must carry a BaseVFXRendererController.
        /// </summary>
        protected virtual VFXInstanceInfo CreateVFXInstance(VFXParameters incParameters)
        {
            var gameObject = poolManager.GetFromPool(rendererControllerPrefab.gameObject);
            var instanceInfo = new VFXInstanceInfo(CreateInstanceKey(incParameters.Identificator), gameObject.GetComponent<BaseVFXRendererController>());
            existingInstances.Add(CreateInstanceKey(incParameters.Identificator), instanceInfo);
            return instanceInfo;
        }

        protected void RemoveVFXInstance(string instanceKey)
        {
            existingInstances.TryGetValue(instanceKey, out InstanceInfo);
            if (InstanceInfo == null)
            {
                return;
            }
            poolManager.ReturnToPool(InstanceInfo.RendererController.gameObject);
            // The stored key equals the lookup key, since both come from CreateInstanceKey.
            existingInstances.Remove(InstanceInfo.InstanceKey);
        }
    }

    /// <summary>
    /// Bookkeeping for one live renderer: its dictionary key and the time it was last played or
    /// emitted. StartTime stays -1 until then.
    /// </summary>
    public class VFXInstanceInfo
    {
        public string InstanceKey;
        public BaseVFXRendererController RendererController = null;
        public float StartTime = -1.0f;

        public VFXInstanceInfo(string key, BaseVFXRendererController rendererController)
        {
            InstanceKey = key;
            RendererController = rendererController;
        }
    }
}
