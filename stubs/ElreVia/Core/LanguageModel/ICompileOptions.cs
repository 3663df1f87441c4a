// Stand-in for the host platform: the compiler's options.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileOptions
    {
        /// <summary>Whether identifiers may hold Unicode characters.</summary>
        bool UnicodeIdentifiers { get; }
    }
}
