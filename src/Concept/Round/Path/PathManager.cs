using System;
using System.Collections.Generic;
using System.IO;
using Brarorix.Concept.Global.ExternalThreadExecuter;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Path
{
    /// <summary>
    /// A flow field over the location's path map: each walkable sector points to the next sector
    /// on the shortest way to the target, and the target's sectors point at the target itself.
    /// Two direction fields are kept: the one answering GetDirection and the one being rebuilt,
    /// swapped when the rebuild is done. Maps are data files in Resources, by name.
    /// </summary>
    [Singleton]
    public class PathManager : MonoBehaviour, IPathManager
    {
        /// <summary>
        /// The directions of one target: per sector the next sector, itself in the target area,
        /// -1 where the target cannot be reached.
        /// </summary>
        private class DirectionField
        {
            public int[] Next;
            public Vector3 Target;
        }

        [Inject]
        private IExternalThreadExecuter externalThreadExecuter;
        [Inject]
        private IMainThreadExecutor mainThreadExecutor;

        /// <summary>
        /// How far above the map's start GenerateMap looks down for ground.
        /// </summary>
        [SerializeField]
        private float scanHeight = 50f;
        /// <summary>
        /// The layers that are ground; a sector whose top collider is on another layer is an
        /// obstacle.
        /// </summary>
        [SerializeField]
        private LayerMask groundLayers = 1;

        private DirectionsMap directionsMap;
        private DirectionField[] directionFields = new DirectionField[2];
        private int currentField;

        public int GetSector(Vector3 position)
        {
            return directionsMap == null ? -1 : directionsMap.GetSector(position);
        }

        public DirectionsMap GenerateMap(Vector3 startPosition, int rowCount, int columCount, float fieldSize)
        {
            var map = new DirectionsMap(startPosition, rowCount, columCount, fieldSize);
            for (var sector = 0; sector < map.SectorCount; sector++)
            {
                var top = map.GetSectorCenter(sector) + Vector3.up * scanHeight;
                var isGround = Physics.Raycast(top, Vector3.down, out var hit, scanHeight * 2f)
                               && ((1 << hit.collider.gameObject.layer) & groundLayers) != 0;
                map.SetHeight(sector, isGround ? hit.point.y : DirectionsMap.NoHeight);
            }

            return map;
        }

        /// <summary>
        /// Loads the map and makes it the current one; it has no directions until it is rebuilt
        /// for a target.
        /// </summary>
        public DirectionsMap LoadMap(string fileName)
        {
            var text = LoadMapText(fileName);
            if (text == null)
            {
                return null;
            }

            SetMap(ParseMap(text));
            return directionsMap;
        }

        public void LoadMapAsync(string fileName, Action callback = null)
        {
            var text = LoadMapText(fileName);
            if (text == null)
            {
                return;
            }

            externalThreadExecuter.Run(info =>
            {
                var map = ParseMap(text);
                mainThreadExecutor.Run(() =>
                {
                    SetMap(map);
                    callback?.Invoke();
                });
            });
        }

        public Vector3 GetDirection(Vector3 position)
        {
            var field = directionFields[currentField];
            var sector = GetSector(position);
            if (field == null || sector < 0 || field.Next[sector] < 0)
            {
                return Vector3.zero;
            }

            var next = field.Next[sector];
            var direction = (next == sector ? field.Target : directionsMap.GetSectorCenter(next)) - position;
            direction.y = 0f;
            return direction.normalized;
        }

        public float GetHeight(Vector3 position)
        {
            return directionsMap == null ? DirectionsMap.NoHeight : directionsMap.GetHeight(GetSector(position));
        }

        public int[] GetAroundSectors(int sectorIndex)
        {
            var sectors = new List<int>();
            GetAroundSectorsNonAlloc(sectorIndex, ref sectors);
            return sectors.ToArray();
        }

        /// <summary>
        /// Adds the sector itself and the sectors around it, without clearing the list.
        /// </summary>
        public void GetAroundSectorsNonAlloc(int sectorIndex, ref List<int> listToFill)
        {
            if (directionsMap != null && sectorIndex >= 0)
            {
                directionsMap.AddAroundSectors(sectorIndex, listToFill);
            }
        }

        public void RebuildMapForTarget(Vector3 target)
        {
            directionFields[1 - currentField] = BuildField(directionsMap, target, new Vector2Int(1, 1));
            SwapDirectionMap();
        }

        public void RebuildMapAsync(Vector3 newTarget, Action callback = null)
        {
            RebuildMapAsync(newTarget, new Vector2Int(1, 1), callback);
        }

        /// <summary>
        /// The target area is sectorSize sectors (columns, rows) around the target's sector.
        /// </summary>
        public void RebuildMapAsync(Vector3 newTarget, Vector2Int sectorSize, Action callback = null)
        {
            var map = directionsMap;
            externalThreadExecuter.Run(info =>
            {
                var field = BuildField(map, newTarget, sectorSize);
                mainThreadExecutor.Run(() =>
                {
                    // A map loaded meanwhile makes this field stale.
                    if (map != directionsMap)
                    {
                        return;
                    }

                    directionFields[1 - currentField] = field;
                    SwapDirectionMap();
                    callback?.Invoke();
                });
            });
        }

        public void SwapDirectionMap()
        {
            currentField = 1 - currentField;
        }

        public void SaveMapWithName(string fileName, DirectionsMap map)
        {
            var folder = System.IO.Path.Combine(Application.dataPath, "Resources");
            Directory.CreateDirectory(folder);
            File.WriteAllText(System.IO.Path.Combine(folder, fileName + ".json"), JsonUtility.ToJson(map));
        }

        public bool IsSectorWalkable(int sectorId)
        {
            return directionsMap != null && directionsMap.IsWalkable(sectorId);
        }

        public Vector3 GetSectorPosition(int sectorId)
        {
            var position = directionsMap.GetSectorCenter(sectorId);
            if (directionsMap.IsWalkable(sectorId))
            {
                position.y = directionsMap.GetHeight(sectorId);
            }

            return position;
        }

        public float GetSectorSize()
        {
            return directionsMap == null ? 0f : directionsMap.SectorSize;
        }

        public bool DirectionsMapInited()
        {
            return directionsMap != null && directionFields[currentField] != null;
        }

        private static string LoadMapText(string fileName)
        {
            var asset = Resources.Load<TextAsset>(fileName);
            if (asset == null)
            {
                Debug.LogError("No path map " + fileName);
                return null;
            }

            return asset.text;
        }

        private static DirectionsMap ParseMap(string text)
        {
            var map = new DirectionsMap(Vector3.zero, 0, 0, 1f);
            JsonUtility.FromJsonOverwrite(text, map);
            return map;
        }

        private void SetMap(DirectionsMap map)
        {
            directionsMap = map;
            directionFields = new DirectionField[2];
        }

        /// <summary>
        /// Counts the steps from the target area to every walkable sector (a breadth-first search
        /// over the four sides), then points each sector to its neighbour, diagonals included,
        /// with the fewest steps left. A diagonal is taken only when both sides beside it can be
        /// walked, so no corner is cut.
        /// </summary>
        private static DirectionField BuildField(DirectionsMap map, Vector3 target, Vector2Int targetArea)
        {
            var steps = new int[map.SectorCount];
            var next = new int[map.SectorCount];
            for (var i = 0; i < steps.Length; i++)
            {
                steps[i] = int.MaxValue;
                next[i] = -1;
            }

            var queue = new Queue<int>();
            var targetSector = map.GetSector(target);
            if (targetSector >= 0)
            {
                int targetColumn = targetSector % map.ColumnCount(), targetRow = targetSector / map.ColumnCount();
                for (var row = targetRow - (targetArea.y - 1) / 2; row <= targetRow + targetArea.y / 2; row++)
                {
                    for (var column = targetColumn - (targetArea.x - 1) / 2; column <= targetColumn + targetArea.x / 2; column++)
                    {
                        var sector = map.GetSector(column, row);
                        if (sector >= 0)
                        {
                            steps[sector] = 0;
                            next[sector] = sector;
                            queue.Enqueue(sector);
                        }
                    }
                }
            }

            while (queue.Count > 0)
            {
                var sector = queue.Dequeue();
                int column = sector % map.ColumnCount(), row = sector / map.ColumnCount();
                foreach (var side in new[] {map.GetSector(column + 1, row), map.GetSector(column - 1, row), map.GetSector(column, row + 1), map.GetSector(column, row - 1)})
                {
                    if (map.IsWalkable(side) && steps[side] == int.MaxValue)
                    {
                        steps[side] = steps[sector] + 1;
                        queue.Enqueue(side);
                    }
                }
            }

            for (var sector = 0; sector < steps.Length; sector++)
            {
                if (steps[sector] == 0 || steps[sector] == int.MaxValue)
                {
                    continue;
                }

                int column = sector % map.ColumnCount(), row = sector / map.ColumnCount();
                var fewest = steps[sector];
                for (var dr = -1; dr <= 1; dr++)
                {
                    for (var dc = -1; dc <= 1; dc++)
                    {
                        var around = map.GetSector(column + dc, row + dr);
                        var reachable = around >= 0 && steps[around] < fewest;
                        var cutsCorner = dr != 0 && dc != 0 && (!Reached(steps, map.GetSector(column + dc, row)) || !Reached(steps, map.GetSector(column, row + dr)));
                        if (reachable && !cutsCorner)
                        {
                            fewest = steps[around];
                            next[sector] = around;
                        }
                    }
                }
            }

            return new DirectionField {Next = next, Target = target};
        }

        private static bool Reached(int[] steps, int sector)
        {
            return sector >= 0 && steps[sector] != int.MaxValue;
        }
    }
}
