namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// The animation states of a boss; the value is sent to the animator's "AnimationState".
	/// </summary>
	public enum BossAnimationState
	{
		Action,
		Die,
		Celebrate
	}
}
