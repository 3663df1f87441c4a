// Stand-in for the host platform: the connected device is not the one the device object describes, with both identifications.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.Online
{
    public class TargetMismatchException2 : TargetMismatchException
    {
        public TargetMismatchException2(string stMessage, IDeviceIdentification expected, IDeviceIdentification actual, string stActualVendor, string stActualName, MismatchReason reason)
            : base(stMessage)
        {
        }
    }
}
