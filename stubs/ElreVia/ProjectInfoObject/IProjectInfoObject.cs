// Stand-in for the host platform: the project information object.

namespace _3S.ElreVia.ProjectInfoObject
{
    public interface IProjectInfoObject : _3S.ElreVia.Core.Objects.IObject
    {
        object GetValue(string stKey);

        bool ContainsValue(string stKey);

        void PutValue(string stKey, object value);
    }
}
