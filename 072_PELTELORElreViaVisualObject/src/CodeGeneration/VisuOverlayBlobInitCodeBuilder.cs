using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The blob init data that the client object manager of an overlay visualization needs for every element where no
    /// element brings data of its own: one entry an element of the overlay's init type, with its default value.
    /// </summary>
    internal class VisuOverlayBlobInitCodeBuilder : VisuBlobInitCodeBuilder
    {
        /// <summary>The init id of the overlay's data.</summary>
        internal const int OVERLAY_INIT_ID = 0;

        /// <summary>The type of the overlay's entries in the elements library.</summary>
        internal const string OVERLAY_ELEMENT_TYPE = "VisuElems.VisuStructOverlayBlobInit";

        internal VisuOverlayBlobInitCodeBuilder(ILocalCodegenTypesMap optionalTypes, LanguageModelHelper lmHelp)
            : base(OVERLAY_INIT_ID, OVERLAY_ELEMENT_TYPE, null)
        {
            Debug.Assert(optionalTypes != null, "optionalTypes != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");
        }
    }
}
