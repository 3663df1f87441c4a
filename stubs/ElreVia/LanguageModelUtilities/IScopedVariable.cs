// Stand-in for the host platform: a variable as an application's scope finds it.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IScopedVariable
    {
        /// <summary>The variable's type as the application names it (e.g. "STRING(20)", "E_Color").</summary>
        string TypeNameFromApp { get; }
    }
}
