using System.Collections.Generic;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Missions
{
	/// <summary>
	/// Settles the last played round when the menu loads and knows which mission lines are available
	/// and which rounds are passed.
	/// </summary>
	public interface IMissionsManager : IBean, IPostResolved
	{
		List<MissionsLine> GetAvaibleMissionsLines();

		/// <summary>
		/// -1 counts as passed.
		/// </summary>
		bool IsRoundPassed(int id);

		/// <summary>
		/// Seconds until the next challenge can be played; zero or less once it can.
		/// </summary>
		int ChallengeRemainingCooldown();

		bool IsNeedReduceRewardOnReplay(MissionsLineType lineType);
		void GetCurrentSupportLineInfo(out int roundIndex, out float reward, out float power);
	}
}
