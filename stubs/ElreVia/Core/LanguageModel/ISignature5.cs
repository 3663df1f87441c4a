// Stand-in for the host platform: one version of the Signature interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISignature5 : ISignature3
    {
    }
}
