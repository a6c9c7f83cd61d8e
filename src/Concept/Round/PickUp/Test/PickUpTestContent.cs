/*
 * Holds scene references that the pickup tests read: the money prefab to instantiate and the drop
 * point.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp.Test
{
    public class PickUpTestContent : MonoBehaviour
    {
        public BasePickUpObject SmollMoneyPickUpObject;
        public Transform DropPoint;
    }
}
