/*
 * Scene component that holds the mission lines the UI controller tests feed to their missions
 * manager substitute.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Menu.Missions.Test
{
  public class MissionsUIControllerTestStuff: MonoBehaviour
  {
    public List<MissionsLine> TestLines;
  }
}
