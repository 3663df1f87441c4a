/*
 * Uses every step of AbstractBootAppDriver unchanged, with no device-specific overrides.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootAppDrivers
{
    public class DefaultBootAppDriver : AbstractBootAppDriver
    {
        public DefaultBootAppDriver(IBootAppImageCreator creator) : base(creator)
        {
        }
    }
}
