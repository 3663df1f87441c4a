/*
 * Complex tag identifiers; both constants share the value 0x0081.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
    internal abstract class CMPComplexTags
    {
        public const ushort CT_DONGLE = 0x0081;
        public const ushort CT_LICENSE = 0x0081;
    }
}
