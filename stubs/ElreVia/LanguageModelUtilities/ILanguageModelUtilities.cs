// Stand-in for the host platform: one version of the LanguageModelUtilities interface.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface ILanguageModelUtilities
    {
        IPreCompileUtilities PreCompileUtils { get; }

        /// <summary>The compiler's helpers on expressions.</summary>
        ICompileUtilities CompileUtils { get; }
    }
}
