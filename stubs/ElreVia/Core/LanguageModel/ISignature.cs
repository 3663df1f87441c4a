// Stand-in for the host platform: the signature (declaration) of a POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISignature
    {
        string Name { get; }

        Operator POUType { get; }
    }
}
