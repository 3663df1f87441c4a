/*
 * Contract that returns a TargetIdentification for a given online device.
 */
using _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    interface ITargetIdentHelper
    {
        TargetIdentification GetTargetIdent(IOnlineDevice device);
    }
}
