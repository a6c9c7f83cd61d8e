namespace Brarorix.Concept.Common.Pool
{
    /// <summary>
    /// A pooled object's component that is set up when taken from the pool and torn down when
    /// returned.
    /// </summary>
    public interface IInitable
    {
        void Init();
        void DeInit();
    }
}
