// Stand-in for the host platform: an application object with its download information.

namespace _3S.ElreVia.ApplicationObject
{
    public interface IApplicationObject4 : IApplicationObject
    {

        string ApplicationName { get; }
    }
}
