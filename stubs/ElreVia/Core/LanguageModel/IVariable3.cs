// Stand-in for the host platform: one version of the Variable interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IVariable3 : IVariable
    {
        bool HasAttribute(string stAttribute);
    }
}
