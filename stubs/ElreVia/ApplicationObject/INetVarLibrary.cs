// Stand-in for the host platform: the library of a network-variable protocol inserted into an application.
namespace _3S.ElreVia.ApplicationObject
{
    public interface INetVarLibrary
    {
    }
}
