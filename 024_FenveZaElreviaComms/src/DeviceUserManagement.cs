using System.Xml;
using _3S.ElreVia.Core.Online;
namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// The purpose of this class is to ensure that we are able to target the device,
    /// without being asked for any login credentials.  To do this, we must force
    /// DeviceUserManagement to be empty, and then ensure that any calls to
    /// Upload/Download/Load/Save do nothing.
    /// </summary>
    class DeviceUserManagement : IDeviceUserManagement
    {
        /// <summary>
        /// Create a new object that will manage the given device's users (or, in our
        /// case, do nothing with the device's users).
        /// </summary>
        /// <param name="device"> The device whose users to manage </param>
        public DeviceUserManagement(IOnlineDevice device)
        {
            // The device is only stored for OnlineDevice; no user data is ever read from or
            // written to it.
            _device = device;
        }


        #region "IDeviceUserManagement" functions
        /// <summary>
        /// The device we're managing
        /// </summary>
        public IOnlineDevice OnlineDevice
        {
            get { return this._device; }
        }

        private readonly IOnlineDevice _device;

        public IDeviceUserList UserList
        {
            get
            {
                // A new empty list is returned on each access, so nothing added by a caller would
                // persist.
                return new DeviceUserList();
            }
        }

        public IDeviceGroupList GroupList
        {
            get
            {
                // A new empty list is returned on each access, so the group list always appears
                // empty.
                return new DeviceGroupList();
            }
        }

        /// <summary>
        /// These four methods are no-ops, so user management is never transferred or stored and no
        /// credentials are requested.
        /// </summary>
        public void Download()
        {
            // No action
        }

        public void Load(XmlElement element)
        {
            // No action
        }

        public void Save(XmlWriter writer)
        {
            // No action
        }

        public void Upload()
        {
            // No action
        }
        #endregion
    }
}
