// Stand-in for the host platform: one version of the code adapter.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter4 : ICodeAdapter3
    {
        /// <summary>A type held in registers like a scalar.</summary>
        bool IsLikeScalar(ICompiledType type);
    }
}
