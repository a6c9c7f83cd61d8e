namespace Brarorix.Concept.Menu.Missions
{
	/// <summary>
	/// The kind of mission line a round belongs to, which decides how its result is paid.
	/// </summary>
	public enum MissionsLineType
	{
		Main,
		Support,
		Challenge,
		Boss,
		Tournament
	}
}
