// Stand-in for the host platform: a library a precompile context references.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPrecompileLibInfo
    {
        /// <summary>The library's id (the id of its library project).</summary>
        string Identification { get; }
    }
}
