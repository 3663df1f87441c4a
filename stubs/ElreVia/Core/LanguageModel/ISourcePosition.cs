// Stand-in for the host platform: a position in the source of a POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISourcePosition
    {
    }
}
