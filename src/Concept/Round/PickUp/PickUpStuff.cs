using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    /// <summary>
    /// What a mob may drop when it dies: each entry drops its pickup with its own chance.
    /// </summary>
    [Serializable]
    public class PickUpStuff
    {
        /// <summary>
        /// One possible drop and its chance, from 0 (never) to 1 (always).
        /// </summary>
        [Serializable]
        public class DropChance
        {
            public PickUpType Type;
            [Range(0f, 1f)] public float Chance = 1f;
        }

        public List<DropChance> Drops = new List<DropChance>();

        /// <summary>
        /// Rolls every entry once and returns the pickups that came up, in list order.
        /// </summary>
        public PickUpType[] GetDropStuff()
        {
            var result = new List<PickUpType>();
            foreach (var drop in Drops)
            {
                if (drop.Chance >= 1f || UnityEngine.Random.value < drop.Chance)
                {
                    result.Add(drop.Type);
                }
            }

            return result.ToArray();
        }
    }
}
