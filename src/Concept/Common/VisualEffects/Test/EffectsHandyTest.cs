/*
 * Keyboard-driven scene harness for the effects. Awake replaces the pool and camera managers with
 * NSubstitute mocks, Start builds reusable parameter objects, and Update turns held keys into
 * shots, fire play and stop, and UI effect play and stop. Every action shares one cooldown, and
 * the effect manager is fetched from the scene context on first use. Because of the mocks, pooled
 * objects are instantiated and destroyed rather than reused.
 */
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.Camera;
using Brarorix.Injectro.Core;
using NSubstitute;
using NSubstitute.ExceptionExtensions;
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects.Test
{
    public class EffectsHandyTest : MonoBehaviour
    {
        public float Cooldown = 0.5f;
        [SelectiveString("VisualEffect")]
        public string TracerType = default;
        [SelectiveString("VisualEffect")]
        public string FireType = default;
        [SelectiveString("VisualEffect")]
        public string UIEffectType = default;
        public Transform Muzzle1 = default;
        public Transform Muzzle2 = default;
        [Space(10)]
        public RectTransform TargetRect = default;

        /// <summary>
        /// Shared gate for all keys: after any action, nothing else runs until Time.time reaches
        /// this value.
        /// </summary>
        private float readyTime = -1.0f;
        private VFXManager effectsManager;
        private ShotTracerVFXParameters tracerParams1;
        private ShotTracerVFXParameters tracerParams2;
        private ParentedVFXParameters parentedVFXParams1;
        private ParentedVFXParameters parentedVFXParams2;
        private BaseUIVFXParameters uiParams;

        private GameObject retObject;

        /// <summary>
        /// The mocks must exist before Start, because the BaseUIVFXParameters constructor asks for
        /// the camera manager right away.
        /// </summary>
        private void Awake()
        {
            MockPoolManager();
            MockCameraManager();
        }

        private void Start()
        {
            tracerParams1 = new ShotTracerVFXParameters(TracerType);
            tracerParams2 = new ShotTracerVFXParameters(TracerType);
            parentedVFXParams1 = new ParentedVFXParameters(FireType, Muzzle1);
            parentedVFXParams2 = new ParentedVFXParameters(FireType, Muzzle2);
            // Vector3.one/2f is the viewport centre; its z of 0.5 is replaced by half the camera's
            // far clip plane.
            uiParams = new BaseUIVFXParameters(UIEffectType, TargetRect, Vector3.one/2f);
        }

        private void Update()
        {
            // Each key check sees the readyTime just set, so with a positive cooldown only the
            // first pressed key in this order acts in a frame. With Cooldown 0.5, an action at
            // time 3 blocks every key until 3.5.
            if (Input.GetKey(KeyCode.Space) && Time.time >= readyTime)
            {
                MakeAShot();
                readyTime = Time.time + Cooldown;
            }
            if (Input.GetKey(KeyCode.UpArrow) && Time.time >= readyTime)
            {
                PlayFire();
                readyTime = Time.time + Cooldown;
            }
            if (Input.GetKey(KeyCode.DownArrow) && Time.time >= readyTime)
            {
                StopFire();
                readyTime = Time.time + Cooldown;
            }
            if (Input.GetKey(KeyCode.RightArrow) && Time.time >= readyTime)
            {
                PlayUIEffect();
                readyTime = Time.time + Cooldown;
            }
            if (Input.GetKey(KeyCode.LeftArrow) && Time.time >= readyTime)
            {
                StopUIEffect();
                readyTime = Time.time + Cooldown;
            }
        }

        public void MakeAShot()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            ShootFromMuzzle(tracerParams1, Muzzle1);
            ShootFromMuzzle(tracerParams2, Muzzle2);

            // The parented effects for both muzzles are emitted after the tracers, each keyed by
            // its own muzzle's instance ID.
            effectsManager.EmitEffect(parentedVFXParams1);
            effectsManager.EmitEffect(parentedVFXParams2);
        }

        public void PlayFire()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            effectsManager.PlayEffect(parentedVFXParams1);
            effectsManager.PlayEffect(parentedVFXParams2);
        }

        public void StopFire()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            effectsManager.StopEffect(parentedVFXParams1);
            effectsManager.StopEffect(parentedVFXParams2);
        }

        public void PlayUIEffect()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            // The random z is overwritten by the ViewPosition setter, so only x and y pick the
            // viewport spot.
            uiParams.ViewPosition = new Vector3(Random.value, Random.value, Random.value);
            effectsManager.PlayEffect(uiParams);
        }

        public void StopUIEffect()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            effectsManager.StopEffect(uiParams);
        }

        private void ShootFromMuzzle(ShotTracerVFXParameters tracerParams, Transform muzzle)
        {
            tracerParams.position = muzzle.position;
            tracerParams.direction = muzzle.forward;
            // The integer overload returns whole values from 10 to 149.
            tracerParams.length = Random.Range(10, 150);
            effectsManager.EmitEffect(tracerParams);
        }

        private void MockPoolManager()
        {
            var poolManager = Substitute.For<IPoolManager>();

            // The mock pool instantiates a fresh copy on every request instead of reusing objects.
            poolManager.GetFromPool(Arg.Any<GameObject>()).Returns(args =>
            {
                return Instantiate((args[0] as GameObject));
            });
            
            // Returning an object destroys it and reports true.
            poolManager.ReturnToPool(Arg.Any<GameObject>()).Returns(args =>
            {
                Destroy(args[0] as GameObject);
                return true;
            });

            Mocks.Add(poolManager);
        }

        private void MockCameraManager()
        {
            var camManager = Substitute.For<ICameraManager>();

            // The camera is looked up each time GetUICamera is called, so an object with
            // UICameraPseudoTag and a Camera must be in the scene by then.
            camManager.GetUICamera().Returns(args => FindObjectOfType<UICameraPseudoTag>().GetComponent<Camera>());

            Mocks.Add(camManager);
        }
    }
}
