namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// Marks a type as a bean that a context can resolve and inject. Registration does not require
    /// it: any component a context holds is resolvable by its class and interfaces.
    /// </summary>
    public interface IBean
    {
    }
}
