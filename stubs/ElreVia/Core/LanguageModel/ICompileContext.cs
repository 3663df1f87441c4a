// Stand-in for the host platform: the compiled state of one application.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileContext
    {
        /// <summary>Null when the application has no POU of that name.</summary>
        ISignature GetSignature(string stName);
    }
}
