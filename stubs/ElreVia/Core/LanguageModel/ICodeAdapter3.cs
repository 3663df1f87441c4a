// Stand-in for the host platform: one version of the code-adapter interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter3 : ICodeAdapter2
    {
        /// <summary>The memory areas of the application and of the applications below it.</summary>
        IArea[] GetAreasRecursive();
    }
}
