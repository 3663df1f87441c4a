/*
 * Single-method contract: EnsurePrimaryThread takes no arguments and returns nothing.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public interface ISyncCtx
    {
        void EnsurePrimaryThread();
    }
}
