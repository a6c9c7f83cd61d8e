using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Path
{
    /// <summary>
    /// The grid of a path map: square sectors in rows along z and columns along x, from a start
    /// corner.
    /// </summary>
    [Serializable]
    public class DirectionsMap
    {
        [SerializeField]
        private Vector3 startPosition;
        [SerializeField]
        private int rowCount;
        [SerializeField]
        private int columnCount;
        [SerializeField]
        private float sectorSize;

        public DirectionsMap(Vector3 startPosition, int rowCount, int columnCount, float sectorSize)
        {
            this.startPosition = startPosition;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.sectorSize = sectorSize;
        }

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
    }
}
