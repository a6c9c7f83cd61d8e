using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Missions
{
	/// <summary>
	/// The missions map screen.
	/// </summary>
	public interface IMissionsView : IView, IBean
	{
		/// <summary>
		/// Puts one item a line on the map, in place of the ones shown before.
		/// </summary>
		void SetLines(List<MissionsLine> lines);

		void RepaintLine(MissionsLine line, int passedRoundsCount, bool needDownload, float downloadProgress);
		void SelectLine(MissionsLine line);

		/// <summary>
		/// roundNumber counts from 1 within the selected line.
		/// </summary>
		void RepaintRound(Round round, int roundNumber, int reward, bool isPassed, bool canPlay);
	}
}
