// Stand-in for the host platform: one version of the ParameterSet interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameterSet2 : IParameterSet
    {
        /// <summary>The texts of the set's names and descriptions.</summary>
        IStringTable StringTable { get; }

        IParameterSection2[] GetTopLevelSections();

        IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nPosition);

        IParameter AddParameter(long lParameterId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection section);
    }
}
