/*
 * Bean contract answering whether a Unity GameObject lies in an active sector.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Example
{
    public interface ISectorManager : IBean
    {
        bool IsInActiveSector(GameObject gameObject);
    }
}
