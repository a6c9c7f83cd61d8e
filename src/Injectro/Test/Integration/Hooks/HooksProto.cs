/*
 * Prototype variant of the hook-forwarding bean, adding no behaviour of its own.
 */
namespace Brarorix.Injectro.Test.Integration.Hooks
{
    public class HooksProto : HooksBean, IHooksProto
    {
    }
}
