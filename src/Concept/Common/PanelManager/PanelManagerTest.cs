/*
 * Unity play-mode tests for the panel manager: each test first stubs input, localization and
 * inventory services, then loads the named scene through the base class. Two tests open and close
 * the scene's pause view and read its GameObject's active state. A third feeds plain test panels
 * to the panel manager and traces which one holds focus as they are opened and closed.
 */
using System.Collections;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.TestHelpers;
using System.Collections.Generic;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.PauseUI;
using Brarorix.Concept.Round.UIPanel;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;

namespace Brarorix.Concept.Common.PanelManager
{
    public class PanelManagerTest : BaseLoadSceneForTest
    {
        private IInputManager inputManager;
        private ILocalizationManager localizationManager;
        private ILoadSceneManager loadSceneManager;

        /// <summary>
        /// Scene loaded by the base class's LoadScene in every test below.
        /// </summary>
        protected override string SceneName => "PanelManagerScene"; 
        
        [UnityTest]
        public IEnumerator OpenPanel()
        {
            SetMocks();
            yield return LoadScene();

            // The cast to the concrete view is what gives access to its gameObject for the
            // active-state check.
            var view = (PauseView)SceneContext.Instance.GetBean<IPauseView>();
            view.Open();
            Assert.IsTrue(view.gameObject.activeSelf);
            // Closes the view again after the assertion, so the test leaves it closed.
            view.Close();
        }
        
        [UnityTest]
        public IEnumerator ClosePanel()
        {
            SetMocks();
            yield return LoadScene();

            var view = (PauseView)SceneContext.Instance.GetBean<IPauseView>();
            view.Open();
            view.Close();
            // Passing requires Close to deactivate the object that Open activated.
            Assert.IsFalse(view.gameObject.activeSelf);
        }
        
        [UnityTest]
        public IEnumerator Change_Focus_Panel()
        {
            SetMocks();
            yield return LoadScene();

            // One content panel and two pop-ups, so the test can stack pop-ups over content and
            // then unwind them.
            var contentPanel = new TestContent();
            var popUpPanel1 = new TestPopUp();
            var popUpPanel2 = new TestPopUp();

            var panelManager = context.GetBean<IPanelManager>();
            
            Assert.That(contentPanel.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel1.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel2.IsOnFocus, Is.EqualTo(false));
            
            panelManager.OpenPanel(contentPanel);
            
            Assert.That(contentPanel.IsOnFocus, Is.EqualTo(true));
            Assert.That(popUpPanel1.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel2.IsOnFocus, Is.EqualTo(false));
            
            // Opening a pop-up takes focus from the content panel.
            panelManager.OpenPanel(popUpPanel1);
            
            Assert.That(contentPanel.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel1.IsOnFocus, Is.EqualTo(true));
            Assert.That(popUpPanel2.IsOnFocus, Is.EqualTo(false));
            
            panelManager.OpenPanel(popUpPanel2);
            
            Assert.That(contentPanel.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel1.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel2.IsOnFocus, Is.EqualTo(true));

            // Closing the top pop-up hands focus back to the pop-up opened before it, not to the
            // content panel.
            panelManager.ClosePanel(popUpPanel2);
            
            Assert.That(contentPanel.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel1.IsOnFocus, Is.EqualTo(true));
            Assert.That(popUpPanel2.IsOnFocus, Is.EqualTo(false));
            
            // With both pop-ups closed, focus returns to the content panel: the last panel opened
            // is the first whose close restores the one beneath.
            panelManager.ClosePanel(popUpPanel1);
            
            Assert.That(contentPanel.IsOnFocus, Is.EqualTo(true));
            Assert.That(popUpPanel1.IsOnFocus, Is.EqualTo(false));
            Assert.That(popUpPanel2.IsOnFocus, Is.EqualTo(false));
            
        }

        /// <summary>
        /// Each test calls this before LoadScene.
        /// </summary>
        private void SetMocks()
        {
            inputManager = TestUtils.Mock<IInputManager>();
            localizationManager = TestUtils.Mock<ILocalizationManager>();
            var inventoryManager = TestUtils.Mock<IInventoryManager>();
            
            inputManager.RaiseInputEvent(Arg.Any<InputType>(),Arg.Any<float>(), true);
            // The stub echoes its argument, so Translate("pause") returns "pause".
            localizationManager.Translate(Arg.Any<string>()).Returns(info=> info[0]);
            // Any font request gets Unity's built-in Arial.
            localizationManager.GetFontForCurrentLanguage().Returns(Resources.GetBuiltinResource<Font>("Arial.ttf"));
            // A fresh default WeaponConfig is returned for the current weapon.
            inventoryManager.GetCurrentWeaponConfig().Returns(new WeaponConfig());
        }
        
        /// <summary>
        /// Minimal content-type view whose only state is the focus flag set by the focus callbacks.
        /// Open and Close do nothing, and the controller and GameObject getters return null. It
        /// reports IsOverlapFocus as true.
        /// </summary>
        private class TestContent: IView, IBean
        {
            public bool IsOnFocus;
            
            public void Open()
            {
                
            }

            public void Close()
            {
                
            }

            public void OnFocus()
            {
                IsOnFocus = true;
            }

            public void OnFocusLost()
            {
                IsOnFocus = false;
            }

            public IUIController GetCurrrentController()
            {
                return null;
            }

            public GameObject GetGameObject()
            {
                return null;
            }

            public ViewType GetViewType()
            {
                return ViewType.Content;
            }

            public bool IsOverlapFocus()
            {
                return true;
            }
        }
        
        /// <summary>
        /// Same as TestContent except GetViewType reports PopUp, so the panel manager sees a pop-up
        /// and the content panel as different view types.
        /// </summary>
        private class TestPopUp: IView, IBean
        {
            public bool IsOnFocus;
            
            public void Open()
            {
                
            }

            public void Close()
            {
                
            }

            public void OnFocus()
            {
                IsOnFocus = true;
            }

            public void OnFocusLost()
            {
                IsOnFocus = false;
            }

            public IUIController GetCurrrentController()
            {
                return null;
            }

            public GameObject GetGameObject()
            {
                return null;
            }

            public ViewType GetViewType()
            {
                return ViewType.PopUp;
            }

            public bool IsOverlapFocus()
            {
                return true;
            }
        }
    }
}
