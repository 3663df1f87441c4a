// Stand-in for the host platform: the access of a variable the code adapter asks the code generator for.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAccessMode
    {
        bool GetAccessMode(AccessModeFlags flag);
    }
}
