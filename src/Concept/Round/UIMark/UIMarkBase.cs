using System;
using Brarorix.Concept.Common.Pool;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.UIMark
{
	public abstract class UIMarkBase : MonoBehaviour, IPointerClickHandler, IInitable
	{
		private const string hideTriggerString = "Hide";

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private Image image;

		private Action onClickAction;

		public virtual void Show(Action onClick = null)
		{
			// Only clickable marks receive raycasts, so marks without an action never block clicks
			// on UI beneath them.
			image.raycastTarget = onClick != null;
			onClickAction = onClick;
		}

		/// <summary>
		/// Hide mark and return time it takes before complete hide
		/// </summary>
		public virtual float Hide()
		{
			animator.SetTrigger(hideTriggerString);

			// Reads the state playing this frame; the trigger has not switched states yet, so this
			// is the current clip's length.
			return animator.GetCurrentAnimatorStateInfo(0).length;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (onClickAction != null)
			{
				onClickAction();
			}
		}

		public void Init()
		{
		}

		public void DeInit()
		{
			// Resets animator state so a pooled mark reused later does not start mid-hide.
			animator.Rebind();
		}
	}
}
