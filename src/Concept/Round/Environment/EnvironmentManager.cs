/*
 * Keeps the runtime state of the level's environment objects and applies hits to them.
 * InitEnvironmentObjects keys each LocationContent object by its array index, writes that index
 * into ObjectID and wraps the object in a container holding HP and a destroyed flag. TransmitHit
 * finds the container by ID, takes damage off breaking objects only, and then either destroys the
 * object or plays hit effects. Destroying a detonating object routes blast damage to the boss,
 * swarm or pedestrian manager by the hittable's exact type. PlayTimelines separately replaces the
 * set of running PlayableDirectors.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine.Playables;
using UnityEngine;

namespace Brarorix.Concept.Round.Environment
{
    [Singleton]
    [PostResolveDependency()]
    public class EnvironmentManager: MonoBehaviour, IEnvironmentManager, IPostResolved, IHitTransmitter
    {
        [Inject] private IVFXManager visualEffectsManager;
        [Inject] private ISoundManager soundManager;
        [Inject] private ISwarmManager swarmManager;
        [Inject] private IBossManager bossManager;
        [Inject] private IShootManager shootManager;
        [Inject] private IPedestrianManager pedestrianManager;
        /// <summary>
        /// Null until InitEnvironmentObjects finds location content; until then TransmitHit ignores
        /// every hit.
        /// </summary>
        private Dictionary<int, EnvironmentObjectContainer> environmentObjects;
        /// <summary>
        /// Scratch list filled and cleared within each Detonate call.
        /// </summary>
        private readonly List<Hittable> affectedEntities = new List<Hittable>();
        /// <summary>
        /// Looked up by GetType(), which is the exact runtime type, so a subclass of a registered
        /// hittable type gets no transmitter.
        /// </summary>
        private Dictionary<Type, IHitTransmitter> hitTransmitters;
        /// <summary>
        /// Directors started by the previous PlayTimelines call, kept so that the next call can
        /// stop and hide them.
        /// </summary>
        private Queue<PlayableDirector> playableDirectorsQueue;
        [SerializeField] private float disableTimeLineDistance = 500.0f;

        public void PostResolved()
        {
            InitHitTransmitters();
        }

        public void InitEnvironmentObjects()
        {
            var locationContent = FindObjectOfType<LocationContent>();
            if(locationContent == null || locationContent.EnvironmentObjects == null) return;
            // Calling this again rebuilds the dictionary, resetting all HP and destroyed flags and
            // reassigning IDs.
            environmentObjects = new Dictionary<int, EnvironmentObjectContainer>();
            for (var i = 0; i < locationContent.EnvironmentObjects.Length; i++)
            {
                environmentObjects.Add(i, new EnvironmentObjectContainer(locationContent.EnvironmentObjects[i]));
                environmentObjects[i].EnvironmentObject.ObjectID = i;
            }
        }

        public void PlayTimelines(PlayableDirector[] playableDirectors)
        {
            if (playableDirectorsQueue != null)
            {
                foreach (var director in playableDirectorsQueue)
                {
                    director.Stop();
                    director.gameObject.SetActive(false);
                }
            }
            foreach (var playableDirector in playableDirectors)
            {
                playableDirector.gameObject.SetActive(true);
                playableDirector.Stop();
                playableDirector.timeUpdateMode = DirectorUpdateMode.GameTime;
                // Each director starts at a random point within its own duration.
                playableDirector.initialTime = UnityEngine.Random.Range(0.0f, (float) playableDirector.duration);
                playableDirector.Play();
            }
            playableDirectorsQueue = new Queue<PlayableDirector>(playableDirectors);
        }

        public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
        {
            if(environmentObjects == null) return;
            var environmentHittable = hittable as BaseEnvironmentObject;
            if(environmentHittable == null) return;
            environmentObjects.TryGetValue(environmentHittable.ObjectID, out var envObj);
            if (envObj == null || envObj.Destroyed) return;
            // Non-breaking objects keep float.MaxValue HP and always get the hit effect. For a
            // breaking object with MaxHP 100, a 30-damage hit leaves 70 and plays the hit effect;
            // a further 70 reaches 0 and destroys it.
            if (environmentHittable is BreakingEnvironmentObject) envObj.CurrentHP -= damage;
            if (envObj.CurrentHP <= 0)
                DestroyObject(envObj);
            else
                HitEffect(envObj);
        }

        private void DestroyObject(EnvironmentObjectContainer environmentObject)
        {
            if (environmentObject == null) return;
            var pos = environmentObject.ObjectTransform.position;
            // Only breaking objects have destroy sound and effect data; for any other object the
            // method returns without disabling it.
            if(!(environmentObject.EnvironmentObject is BreakingEnvironmentObject breakingObject)) return;
            visualEffectsManager.PlayEffect(new SimpleDirectedVFXParameters(breakingObject.DestroyVisualEffect)
            {
                Position = pos, Direction = Vector3.forward
            });
            soundManager.Play(breakingObject.DestroySoundType, pos, 1.0f);
            // Detonation runs before the object is disabled.
            if (breakingObject is DetonateEnvironmentObject detonateEnvironmentObject) 
                Detonate(pos, detonateEnvironmentObject);
            environmentObject.EnvironmentObject.gameObject.SetActive(false);
            // Destroyed makes TransmitHit ignore any later hits on this object.
            environmentObject.Destroyed = true;
        }

        private void HitEffect(EnvironmentObjectContainer environmentObject)
        {
            if (environmentObject == null) return;
            visualEffectsManager.PlayEffect(new SimpleDirectedVFXParameters(environmentObject.EnvironmentObject.HitVisualEffect)
            {
                Position = environmentObject.ObjectTransform.position
            });
            soundManager.Play(environmentObject.EnvironmentObject.HitSoundType, 
                environmentObject.ObjectTransform.position, 1.0f);
        }

        private void Detonate(Vector3 position, DetonateEnvironmentObject detonateEnvironmentObject)
        {
            if (detonateEnvironmentObject == null) return;
            // Only colliders on the layers in the shoot manager's mask are gathered.
            var overlapColliders = Physics.OverlapSphere(position, 
                detonateEnvironmentObject.ExplosionRadius, (int)shootManager.GetShootLayerMask());
            foreach (var overlapCollider in overlapColliders)
            {
                var affectedHittable = overlapCollider.GetComponent<Hittable>();
                if(affectedHittable == null) continue;
                // The detonating object's own collider is skipped.
                if(affectedHittable == detonateEnvironmentObject) continue;
                affectedEntities.Add(affectedHittable);
            }

            if (affectedEntities.Count == 0) return;
            for (var i = 0; i < affectedEntities.Count; i++)
            {
                IHitTransmitter hitTransmitter = null;
                // Environment objects have no transmitter here, so a blast never damages other
                // environment objects and cannot chain.
                if (!hitTransmitters.TryGetValue(affectedEntities[i].GetType(), out hitTransmitter)) continue;
                // Damage is ExplosionDamage times the shoot multiplier (for example 50 × 1.5 =
                // 75), applied at the point on the target's collider closest to the blast centre.
                hitTransmitter.TransmitHit(affectedEntities[i], detonateEnvironmentObject.ExplosionDamage * shootManager.GetDamageMultiplier(),
                    affectedEntities[i].HittableCollider.ClosestPoint(position));
            }
            affectedEntities.Clear();
        }

        private void InitHitTransmitters()
        {
            // Built from PostResolved, so it reads the manager fields after injection has filled
            // them.
            hitTransmitters = new Dictionary<Type, IHitTransmitter>
            {
                {typeof(BossHittable), bossManager},
                {typeof(SwarmHittable), swarmManager},
                {typeof(PedestrianHittable), pedestrianManager}
            };
        }
    }

    /// <summary>
    /// Per-object runtime state; CurrentHP starts at MaxHP for breaking objects and at
    /// float.MaxValue otherwise.
    /// </summary>
    public class EnvironmentObjectContainer
    {
        public BaseEnvironmentObject EnvironmentObject;
        public float CurrentHP;
        public bool Destroyed;
        public Transform ObjectTransform;

        public EnvironmentObjectContainer(BaseEnvironmentObject environmentObject)
        {
            EnvironmentObject = environmentObject;
            ObjectTransform = environmentObject.transform;
            var breakingObject = environmentObject as BreakingEnvironmentObject;
            CurrentHP = breakingObject != null ? breakingObject.MaxHP : float.MaxValue;
        }
    }
}
