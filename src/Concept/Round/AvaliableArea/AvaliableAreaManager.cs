using Brarorix.Concept.Round.Path;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.AvaliableArea
{
    /// <summary>
    /// The reachable part of the location: the walkable sectors of its path map.
    /// </summary>
    [Singleton]
    public class AvaliableAreaManager : MonoBehaviour, IAvaliableAreaManager
    {
        [Inject] private IPathManager pathManager;

        public bool IsInArea(Vector3 position)
        {
            return pathManager.IsSectorWalkable(pathManager.GetSector(position));
        }
    }
}
