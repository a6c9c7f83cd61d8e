/*
 * Shows a tutorial step. It activates the pointer panel matching the requested type, sizes and
 * places its image over the target, and sets a description panel and arrow beside the pointer's
 * description spot. Both placements run through Invoke 0.1 s later and read currentPointer, so
 * SetPointerArea must precede SetAreaDescription. The remaining members give fixed answers for the
 * view interface.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Tutorial
{
	public class TutorialView : MonoBehaviour, ITutorialView
	{
		[SerializeField]
		private Pointer[]           pointers;
		[SerializeField]
		private RectTransform       descriptionPanel;
		[SerializeField]
		private Text                descriptionText;
		[SerializeField]
		private ContentSizeFitter   descriptionSizeFitter;
		[SerializeField]
		private Button              skipTutorialButton;
		[SerializeField]
		private RectTransform       descriptionArrow;
		
		[Inject]
		private ITutorialManager    tutorialManager;
		
		private Pointer currentPointer;
		private RectTransform lastTargetTransform;
		private Canvas lastTargetCanvas;
		
		/// <summary>
		/// Reference resolution; the screen's ratio to it scales the description offsets.
		/// </summary>
		private static readonly Vector2 standartResolution = new Vector2(1920, 1080);
		public void SetPointerArea(Canvas targetCanvas, RectTransform targetTransform, TutorialPointerType pointerType)
		{
			// Hides the previous pointer first, so only one panel is active.
			if (currentPointer != null)
			{
				currentPointer.PointerPanel.gameObject.SetActive(false);
			}
			currentPointer = GetPointerByType(pointerType);
			currentPointer.PointerPanel.gameObject.SetActive(true);
			// Pointers without an image only show their panel and are not moved.
			if (currentPointer.PointerImage != null)
			{
				lastTargetTransform = targetTransform;
				lastTargetCanvas = targetCanvas;
				Invoke("UpdatePointerPosition", 0.1f);
			}
		}

		public void SetAreaDescription(string description)
		{
			descriptionText.text = description;
			// Resizes the panel to the new text now, so the delayed placement uses the new rect
			// size.
			descriptionSizeFitter.SetLayoutHorizontal();
			descriptionSizeFitter.SetLayoutVertical();
			Invoke("UpdateDescriptionPanelPosition", 0.1f);
		}
		
		public void ToggleSkipTutorialButton(bool status)
		{
			skipTutorialButton.gameObject.SetActive(status);
		}
		
		private void UpdateDescriptionPanelPosition()
		{
			descriptionPanel.position = currentPointer.PlaceForDescription.transform.position;
			// Pushes the panel toward the screen centre: above half height it moves down, right of
			// half width it moves left.
			var dir = (descriptionPanel.position.y > Screen.height / 2f) ? Vector3.down : Vector3.up;
			var dirX = (descriptionPanel.position.x > Screen.width / 2f) ? Vector3.left : Vector3.right;
			var widthRelation = Screen.width / standartResolution.x;
			var heightRelation = Screen.height / standartResolution.y;
			
			// The offset is half the panel plus half the spot, scaled by the ratio; on 960x540
			// both ratios are 0.5, so a 200-high panel and a 100-high spot shift it 150 × 0.5 = 75
			// units.
			descriptionPanel.position += dir * (descriptionPanel.rect.height / 2 + currentPointer.PlaceForDescription.rect.height / 2) * heightRelation;
			descriptionPanel.position += dirX * (descriptionPanel.rect.width / 2 + currentPointer.PlaceForDescription.rect.width / 2) * widthRelation;
			// The arrow starts at the panel centre, moves back toward the spot by half panel plus
			// half arrow, then turns its up axis to the spot.
			descriptionArrow.position = descriptionPanel.position;
			descriptionArrow.position += -dir * (descriptionPanel.rect.height / 2 + descriptionArrow.rect.height / 2) * heightRelation;
			descriptionArrow.position += -dirX * (descriptionPanel.rect.width / 2 + descriptionArrow.rect.width / 2) * widthRelation;
			
			descriptionArrow.up = (currentPointer.PlaceForDescription.position - descriptionArrow.position).normalized;
		}

		private void UpdatePointerPosition()
		{
			currentPointer.PointerImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lastTargetTransform.rect.width);
			currentPointer.PointerImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lastTargetTransform.rect.height);

			// The target's world position, converted into the target canvas's local space, becomes
			// the image's local position.
			var localPosition = lastTargetCanvas.transform.InverseTransformPoint(lastTargetTransform.position);
			currentPointer.PointerImage.transform.localPosition = localPosition;
		}

		public void SkipTutorialClick()
		{
			tutorialManager.SkipTutorial();
		}
		
		public void Open()
		{
			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		public void OnFocus()
		{
		}

		public void OnFocusLost()
		{
		}
		
		public IUIController GetCurrrentController()
		{
			return null;
		}

		public GameObject   GetGameObject()
		{
			return gameObject;
		}
		
		public ViewType GetViewType()
		{
			return ViewType.PopUp;
		}

		public bool IsOverlapFocus()
		{
			return true;
		}
		
		/// <summary>
		/// The first pointer with the given type wins; no match throws.
		/// </summary>
		private Pointer GetPointerByType(TutorialPointerType pointerType)
		{
			for (int i = 0; i < pointers.Length; i++)
			{
				var pointer = pointers[i];
				if (pointer.PointerType == pointerType)
				{
					return pointer;
				}
			}
			throw new System.Exception(string.Format("Not found tutorial pointer for type '{0}'.", pointerType));
		}
		
		[System.Serializable]
		private class Pointer
		{
			public TutorialPointerType PointerType;
			public RectTransform PointerPanel;
			public Image PointerImage;
			public RectTransform PlaceForDescription;
		}
	}
}
