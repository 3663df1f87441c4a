// Stand-in for the host platform: one version of the CompilerVersionManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompilerVersionManager6 : ICompilerVersionManager2
    {
        /// <summary>The compiler version the primary project builds with.</summary>
        System.Version CompilerVersionToUse();

        System.Version[] AvailableCompilerVersions { get; }

        void SetCompilerVersion(System.Version version);
    }
}
