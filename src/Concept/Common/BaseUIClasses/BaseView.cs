/*
 * Base for views that open and close through the injected panel manager, which sorts each view by
 * GetViewType and sets its GameObject active or inactive. Open registers with the manager before
 * the controller hears OnOpen, and Close reverses that by telling the controller first. Focus
 * calls go to the controller, if there is one, and then to every IFocusHandler found under the
 * view.
 */
using Brarorix.Concept.Round.UIPanel;
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.BaseUIClasses
{
    [PostResolveDependency]
    public abstract class BaseView : MonoBehaviour, IView, IPostResolved, IBean
    {
        [Inject] protected IPanelManager panelManager;

        private IFocusHandler[] focusHandlers;
        protected bool IsOpened;

        public virtual void PostResolved()
        {
            // Passing true also collects handlers on inactive children; until this runs the array
            // is null, which both focus methods guard against.
            focusHandlers = GetComponentsInChildren<IFocusHandler>(true);
        }

        public abstract IUIController GetCurrrentController();
        public abstract ViewType GetViewType();

        /// <summary>
        /// The panel manager asks this of pop-ups: true makes one take focus from the content, the
        /// toolbar and any lower overlapping pop-up.
        /// </summary>
        public virtual bool IsOverlapFocus()
        {
            return true;
        }

        public virtual void Open()
        {
            IsOpened = true;
            panelManager.OpenPanel(this);
            if (GetCurrrentController() != null)
            {
                GetCurrrentController().OnOpen();
            }
        }

        public virtual void Close()
        {
            IsOpened = false;
            if (GetCurrrentController() != null)
            {
                GetCurrrentController().OnClose();
            }

            panelManager.ClosePanel(this);
        }

        public virtual void OnFocus()
        {
            if (GetCurrrentController() != null)
            {
                GetCurrrentController().OnFocus();
            }

            if (focusHandlers != null && focusHandlers.Length > 0)
            {
                foreach (var focusHandler in focusHandlers)
                {
                    focusHandler.OnFocus();
                }
            }
        }

        public virtual void OnFocusLost()
        {
            if (GetCurrrentController() != null)
            {
                GetCurrrentController().OnFocusLost();
            }

            if (focusHandlers != null && focusHandlers.Length > 0)
            {
                foreach (var focusHandler in focusHandlers)
                {
                    focusHandler.OnFocusLost();
                }
            }
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }
    }
}
