using Brarorix.Concept.Round.Swarm;

namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// A hittable part of a boss model; hits on it go to the boss manager.
	/// </summary>
	public class BossHittable : Hittable
	{
	}
}
