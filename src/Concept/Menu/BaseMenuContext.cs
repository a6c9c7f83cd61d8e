/*
 * Empty MonoBehaviour that lets a scene object serve as an IMenuContext.
 */
using UnityEngine;
namespace Brarorix.Concept.Menu
{
    public class BaseMenuContext : MonoBehaviour, IMenuContext
    {

    }
}
