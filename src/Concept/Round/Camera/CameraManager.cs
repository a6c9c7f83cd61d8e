using System;
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    /// <summary>
    /// Moves the game camera after its follow target in the current behaviour mode, and keeps it on
    /// the target's side of any obstacle between them.
    /// </summary>
    [Singleton]
    [PostResolveDependency]
    public class CameraManager : MonoBehaviour, ICameraManager, IPostResolved
    {
        [SerializeField] private UnityEngine.Camera mainCamera;
        [SerializeField] private UnityEngine.Camera uiCamera;
        /// <summary>
        /// The modes SetMode chooses from by name; the first is the mode at the start.
        /// </summary>
        [SerializeField] private CameraBehaviour[] behaviours;
        /// <summary>
        /// The layers whose colliders the camera must not go into or behind.
        /// </summary>
        [SerializeField] private LayerMask obstacleLayers = Physics.DefaultRaycastLayers;
        /// <summary>
        /// How far the camera keeps from an obstacle.
        /// </summary>
        [SerializeField] private float obstacleMargin = 0.3f;

        [Inject] private IInputManager inputManager;

        private CameraBehaviour mode;
        private Transform target;
        private float orbitYaw;
        private float orbitPitch;
        private float horizontalInput;
        private float verticalInput;

        public void PostResolved()
        {
            mode = behaviours[0];
            inputManager.SubscribeToInputEvent(InputType.Horizontal, value => horizontalInput = value);
            inputManager.SubscribeToInputEvent(InputType.Vertical, value => verticalInput = value);
        }

        public UnityEngine.Camera GetUICamera()
        {
            return uiCamera;
        }

        public UnityEngine.Camera GetMainCamera()
        {
            return mainCamera;
        }

        public Vector3 GetGameCameraForward()
        {
            return mainCamera.transform.forward;
        }

        /// <summary>
        /// The ray through the middle of the screen, where the crosshair is.
        /// </summary>
        public Ray GetShootRay()
        {
            return mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f));
        }

        /// <summary>
        /// An orbiting mode starts from where the camera looks from now.
        /// </summary>
        public void SetMode(string modeName)
        {
            var newMode = Array.Find(behaviours, behaviour => behaviour.Name == modeName);
            if (newMode == null)
            {
                Debug.LogWarningFormat("Camera mode \"{0}\" wasn't found", modeName);
                return;
            }

            mode = newMode;
            var angles = mainCamera.transform.eulerAngles;
            orbitYaw = angles.y;
            orbitPitch = angles.x > 180f ? angles.x - 360f : angles.x;
        }

        public void SetFollowTarget(Transform target)
        {
            this.target = target;
        }

        private void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            Quaternion turn;
            if (mode.Controllable)
            {
                orbitYaw += horizontalInput * mode.OrbitSpeed * Time.deltaTime;
                orbitPitch = Mathf.Clamp(orbitPitch - verticalInput * mode.OrbitSpeed * Time.deltaTime, -mode.PitchLimit, mode.PitchLimit);
                turn = Quaternion.Euler(orbitPitch, orbitYaw, 0f);
            }
            else
            {
                turn = Quaternion.Euler(0f, target.eulerAngles.y, 0f);
            }

            var cameraTransform = mainCamera.transform;
            var pivot = target.position + Vector3.up * mode.LookHeight;
            var place = pivot + turn * mode.Offset;
            if (mode.Damping > 0f)
            {
                place = Vector3.Lerp(cameraTransform.position, place, Time.deltaTime / mode.Damping);
            }

            cameraTransform.position = Unobstructed(pivot, place);
            if (pivot != cameraTransform.position)
            {
                cameraTransform.rotation = Quaternion.LookRotation(pivot - cameraTransform.position);
            }
        }

        /// <summary>
        /// The place, or the nearest point before it on the line from the pivot when an obstacle is
        /// in the way.
        /// </summary>
        private Vector3 Unobstructed(Vector3 pivot, Vector3 place)
        {
            var toPlace = place - pivot;
            if (!Physics.Raycast(pivot, toPlace, out var hit, toPlace.magnitude + obstacleMargin, obstacleLayers))
            {
                return place;
            }

            return pivot + toPlace.normalized * Mathf.Max(0f, hit.distance - obstacleMargin);
        }
    }

    /// <summary>
    /// A mode of the game camera: where it stands from its target and how it gets there.
    /// </summary>
    [Serializable]
    public class CameraBehaviour
    {
        public string Name;
        /// <summary>
        /// From the point looked at, turned with the target's heading, or with the orbit in a
        /// controllable mode.
        /// </summary>
        public Vector3 Offset = new Vector3(0f, 2f, -5f);
        /// <summary>
        /// The height above the target that the camera looks at.
        /// </summary>
        public float LookHeight = 1.5f;
        /// <summary>
        /// Seconds the camera takes to catch up with its place; 0 keeps it there rigidly.
        /// </summary>
        public float Damping;
        /// <summary>
        /// Orbits the target as the Horizontal and Vertical inputs turn it.
        /// </summary>
        public bool Controllable;
        /// <summary>
        /// Degrees a second at full input.
        /// </summary>
        public float OrbitSpeed = 120f;
        public float PitchLimit = 60f;
    }
}
