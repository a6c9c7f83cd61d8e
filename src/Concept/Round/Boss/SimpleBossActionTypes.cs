namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// The actions of SimpleBoss, by the id StartActionByID takes; None stops acting.
	/// </summary>
	public enum SimpleBossActionTypes
	{
		None = -1,
		MeleeAttak = 0,
		SummonMinions = 1
	}
}
