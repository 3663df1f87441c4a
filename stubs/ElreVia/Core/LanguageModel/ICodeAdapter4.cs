// Stand-in for the host platform: one version of the code adapter interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter4 : ICodeAdapter3
    {
        /// <summary>A type that is no scalar but is passed like one (in a register).</summary>
        bool IsLikeScalar(ICompiledType type);
    }
}
