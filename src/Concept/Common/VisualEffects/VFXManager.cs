/*
 * Routes effect requests, keyed by a type string, to the BaseVFX entries set in the inspector.
 * PostResolved must run before any Emit, Play, Stop or Update call, because it creates indexMap
 * and updatables. It initializes each effect with the pool manager, maps each type to an index,
 * and collects the effects that need per-frame updates. Each request looks up its type and
 * forwards, or logs a warning and returns when the type is unknown.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    [Singleton]
    public class VFXManager : MonoBehaviour, IPostResolved, IVFXManager
    {
        [SerializeField] private BaseVFX[] effects;
        [Inject] private IPoolManager poolManager;

        private Dictionary<string, int> indexMap;
        private List<BaseVFX> updatables;
        /// <summary>
        /// Shared out-target for every lookup. TryGetValue sets it to 0 on a miss, but the early
        /// return keeps that value unused.
        /// </summary>
        private int effectIndex = -1;

        public void PostResolved()
        {
            indexMap = new Dictionary<string, int>();
            updatables = new List<BaseVFX>();
            for (var i = 0; i < effects.Length; ++i)
            {
                effects[i].Init(poolManager);
                // For duplicate types the first index wins. With "Shot" at indexes 0 and 2,
                // requests reach only 0, yet index 2 is still initialized and may still be
                // updated.
                if (!indexMap.ContainsKey(effects[i].Type))
                {
                    indexMap.Add(effects[i].Type, i);
                }
                if (effects[i].NeedUpdate)
                {
                    updatables.Add(effects[i]);
                }
            }
        }

        public void EmitEffect(VFXParameters incParameters)
        {
            if (!indexMap.TryGetValue(incParameters.Type, out effectIndex))
            {
                Debug.LogWarningFormat("Effect of type \"{0}\" wasn't found", incParameters.Type);
                return;
            }

            effects[effectIndex].EmitEffect(incParameters);
        }

        public void PlayEffect(VFXParameters incParameters)
        {
            if (!indexMap.TryGetValue(incParameters.Type, out effectIndex))
            {
                Debug.LogWarningFormat("Effect of type \"{0}\" wasn't found", incParameters.Type);
                return;
            }

            effects[effectIndex].PlayEffect(incParameters);
        }

        public void StopEffect(VFXParameters incParameters)
        {
            if (!indexMap.TryGetValue(incParameters.Type, out effectIndex))
            {
                Debug.LogWarningFormat("Effect of type \"{0}\" wasn't found", incParameters.Type);
                return;
            }

            effects[effectIndex].StopEffect(incParameters);
        }

        /// <summary>
        /// Relies on PostResolved having created updatables.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < updatables.Count; i++)
            {
                updatables[i].UpdateEffect();
            }
        }
    }
}
