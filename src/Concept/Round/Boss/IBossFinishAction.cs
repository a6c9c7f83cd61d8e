namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// Told by a boss when it has run all the actions of a counted run.
	/// </summary>
	public interface IBossFinishAction
	{
		void OnFinishCountedActions();
	}
}
