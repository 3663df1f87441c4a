// Stand-in for the host platform: the users and groups of the device.
using System.Xml;

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceUserManagement
    {
        IOnlineDevice OnlineDevice { get; }

        IDeviceUserList UserList { get; }

        IDeviceGroupList GroupList { get; }

        void Upload();

        void Download();

        void Load(XmlElement element);

        void Save(XmlWriter writer);
    }
}
