// Stand-in for the host platform: a parameter of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter
    {
        void SetDescription(IBuilderStringRef description);
        void SetAttributeChannel(ChannelType channel);
        void SetAttributeDownload(bool bDownload);
        void SetAttributeOfflineAccess(AccessRight access);
        void SetAttributeOnlineAccess(AccessRight access);
    }
}
