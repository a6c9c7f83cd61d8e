using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.UICamera
{
	/// <summary>
	/// Where the camera that draws the UI is and which way its right side points.
	/// </summary>
	public interface IUICameraManger : IPostResolved, IBean
	{
		Vector3 GetCameraPosition();
		Vector3 GetCameraRightDirection();
	}
}
