namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// PostResolved is called once every [Inject] field is set, after the beans it depends on were
    /// post-resolved, and before Start.
    /// </summary>
    public interface IPostResolved
    {
        void PostResolved();
    }
}
