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

		[SerializeField]
		private AnimationClip hideAnimationClip;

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

			// The trigger switches states only on the animator's next update, so the time is the
			// hide clip's own length.
			return hideAnimationClip.length;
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
