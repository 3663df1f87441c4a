// Stand-in for the host platform: one version of the ApplicationObject interface: network variables.
namespace _3S.ElreVia.ApplicationObject
{
    public interface IApplicationObject2 : IApplicationObject
    {
        INetVarTargetSettings NetVarTargetSettings { get; }

        INetVarLibrary InsertLibrary(string stProtocolName);
    }
}
