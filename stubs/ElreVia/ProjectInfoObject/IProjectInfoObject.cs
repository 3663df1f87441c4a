// Stand-in for the host platform: the project information object.

namespace _3S.ElreVia.ProjectInfoObject
{
    public interface IProjectInfoObject
    {
        object GetValue(string stKey);

        bool ContainsValue(string stKey);
    }
}
