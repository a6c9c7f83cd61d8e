/*
 * Drives the panel manager through the first scene. The start-up pop-up is accepted, then content
 * views and pop-ups are opened and closed from the scene context. Two substituted controllers are
 * added to Mocks before the scene loads, and the calls they receive show the order in which the
 * views hand out focus and open and close events.
 */
using System.Collections;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Concept.Menu.Toolbar;
using Brarorix.Concept.Round.UIPanel;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Common
{
    public class PanelJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator C1_panels_hand_focus_to_pop_ups_and_back()
        {
            var equipController = Substitute.For<IEquipUIController>();
            Mocks.Add(equipController);
            // The featured weapon view's controller, the gun shop's.
            var contentController = Substitute.For<IGunShopUIController>();
            Mocks.Add(contentController);
            yield return LoadComposed("InitScene");
            var panels = Global<IPanelManager>();
            // A pop-up is open at start. Accepting the privacy policy closes it, and the test then
            // waits over frames for a SceneContext to exist.
            Assert.That(panels.IsHaveOpenedPopup(), Is.True);
            Global<IPreferenceManager>().SaveValue("TutorialPassed", true);
            ((PrivacyPolicyView) Global<IPrivacyPolicyView>()).AcceptClick();
            yield return Frames(30, () => SceneContext.Instance != null);

            var context = SceneContext.Instance;
            Assert.That(panels.IsHaveOpenedPopup(), Is.False);
            Assert.That(context.GetBean<IToolbarView>().GetGameObject().activeSelf, Is.True);
            var content = context.GetBean<IFeaturedWeaponView>();
            content.Open();
            var equip = context.GetBean<IEquipView>();
            equip.Open();
            var levelUp = context.GetBean<ILevelUpView>();
            levelUp.Open();
            // Pop-ups opened over the content view leave it as the current one. The later pop-up
            // is placed after the earlier one among its siblings, so it is drawn above it.
            Assert.That(panels.GetCurrentOpenedContentView(), Is.SameAs(content));
            Assert.That(levelUp.GetGameObject().transform.GetSiblingIndex(), Is.GreaterThan(equip.GetGameObject().transform.GetSiblingIndex()));
            levelUp.Close();
            equip.Close();

            Assert.That(panels.IsHaveOpenedPopup() || equip.GetGameObject().activeSelf, Is.False);
            // Each pop-up that opens takes focus from the view below it and hands focus back when
            // it closes. Equip loses focus to the level-up pop-up and regains it before its own
            // close, then content regains it last.
            Received.InOrder(() =>
            {
                contentController.OnFocus();
                contentController.OnOpen();
                contentController.OnFocusLost();
                equipController.OnFocus();
                equipController.OnOpen();
                equipController.OnFocusLost();
                equipController.OnFocus();
                equipController.OnClose();
                equipController.OnFocusLost();
                contentController.OnFocus();
            });

            // A pop-up that leaves the focus beneath it, still open when the one above the content closes.
            var aside = Substitute.For<IView>();
            aside.GetViewType().Returns(ViewType.PopUp);
            contentController.ClearReceivedCalls();
            equip.Open();
            panels.OpenPanel(aside);
            equip.Close();
            // Content must get focus exactly once, although aside is still open when equip closes.
            contentController.Received(1).OnFocus();
        }
    }
}
