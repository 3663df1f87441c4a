// Stand-in for the host platform: the declarations visible in a scope of a pre-compiled application.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPreCompileScope
    {
        IIdentifierInfo[] GetAllDeclarations();
    }
}
