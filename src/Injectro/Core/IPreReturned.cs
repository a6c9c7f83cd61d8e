namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// PreReturned is called on a prototype bean just before it goes back to its pool.
    /// </summary>
    public interface IPreReturned
    {
        void PreReturned();
    }
}
