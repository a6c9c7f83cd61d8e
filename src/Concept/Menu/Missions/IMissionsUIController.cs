using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Missions
{
	/// <summary>
	/// Logic of the missions map: choosing a line and a round, downloading a location and starting the
	/// round.
	/// </summary>
	public interface IMissionsUIController : IUIController, IBean
	{
		/// <summary>
		/// The play button: downloads the line, asks for energy or warns about low power first
		/// where needed, else starts the round.
		/// </summary>
		void PlayClicked();

		void StartCurrentRound();

		/// <summary>
		/// Steps to the next round of the current line when true, else to the previous one.
		/// </summary>
		void ChangeMission(bool next);

		void MissionsLineClicked(MissionsLine line);
		void LineDownloadClicked(MissionsLine line);
	}
}
