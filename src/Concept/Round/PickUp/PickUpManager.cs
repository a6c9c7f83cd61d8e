/*
 * Pickups are pooled objects kept in a list, each with its configured info and an expiry time. A
 * drop finds the info for the type, takes the prefab from the pool and places it at a random
 * reachable spot near the point. Each frame, Update hands back the pickups whose time is up. A tap
 * reaches PlayerCollectPickUp, which reports the money to the scenario's events processor and the
 * gameplay log, then returns the object the same way. Both exits go through Return, and a pickup
 * that has already left the list is ignored by both.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    /// <summary>
    /// Drops pooled pickups around a point, on the reachable part of the location; a pickup lies
    /// there for its life time and goes back to the pool unless the player collects it first. A
    /// collected pickup gives its money to the round.
    /// </summary>
    [Singleton]
    public class PickUpManager : MonoBehaviour, IPickUpManager
    {
        /// <summary>
        /// Places tried around the point before the pickup is put on the point itself.
        /// </summary>
        private const int DropAttempts = 10;

        [Inject] private IPoolManager poolManager;
        [Inject] private IAvaliableAreaManager avaliableAreaManager;
        [Inject] private IScenarioManager scenarioManager;
        [Inject] private IGameplayLogManager gameplayLogManager;

        [SerializeField] private PickUpInfo[] pickUps;
        /// <summary>
        /// Half the side of the square that random spots are taken from; 2 gives spots up to 2
        /// units off on each of x and z.
        /// </summary>
        [SerializeField] private float dropRadius = 2f;
        /// <summary>
        /// Seconds a dropped pickup stays before Update returns it to the pool.
        /// </summary>
        [SerializeField] private float lifeTime = 3f;

        /// <summary>
        /// Every pickup now out of the pool; collecting and expiry both look objects up here by
        /// reference.
        /// </summary>
        private readonly List<DroppedPickUp> droppedPickUps = new List<DroppedPickUp>();

        public void DropPickUp(PickUpType pickUpType, Vector3 position)
        {
            // The first entry with this type is used; a type missing from pickUps is reported and
            // nothing drops.
            var info = Array.Find(pickUps, pickUp => pickUp.Type == pickUpType);
            if (info == null)
            {
                Debug.LogErrorFormat("No pickup of type {0}", pickUpType);
                return;
            }

            var pickUpObject = poolManager.GetFromPool(info.Prefab);
            pickUpObject.transform.position = GetDropPosition(position);
            // Dropped at Time.time 10 with lifeTime 3, the pickup expires at 13.
            droppedPickUps.Add(new DroppedPickUp {Object = pickUpObject, Info = info, ExpireTime = Time.time + lifeTime});
        }

        public void DropPickUp(PickUpType[] pickUpTypes, Vector3 position)
        {
            // Each type is dropped on its own, with its own random spot; a repeated type drops
            // several pickups and an empty array drops none.
            foreach (var pickUpType in pickUpTypes)
            {
                DropPickUp(pickUpType, position);
            }
        }

        public void PlayerCollectPickUp(BasePickUpObject pickUpObject)
        {
            var dropped = droppedPickUps.Find(pickUp => pickUp.Object == pickUpObject);
            // An object not in the list, such as one already expired and returned, gives no money.
            if (dropped == null)
            {
                return;
            }

            scenarioManager.GetEventsProcessor().MoneyCollected(dropped.Info.Money);
            gameplayLogManager.ShowLogMassage(GameplayLogType.Money, dropped.Info.Money, pickUpObject.transform.position);
            Return(dropped);
        }

        private Vector3 GetDropPosition(Vector3 position)
        {
            for (int i = 0; i < DropAttempts; i++)
            {
                // Each axis is picked on its own, so the spots fill a square of side twice
                // dropRadius, not a circle; the height stays that of the point.
                var offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f)) * dropRadius;
                if (avaliableAreaManager.IsInArea(position + offset))
                {
                    return position + offset;
                }
            }

            // After ten misses the pickup lies on the point itself, even if that point is outside
            // the area.
            return position;
        }

        private void Update()
        {
            // FindAll builds a separate list, so Return can remove items from droppedPickUps
            // during the loop; removing from the list being enumerated would throw.
            foreach (var expired in droppedPickUps.FindAll(pickUp => pickUp.ExpireTime <= Time.time))
            {
                Return(expired);
            }
        }

        private void Return(DroppedPickUp dropped)
        {
            droppedPickUps.Remove(dropped);
            poolManager.ReturnToPool(dropped.Object);
        }

        [Serializable]
        public class PickUpInfo
        {
            public PickUpType Type;
            public BasePickUpObject Prefab;
            public int Money = 1;
        }

        private class DroppedPickUp
        {
            public BasePickUpObject Object;
            public PickUpInfo Info;
            public float ExpireTime;
        }
    }
}
