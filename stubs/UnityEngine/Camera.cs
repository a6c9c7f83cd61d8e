// Stand-in for the Unity engine: Camera and its perspective projections between world, viewport and screen,
// written from what the game's code calls. The camera looks along its transform's forward (local +z).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType(typeof(Camera)))
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }

                return null;
            }
        }

        public float farClipPlane { get; } = 1000f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // The vertical field of view is 60 degrees.
        private float TanHalfFov => Mathf.Sin(60f * Mathf.PI / 360f) / Mathf.Cos(60f * Mathf.PI / 360f);

        private float Aspect => (float)pixelWidth / pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            return ViewportToScreenPoint(new Vector3(0.5f + local.x / (local.z * TanHalfFov * Aspect) * 0.5f, 0.5f + local.y / (local.z * TanHalfFov) * 0.5f, local.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.TransformPoint(ViewportDirection(position) * position.z);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var direction = ViewportDirection(new Vector3(position.x / pixelWidth, position.y / pixelHeight));
            // From the near clip plane, 0.3 in front of the camera.
            return new Ray(transform.TransformPoint(direction * 0.3f), transform.TransformDirection(direction));
        }

        /// <summary>The camera-space direction through a viewport point, scaled to a depth of one.</summary>
        private Vector3 ViewportDirection(Vector3 viewport) =>
            new Vector3((viewport.x - 0.5f) * 2f * TanHalfFov * Aspect, (viewport.y - 0.5f) * 2f * TanHalfFov, 1f);
    }
}
