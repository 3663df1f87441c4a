using System.Xml;
using _3S.ElreVia.Core.Online;
namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// The purpose of this class is to ensure that we are able to target the device,
    /// without being asked for any login credentials.  To do this, we must force
    /// DeviceRightsManagement to be empty, and then ensure that any calls to
    /// Upload/Download/Load/Save do nothing.
    /// </summary>
    class DeviceRightsManagement : IDeviceRightsManagement
    {
        /// <summary>
        /// Create a new object that will manage the given device's permissions (or, in our
        /// case, do nothing with the device's permissions).
        /// </summary>
        /// <param name="device"> The device whose permissions to manage </param>
        public DeviceRightsManagement(IOnlineDevice device)
        {
            // The device is only stored for OnlineDevice; no rights are ever read from or written
            // to it.
            _device = device;
        }


        #region "IDeviceRightsManagement" functions
        /// <summary>
        /// The device we're managing
        /// </summary>
        public IOnlineDevice OnlineDevice
        {
            get { return this._device; }
        }

        private readonly IOnlineDevice _device;

        /// <summary>
        /// An empty array is shared by every call, so the UI always sees a rights tree with nothing
        /// in it.
        /// </summary>
        private readonly IDeviceRightsObject[] _deviceRights
            = new IDeviceRightsObject[0];

        /// <summary>
        /// The only "object" that this "object" holds is another empty object.  This allows
        /// the 'rights' section of the ELREVIA UI to see that something is 'there', but
        /// have nothing in it.
        /// </summary>
        public IDeviceRightsObject[] TopLevelObjects { get { return _deviceRights; } }

        /// <summary>
        /// Download, Load, Save and Upload are no-ops, so no rights data ever reaches or leaves the
        /// device or the project file, and no login is triggered.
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
