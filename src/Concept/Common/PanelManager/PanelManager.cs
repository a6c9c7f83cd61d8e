using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarorix.Concept.Round.UIPanel;
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.PanelManager
{
    /// <summary>
    /// Holds one content view, one toolbar and a stack of pop-ups whose last entry is the top.
    /// Focus belongs to the top overlapping pop-up, or to the content and toolbar when none is
    /// open.
    /// </summary>
    [Singleton]
    public class PanelManager : MonoBehaviour, IBean, IPanelManager
    {
        private BaseUIClasses.IView currentContent;
        private BaseUIClasses.IView currentToolbar;
        [NotNull] private readonly List<BaseUIClasses.IView> openedPopUps = new List<BaseUIClasses.IView>();

        public void OpenPanel(BaseUIClasses.IView view)
        {
            switch (view.GetViewType())
            {
                case BaseUIClasses.ViewType.Content:
                    OpenContent(view);
                    break;
                case BaseUIClasses.ViewType.Toolbar:
                    OpenToolbar(view);
                    break;
                case BaseUIClasses.ViewType.PopUp:
                    OpenPopUp(view);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Activation happens after the focus calls, so OnFocus can run while the object is
            // still inactive.
            var viewGameObject = view.GetGameObject();
            if (viewGameObject != null)
            {
                viewGameObject.SetActive(true);
            }
        }

        public void OpenPanel(BaseUIClasses.IView view, string path)
        {
            OpenPanel(view);
        }

        public void ClosePanel(BaseUIClasses.IView view)
        {
            switch (view.GetViewType())
            {
                case BaseUIClasses.ViewType.Content:
                    CloseContent(view);
                    break;
                case BaseUIClasses.ViewType.Toolbar:
                    CloseToolbar(view);
                    break;
                case BaseUIClasses.ViewType.PopUp:
                    ClosePopUp(view);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var viewGameObject = view.GetGameObject();
            if (viewGameObject != null)
            {
                viewGameObject.SetActive(false);
            }
        }

        private void OpenContent(BaseUIClasses.IView contentView)
        {
            // Close re-enters ClosePanel for the old view, which tells it it lost focus and clears
            // currentContent before it is reassigned here.
            if (currentContent != null)
            {
                currentContent.Close();
            }

            currentContent = contentView;
            // With an overlapping pop-up open, the new content gets no focus until the last
            // overlapping pop-up closes.
            if (!openedPopUps.Exists(popUp => popUp.IsOverlapFocus()))
            {
                currentContent.OnFocus();
            }
        }

        private void OpenPopUp(BaseUIClasses.IView popUpView)
        {
            // A pop-up that does not overlap leaves the focus beneath it untouched, so several
            // views can hold focus at once.
            if (popUpView.IsOverlapFocus())
            {
                if (!openedPopUps.Exists(popUp => popUp.IsOverlapFocus()))
                {
                    if (currentContent != null)
                    {
                        currentContent.OnFocusLost();
                    }

                    if (currentToolbar != null)
                    {
                        currentToolbar.OnFocusLost();
                    }
                }
                else
                {
                    // Only the previous top overlapping pop-up is told it lost focus; content and
                    // toolbar are not notified again.
                    openedPopUps.FindLast(popUp => popUp.IsOverlapFocus()).OnFocusLost();
                }
            }

            openedPopUps.Add(popUpView);
            popUpView.OnFocus();

            var viewGameObject = popUpView.GetGameObject();
            if (viewGameObject != null)
            {
                // Last sibling draws it above its siblings, so the visual order follows the list
                // order.
                var rectTransform = viewGameObject.transform as RectTransform;
                if (rectTransform != null)
                    rectTransform.SetAsLastSibling();
            }
        }

        private void OpenToolbar(BaseUIClasses.IView toolbarView)
        {
            // Close re-enters ClosePanel for the old toolbar, which tells it it lost focus.
            if (currentToolbar != null)
            {
                currentToolbar.Close();
            }

            currentToolbar = toolbarView;
            if (!openedPopUps.Exists(popUp => popUp.IsOverlapFocus()))
            {
                currentToolbar.OnFocus();
            }
        }

        private void CloseContent(BaseUIClasses.IView contentView)
        {
            if (currentContent == contentView)
            {
                currentContent.OnFocusLost();
                currentContent = null;
            }
        }

        private void CloseToolbar(BaseUIClasses.IView toolbarView)
        {
            if (currentToolbar == toolbarView)
            {
                currentToolbar.OnFocusLost();
                currentToolbar = null;
            }
        }

        private void ClosePopUp(BaseUIClasses.IView popUpView)
        {
            // Works wherever the pop-up sits in the list. Closing one below the top sends the top
            // overlapping one another OnFocus, and a pop-up missing from the list is simply not
            // removed.
            popUpView.OnFocusLost();

            openedPopUps.Remove(popUpView);

            if (popUpView.IsOverlapFocus())
            {
                // Once the last overlapping pop-up is gone, focus returns to the content first and
                // then to the toolbar.
                if (!openedPopUps.Exists(popUp => popUp.IsOverlapFocus()))
                {
                    if (currentContent != null)
                    {
                        currentContent.OnFocus();
                    }

                    if (currentToolbar != null)
                    {
                        currentToolbar.OnFocus();
                    }
                }
                else
                {
                    openedPopUps.FindLast(popUp => popUp.IsOverlapFocus()).OnFocus();
                }
            }
        }

        public BaseUIClasses.IView GetCurrentOpenedContentView()
        {
            return currentContent;
        }

        public bool IsHaveOpenedPopup()
        {
            return openedPopUps.Count > 0;
        }
    }
}
