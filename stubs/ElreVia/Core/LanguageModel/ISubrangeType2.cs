// Stand-in for the host platform: one version of the subrange type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISubrangeType2 : ISubrangeType
    {
    }
}
