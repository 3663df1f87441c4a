// Stand-in for the host platform: an object that contributes code (its language model) to the build.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelProvider
    {
        /// <summary>The language model as XML.</summary>
        string GetLanguageModel();
    }
}
