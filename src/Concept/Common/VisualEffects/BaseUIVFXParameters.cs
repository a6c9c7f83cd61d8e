using Brarorix.Injectro.Core;
using UnityEngine;
using Brarorix.Concept.Round.Camera;

namespace Brarorix.Concept.Common.VisualEffects
{
    /// <summary>
    /// Parameters for UI visual effects. Provides fool-proofing by avoiding wrong view positions using z-axis.
    /// You could access going anywhere with z between -camera.farClipPlane and camera.farClipPlane, but it will be set to halfs of far clip plane.<para />
    /// BaseUIVFXParameters.ViewPosition setter provides setting just the viewport position.
    /// </summary>
    public class BaseUIVFXParameters : VFXParameters
    {
        /// <summary>
        /// Keyed by the rect's instance id, so each rect gets its own effect instance unless the
        /// effect is a singleton.
        /// </summary>
        private RectTransform targetRect;

        private Vector3 worldPosition;
        private Vector3 viewPosition;
        
        private Camera uiCam;
        private float halfFar;

        public BaseUIVFXParameters(string type, RectTransform targetRect, Vector3 viewPosition) : base(type, targetRect.GetInstanceID())
        {
            this.targetRect = targetRect;

            // The UI camera is resolved once at construction; a camera swapped later is not picked
            // up.
            uiCam = SceneContext.Instance.GetBean<ICameraManager>().GetUICamera();
            halfFar = uiCam.farClipPlane / 2;

            // Goes through the setter so z is clamped and WorldPosition is computed immediately.
            ViewPosition = viewPosition;
        }

        /// <summary>
        /// You could access going anywhere with z between -camera.farClipPlane and camera.farClipPlane, but it will be set to halfs of far clip plane.
        /// </summary>
        public Vector3 ViewPosition
        {
            get
            {
                return viewPosition;
            }
            set
            {
                // Any incoming z is replaced by half the far clip plane, e.g. far 1000 gives depth
                // 500, keeping the point inside the frustum.
                value.z = halfFar;
                viewPosition = value;
                worldPosition = uiCam.ViewportToWorldPoint(viewPosition);
            }
        }

        public Vector3 WorldPosition => worldPosition;
        public RectTransform TargetRect => targetRect;
    }
}
