using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Menu.Tournament
{
    /// <summary>
    /// Asset that holds the tournament stages; the list is indexed by tournament id.
    /// </summary>
    public class TournamentDataBase : ScriptableObject
    {
        public List<TournamentContent> Tournaments = new List<TournamentContent>();
    }
}
