using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Menu.Toolbar
{
	/// <summary>
	/// The menu toolbar: back, shop tabs and energy.
	/// </summary>
	public interface IToolbarView : IView
	{
	}
}
