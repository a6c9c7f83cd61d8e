/*
 * Keeps screen markers that follow fixed world points or transforms, and sends the game view their
 * clamped screen positions every frame. PostResolved must run first, because it builds the
 * type-to-prefab map that every ShowMark overload reads. Each ShowMark takes the next id from a
 * static counter, stores a MarkContainer under that id and asks the game view to create the
 * marker. Update then projects each stored container, and HideMark drops it. A type missing from
 * the database yields -1 and no marker.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.UIMark
{
	[Singleton]
	public class UIMarkManager : MonoBehaviour, IUIMarkManager, IPostResolved, IBean
	{
		/// <summary>
		/// Static, so ids keep rising across scene reloads and manager instances; the first id
		/// handed out is 1.
		/// </summary>
		private static int idCounter = 0;

		[Inject]
		private ICameraManager cameraManager;

		[Inject]
		private IGameView gameView;

		[SerializeField]
		private UIMarkDatabase markDatabase;

		private IDictionary<UIMarkType, UIMarkBase> database;

		[SerializeField]
		private float offset = 20;

		private readonly IDictionary<int, MarkContainer> activeMarks = new Dictionary<int, MarkContainer>();

		public void PostResolved()
		{
			database = markDatabase.GetDatabase();
		}

		/// <inheritdoc />
		public int ShowMark(UIMarkType type, Vector3 position)
		{
			if (!database.TryGetValue(type, out var prefab))
			{
				Debug.LogErrorFormat("No mark prefab for type {0}", type);
				return -1;
			}

			++idCounter;

			var container = new MarkContainer(idCounter, position, cameraManager.GetMainCamera(), offset);
			activeMarks.Add(idCounter, container);

			gameView.AddUIMarker(idCounter, prefab);
			return idCounter;
		}

		/// <inheritdoc />
		public int ShowMark(UIMarkType type, Transform targetTransform)
		{
			if (!database.TryGetValue(type, out var prefab))
			{
				Debug.LogErrorFormat("No mark prefab for type {0}", type);
				return -1;
			}

			++idCounter;

			var container = new MarkContainer(idCounter, targetTransform, cameraManager.GetMainCamera(), offset);
			activeMarks.Add(idCounter, container);

			gameView.AddUIMarker(idCounter, prefab);
			return idCounter;
		}

		/// <inheritdoc />
		public int ShowMark(UIMarkType type, Vector3 position, Action onClick)
		{
			if (!database.TryGetValue(type, out var prefab))
			{
				Debug.LogErrorFormat("No mark prefab for type {0}", type);
				return -1;
			}

			++idCounter;

			var container = new MarkContainer(idCounter, position, cameraManager.GetMainCamera(), offset);
			activeMarks.Add(idCounter, container);

			gameView.AddUIMarker(idCounter, prefab, onClick);
			return idCounter;
		}

		/// <inheritdoc />
		public int ShowMark(UIMarkType type, Transform targetTransform, Action onClick)
		{
			if (!database.TryGetValue(type, out var prefab))
			{
				Debug.LogErrorFormat("No mark prefab for type {0}", type);
				return -1;
			}

			++idCounter;

			var container = new MarkContainer(idCounter, targetTransform, cameraManager.GetMainCamera(), offset);
			activeMarks.Add(idCounter, container);

			gameView.AddUIMarker(idCounter, prefab, onClick);
			return idCounter;
		}

		/// <inheritdoc />
		public void HideMark(int id)
		{
			if (activeMarks.ContainsKey(id))
			{
				activeMarks.Remove(id);
			}

			// Unknown ids, including -1 from a failed ShowMark, are still passed to
			// DisableUIMarker.
			gameView.DisableUIMarker(id);
		}

		private void Update()
		{
			if (activeMarks.Count <= 0)
			{
				return;
			}

			// Each container works from the camera captured at ShowMark time. Showing or hiding a
			// mark from inside UpdateUIMarker would change activeMarks during this enumeration,
			// and Dictionary throws on that.
			foreach (var markContainer in activeMarks.Values)
			{
				gameView.UpdateUIMarker(markContainer.Id, markContainer.UpdateMarkerPosition());
			}
		}

		private class MarkContainer
		{
			public readonly int Id;
			private readonly Transform targetTransform;
			private readonly Vector3 position;
			private readonly UnityEngine.Camera camera;
			private readonly float Offset;

			public MarkContainer(int id, Vector3 position, UnityEngine.Camera camera, float offset)
			{
				Id = id;
				this.position = position;
				this.camera = camera;
				Offset = offset;
			}

			public MarkContainer(int id, Transform transform, UnityEngine.Camera camera, float offset)
			{
				Id = id;
				targetTransform = transform;
				this.camera = camera;
				Offset = offset;
			}

			/// <summary>
			/// Unity's bool conversion treats a destroyed transform as false, so such a mark falls
			/// back to position, which stays Vector3.zero for marks built from a transform.
			/// </summary>
			private Vector3 target => !targetTransform ? position : targetTransform.position;

			public Vector3 UpdateMarkerPosition()
			{
				var cameraToTarget = target - camera.transform.position;
				var center = camera.ViewportToScreenPoint(Vector3.one * 0.5f);
				var targetPosition = target;

				var angleTargetToCameraForward = Vector3.Angle(camera.transform.forward, cameraToTarget.normalized);

				targetPosition = camera.WorldToScreenPoint(targetPosition);

				var left_bottom = (Vector2)camera.ViewportToScreenPoint(new Vector2(0f, 0f));
				var right_bottom = (Vector2)camera.ViewportToScreenPoint(new Vector2(1f, 0f));
				var left_top = (Vector2)camera.ViewportToScreenPoint(new Vector2(0f, 1f));
				var right_top = (Vector2)camera.ViewportToScreenPoint(new Vector2(1f, 1f));

				// A target behind the camera projects mirrored, so x is reflected around the
				// screen middle and y is forced to 0 to send the marker toward the bottom. With
				// right_top.x = 1920, x = 400 becomes -(400 - 960) + 960 = 1520.
				if (angleTargetToCameraForward > 90)
				{
					var x = (targetPosition.x - right_top.x / 2f);
					x *= -1f;
					x += right_top.x / 2f;

					targetPosition = new Vector3(x, 0f, targetPosition.z);
				}

				// The segment from the centre to the projected point is tested against the edges
				// inset by Offset: bottom, top, left, then right. The first edge crossed gives the
				// point, with z = 0. A point inside the inset rectangle keeps its depth in z.
				// Example: centre (960, 540) to (5000, 540) with Offset 0 crosses only the right
				// edge, giving (1920, 540).
				if (IsCrossing(center, targetPosition, left_bottom + Vector2.up * Offset, right_bottom + Vector2.up * Offset))
				{
					targetPosition = CrossingPoint(center, targetPosition, left_bottom + Vector2.up * Offset, right_bottom + Vector2.up * Offset);
				}
				else if (IsCrossing(center, targetPosition, left_top + Vector2.down * Offset, right_top + Vector2.down * Offset))
				{
					targetPosition = CrossingPoint(center, targetPosition, left_top + Vector2.down * Offset, right_top + Vector2.down * Offset);
				}
				else if (IsCrossing(center, targetPosition, left_bottom + Vector2.right * Offset, left_top + Vector2.right * Offset))
				{
					targetPosition = CrossingPoint(center, targetPosition, left_bottom + Vector2.right * Offset, left_top + Vector2.right * Offset);
				}
				else if (IsCrossing(center, targetPosition, right_bottom + Vector2.left * Offset, right_top + Vector2.left * Offset))
				{
					targetPosition = CrossingPoint(center, targetPosition, right_bottom + Vector2.left * Offset, right_top + Vector2.left * Offset);
				}

				return targetPosition;
			}

			/// <summary>
			/// Coefficients of A·x + B·y + C = 0 for the line through p1 and p2. For example, (0,0)
			/// and (2,2) give A = 2, B = -2, C = 0.
			/// </summary>
			public void LineEquation(Vector2 p1, Vector2 p2, out float A, out float B, out float C)
			{
				A = p2.y - p1.y;
				B = p1.x - p2.x;
				C = -p1.x * (p2.y - p1.y) + p1.y * (p2.x - p1.x);
			}

			private Vector2 CrossingPoint(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
			{
				LineEquation(p1, p2, out var A1, out var B1, out var C1);

				LineEquation(p3, p4, out var A2, out var B2, out var C2);

				var resultPoint = new Vector2();

				// Cramer's rule. The denominator is zero only for parallel lines, which IsCrossing
				// has already excluded before any call.
				float denominator = A1 * B2 - B1 * A2;
				float x = (-C1 * B2 + B1 * C2) / denominator;
				float y = (-A1 * C2 + C1 * A2) / denominator;
				resultPoint.x = x;
				resultPoint.y = y;
				return resultPoint;
			}

			public bool IsCrossing(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
			{
				var v1 = VectorMult(p4.x - p3.x, p4.y - p3.y, p1.x - p3.x, p1.y - p3.y);
				var v2 = VectorMult(p4.x - p3.x, p4.y - p3.y, p2.x - p3.x, p2.y - p3.y);
				var v3 = VectorMult(p2.x - p1.x, p2.y - p1.y, p3.x - p1.x, p3.y - p1.y);
				var v4 = VectorMult(p2.x - p1.x, p2.y - p1.y, p4.x - p1.x, p4.y - p1.y);
				// v1 and v2 differ in sign when p1 and p2 lie on opposite sides of the edge line,
				// and v3 and v4 likewise for p3 and p4 against the segment. Because the test is
				// strict, touching or collinear segments count as not crossing.
				if (((v1 * v2) < 0) && ((v3 * v4) < 0))
					return true;
				return false;
			}

			/// <summary>
			/// Z component of the 2D cross product a × b. Its sign tells which side of a the vector
			/// b lies on, e.g. (1,0) × (0,1) = 1.
			/// </summary>
			private float VectorMult(float ax, float ay, float bx, float by)
			{
				return (ax * by) - (bx * ay);
			}
		}
	}
}
