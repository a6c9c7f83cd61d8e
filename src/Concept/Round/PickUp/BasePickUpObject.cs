using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Round.PickUp
{
    /// <summary>
    /// Base of the pickup objects the pickup manager drops and the player collects by tapping them.
    /// </summary>
    public class BasePickUpObject : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            SceneContext.Instance.GetBean<IPickUpManager>().PlayerCollectPickUp(this);
        }
    }
}
