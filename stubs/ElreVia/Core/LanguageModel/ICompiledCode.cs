// Stand-in for the host platform: the compiled code of a POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode
    {
        /// <summary>Where the code lies in the application's code area; null while it is not placed.</summary>
        IDataLocation Location { get; }
    }
}
