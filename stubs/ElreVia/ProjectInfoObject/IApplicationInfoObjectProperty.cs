// Stand-in for the host platform: the information property of an application.

namespace _3S.ElreVia.ProjectInfoObject
{
    public interface IApplicationInfoObjectProperty : _3S.ElreVia.Core.Objects.IObjectProperty
    {
        object GetValue(string stKey);

        bool ContainsValue(string stKey);

        void PutValue(string stKey, object value);
    }
}
