/*
 * Default UI controller: OnOpen and OnClose toggle the protected IsOpened flag for subclasses,
 * while both focus hooks do nothing unless a subclass overrides them.
 */
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.BaseUIClasses
{
    public class BaseUIController : MonoBehaviour, IUIController, IBean
    {
        protected bool IsOpened;

        public virtual void OnOpen()
        {
            IsOpened = true;
        }

        public virtual void OnClose()
        {
            IsOpened = false;
        }

        public virtual void OnFocus()
        {
        }

        public virtual void OnFocusLost()
        {
        }
    }
}
