/*
 * A MonoBehaviour implementing IAchivementsManager that declares no members of its own.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Achivements
{
    public class AchivementsManager : MonoBehaviour, IAchivementsManager
    {
    }
}
