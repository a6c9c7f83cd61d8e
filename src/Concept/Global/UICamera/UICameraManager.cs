/*
 * Exposes the UI camera's position and right vector from a transform cached in PostResolved, which
 * must run before either getter.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.UICamera
{
	public class UICameraManager : MonoBehaviour, IUICameraManger
	{
		[SerializeField]
		private Camera      uiCamera;

		private Transform   cameraTransform;

		public Vector3      GetCameraPosition()
		{
			return cameraTransform.position;
		}

		public Vector3      GetCameraRightDirection()
		{
			return cameraTransform.right;
		}

		public void         PostResolved()
		{
			cameraTransform = uiCamera.transform;
		}
		
	}
}
