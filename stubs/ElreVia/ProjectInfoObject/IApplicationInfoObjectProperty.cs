// Stand-in for the host platform: the information property of an application.

namespace _3S.ElreVia.ProjectInfoObject
{
    public interface IApplicationInfoObjectProperty
    {
        object GetValue(string stKey);

        bool ContainsValue(string stKey);
    }
}
