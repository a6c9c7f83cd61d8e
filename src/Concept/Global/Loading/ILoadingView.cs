using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Loading {
	/// <summary>
	/// The screen shown while a scene loads, with a line about the coming mission.
	/// </summary>
	public interface ILoadingView : IView, IBean {
		void SetMissionText(string message);

		/// <summary>
		/// Null shows the standard background.
		/// </summary>
		void SetLoadingBackground(Sprite background);
	}
}
