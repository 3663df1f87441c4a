// Stand-in for the host platform: one version of the ApplicationObject interface.

namespace _3S.ElreVia.ApplicationObject
{
    public interface IApplicationObject4 : IApplicationObject3
    {

        string ApplicationName { get; }
    }
}
