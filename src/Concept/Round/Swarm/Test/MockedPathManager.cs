/*
 * Test double for the path manager that the swarm manager uses, driven by inspector fields instead
 * of a directions map. Sectors come from the x coordinate and are remembered in a shared list,
 * which GetAroundSectorsNonAlloc later hands back as neighbours, so its answers depend on which
 * positions were queried earlier. Direction and height come from EnemyTransform, so every agent is
 * steered toward that one point. Setting EnableNotWalkableSector adds sector 1 as a neighbour,
 * marks it unwalkable and places it at (10, 0, 0).
 */
using System;
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class MockedPathManager : MonoBehaviour, Path.IPathManager, IBean
    {
        /// <summary>
        /// Point that every direction query aims at and whose y is returned as the height; it must
        /// be assigned before GetDirection or GetHeight run.
        /// </summary>
        public Transform          EnemyTransform;
        /// <summary>
        /// When true, sector 1 becomes an unwalkable neighbour of every sector; it can be switched
        /// on at runtime.
        /// </summary>
        public bool               EnableNotWalkableSector;
        /// <summary>
        /// Every distinct sector id that GetSector has returned so far, in first-seen order.
        /// </summary>
        private readonly List<int> sectors = new List<int>();

        public int GetSector(Vector3 position)
        {
            // Casting truncates toward zero, so x = 2.7 gives sector 2 and x = -0.5 gives sector
            // 0.
            var sector = (int) position.x;
            if (!sectors.Contains(sector))
                sectors.Add(sector);

            return sector;
        }

        public Path.DirectionsMap GenerateMap(Vector3 startPosition,
                                              int     rowCount,
                                              int     columCount,
                                              float   fieldSize)
        {
            throw new NotImplementedException();
        }

        public Path.DirectionsMap LoadMap(string fileName)
        {
            throw new NotImplementedException();
        }

        public void LoadMapAsync(string fileName, Action callback = null)
        {
            throw new NotImplementedException();
        }

        public Vector3 GetDirection(Vector3 position)
        {
            // When position equals the target's position the difference is a zero vector, and the
            // result is zero.
            return (EnemyTransform.position - position).normalized;
        }

        public float GetHeight(Vector3 position)
        {
            return EnemyTransform.position.y;
        }

        public int[] GetAroundSectors(int sectorIndex)
        {
            return new int[1];
        }

        public void GetAroundSectorsNonAlloc(int sectorIndex, ref List<int> listToFill)
        {
            // The queried sector goes in first, then every recorded sector, so it can appear
            // twice; the list is appended to, never cleared here.
            listToFill.Add(sectorIndex);
            listToFill.AddRange(sectors);
            if (EnableNotWalkableSector)
                listToFill.Add(1);
        }

        public void RebuildMapForTarget(Vector3 target)
        {
            throw new NotImplementedException();
        }

        public void RebuildMapAsync(Vector3 newTarget, Action callback = null)
        {
            throw new NotImplementedException();
        }

        public void RebuildMapAsync(Vector3  newTarget,
                                    Vector2Int sectorSize,
                                    Action     callback = null)
        {
            throw new NotImplementedException();
        }

        public void SwapDirectionMap()
        {
            throw new NotImplementedException();
        }

        public void SaveMapWithName(string fileName, Path.DirectionsMap map)
        {
            throw new NotImplementedException();
        }

        public bool IsSectorWalkable(int sectorId)
        {
            if (EnableNotWalkableSector)
                return sectorId != 1;

            return true;
        }

        public Vector3 GetSectorPosition(int sectorId)
        {
            if (sectorId == 1 && EnableNotWalkableSector)
                return new Vector3(10, 0, 0);

            return Vector3.zero;
        }

        public float GetSectorSize()
        {
            return 1.5f;
        }

        public bool DirectionsMapInited()
        {
            throw new NotImplementedException();
        }
    }
}
