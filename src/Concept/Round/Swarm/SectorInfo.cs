namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// A sector of the path map an enemy is in or next to; an ID of -1 means none.
    /// </summary>
    public class SectorInfo
    {
        public int ID;
    }
}
