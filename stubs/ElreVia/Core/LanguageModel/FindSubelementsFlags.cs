// Stand-in for the host platform: what a search for the identifiers below an access path includes.
namespace _3S.ElreVia.Core.LanguageModel
{
    [System.Flags]
    public enum FindSubelementsFlags
    {
        None = 0,
        IncludeLocalSubelements = 1,
        /// <summary>Each subelement with the signature it belongs to.</summary>
        IncludeSignatureInfo = 2,
        /// <summary>Parameters (inputs, outputs) too.</summary>
        FindParameters = 4,
    }
}
