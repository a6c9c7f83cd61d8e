using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Menu.LowPower
{
	/// <summary>
	/// Pop-up that warns about low weapon power before a round starts.
	/// </summary>
	public interface ILowPowerView : IView
	{
	}
}
