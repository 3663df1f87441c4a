// Stand-in for the host platform: the access rights of the device's users.
using System.Xml;

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceRightsManagement
    {
        IOnlineDevice OnlineDevice { get; }

        IDeviceRightsObject[] TopLevelObjects { get; }

        void Upload();

        void Download();

        void Load(XmlElement element);

        void Save(XmlWriter writer);
    }
}
