using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Path
{
    /// <summary>
    /// The grid of a path map: square sectors in rows along z and columns along x, from a start
    /// corner, with the ground height of each sector; a sector without ground (-1) is not
    /// walkable. A sector's id is row * ColumnCount + column.
    /// </summary>
    [Serializable]
    public class DirectionsMap
    {
        public const float NoHeight = -1f;

        [SerializeField]
        private Vector3 startPosition;
        [SerializeField]
        private int rowCount;
        [SerializeField]
        private int columnCount;
        [SerializeField]
        private float sectorSize;
        [SerializeField]
        private float[] heights = new float[0];

        public DirectionsMap(Vector3 startPosition, int rowCount, int columnCount, float sectorSize)
        {
            this.startPosition = startPosition;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.sectorSize = sectorSize;
            heights = new float[rowCount * columnCount];
        }

        public float SectorSize => sectorSize;
        public int SectorCount => rowCount * columnCount;

        public int ColumnCount()
        {
            return columnCount;
        }

        public int RowCount()
        {
            return rowCount;
        }

        public Vector3 GetSectorCenter(int column, int row)
        {
            return startPosition + new Vector3((column + 0.5f) * sectorSize, 0f, (row + 0.5f) * sectorSize);
        }

        public Vector3 GetSectorCenter(int sector)
        {
            return GetSectorCenter(sector % columnCount, sector / columnCount);
        }

        /// <summary>
        /// The sector under the position, or -1 outside the map.
        /// </summary>
        public int GetSector(Vector3 position)
        {
            var column = Mathf.FloorToInt((position.x - startPosition.x) / sectorSize);
            var row = Mathf.FloorToInt((position.z - startPosition.z) / sectorSize);
            return GetSector(column, row);
        }

        public int GetSector(int column, int row)
        {
            if (column < 0 || row < 0 || column >= columnCount || row >= rowCount)
            {
                return -1;
            }

            return row * columnCount + column;
        }

        public float GetHeight(int sector)
        {
            return sector < 0 ? NoHeight : heights[sector];
        }

        public void SetHeight(int sector, float height)
        {
            heights[sector] = height;
        }

        public bool IsWalkable(int sector)
        {
            return sector >= 0 && sector < heights.Length && heights[sector] != NoHeight;
        }

        /// <summary>
        /// Adds the sector and the up to eight sectors around it.
        /// </summary>
        public void AddAroundSectors(int sector, List<int> listToFill)
        {
            int column = sector % columnCount, row = sector / columnCount;
            for (var r = row - 1; r <= row + 1; r++)
            {
                for (var c = column - 1; c <= column + 1; c++)
                {
                    var around = GetSector(c, r);
                    if (around >= 0)
                    {
                        listToFill.Add(around);
                    }
                }
            }
        }
    }
}
