namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// The body part a hittable collider stands for. A hit on a Head counts as a headshot; Body is
    /// the default for every other part.
    /// </summary>
    public enum HittableType
    {
        Body,
        Head
    }
}
