using System;
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Path
{
    /// <summary>
    /// The path map of a location: a grid of sectors, each with the direction to walk toward the
    /// current target and the height of its ground. Maps are generated, saved and loaded by name,
    /// and rebuilt for a new target.
    /// </summary>
    public interface IPathManager : IBean
    {
        /// <summary>
        /// The sector of the position, or -1 outside the map.
        /// </summary>
        int GetSector(Vector3 position);
        DirectionsMap GenerateMap(Vector3 startPosition, int rowCount, int columCount, float fieldSize);
        DirectionsMap LoadMap(string fileName);
        void LoadMapAsync(string fileName, Action callback = null);
        Vector3 GetDirection(Vector3 position);
        /// <summary>
        /// The ground height at the position, or -1 where there is none.
        /// </summary>
        float GetHeight(Vector3 position);
        int[] GetAroundSectors(int sectorIndex);
        void GetAroundSectorsNonAlloc(int sectorIndex, ref List<int> listToFill);
        void RebuildMapForTarget(Vector3 target);
        /// <summary>
        /// Directions keep being answered from the current map while the new one is built.
        /// </summary>
        void RebuildMapAsync(Vector3 newTarget, Action callback = null);
        void RebuildMapAsync(Vector3 newTarget, Vector2Int sectorSize, Action callback = null);
        void SwapDirectionMap();
        void SaveMapWithName(string fileName, DirectionsMap map);
        bool IsSectorWalkable(int sectorId);
        Vector3 GetSectorPosition(int sectorId);
        float GetSectorSize();
        bool DirectionsMapInited();
    }
}
