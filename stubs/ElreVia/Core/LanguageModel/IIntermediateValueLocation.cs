// Stand-in for the host platform: where the code generator keeps an intermediate value (its own register object).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IIntermediateValueLocation
    {
        object ValueLocation { get; set; }
    }
}
