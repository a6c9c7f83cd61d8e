using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    /// <summary>
    /// Drops pickups near a point and gives the player what a collected pickup holds.
    /// </summary>
    public interface IPickUpManager : IBean
    {
        void DropPickUp(PickUpType pickUpType, Vector3 position);
        void DropPickUp(PickUpType[] pickUpTypes, Vector3 position);
        void PlayerCollectPickUp(BasePickUpObject pickUpObject);
    }
}
