using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    /// <summary>
    /// A signature found for the performance cache view, and where it comes from: a library (it has
    /// a library path), the project's global context, or else the application.
    /// </summary>
    public class SignatureWrapper
    {
        public SignatureWrapper(ISignature3 baseSignature, bool isGlobal)
        {
            BaseSignature = baseSignature;
            IsGlobal = isGlobal;
        }

        public ISignature3 BaseSignature { get; }

        public bool IsGlobal { get; }

        public bool IsLibrary => !string.IsNullOrEmpty(BaseSignature.LibraryPath);
    }
}
