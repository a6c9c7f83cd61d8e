using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// Plays a boss's animations: its state, action and hit clips, and its movement and action
	/// speeds.
	/// </summary>
	public interface IBossAnimatorController
	{
		void StartAction(AnimationClip clip);
		void StartAction();
		void SetAnimatorState(BossAnimationState state);
		void SetActionSpeed(float speed);
		void UpdateMoveVector(Vector2 moveVector);
		void AnimateHit();
		void AnimateHit(AnimationClip clip);
		/// <summary>
		/// Called once per frame by whoever moves the boss.
		/// </summary>
		void AnimatorControllerUpdate();
	}
}
