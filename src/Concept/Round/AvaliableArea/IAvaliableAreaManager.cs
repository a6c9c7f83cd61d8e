using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.AvaliableArea
{
    /// <summary>
    /// Knows the part of the location that can be reached in the round.
    /// </summary>
    public interface IAvaliableAreaManager : IBean
    {
        bool IsInArea(Vector3 position);
    }
}
