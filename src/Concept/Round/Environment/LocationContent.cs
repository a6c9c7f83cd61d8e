/*
 * Holds the environment objects placed in a location, for other code to look up.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Environment
{
    public class LocationContent : MonoBehaviour
    {
        public BaseEnvironmentObject[] EnvironmentObjects;
    }
}
