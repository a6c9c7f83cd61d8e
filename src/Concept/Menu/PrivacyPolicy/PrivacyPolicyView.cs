using System;
using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Menu.PrivacyPolicy
{
	/// <summary>
	/// Pop-up with the privacy policy shown at launch; accepting it closes it and lets the launch go
	/// on.
	/// </summary>
	public class PrivacyPolicyView : BaseView, IPrivacyPolicyView
	{
		private Action onAccepted;

		public void Open(Action onDone)
		{
			onAccepted = onDone;
			Open();
		}

		public void AcceptClick()
		{
			Close();
			var accepted = onAccepted;
			onAccepted = null;
			accepted?.Invoke();
		}

		public override IUIController GetCurrrentController()
		{
			return null;
		}

		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}
	}
}
