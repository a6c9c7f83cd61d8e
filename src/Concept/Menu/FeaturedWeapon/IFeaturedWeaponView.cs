using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.FeaturedWeapon
{
	/// <summary>
	/// The arsenal screen that shows the discounted featured weapon.
	/// </summary>
	public interface IFeaturedWeaponView : IView, IBean
	{
		/// <summary>
		/// An empty discount marks the weapon as sold.
		/// </summary>
		void SetPrice(string oldPiceValue, string newPiceValue, string discountValue, bool isGemCurrency);

		void ShowWeapon(GameObject previewModel);
	}
}
