/*
 * Carries one ITargetDescription, which the internal constructor sets once and the read-only
 * DeviceDescription property returns.
 */
using _3S.ElreVia.Core.Online;

namespace FenveZa.Devices.Editors.Args
{
    class DeviceNodeEventArgs
    {
        private ITargetDescription _description;
        internal DeviceNodeEventArgs(ITargetDescription description)
        {
            _description = description;
        }
        internal ITargetDescription DeviceDescription
        {
            get {
                return _description;
            }
        }
    }
}
