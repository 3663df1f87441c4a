// Stand-in for the host platform: one version of the scope interface: a scope local to a signature.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IScope5 : IScope
    {
        IScope5 CreateLocalScope(ISignature signature);
    }
}
