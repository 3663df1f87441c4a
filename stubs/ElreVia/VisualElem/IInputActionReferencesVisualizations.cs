// Stand-in for the host platform: an input action that names other visualizations (dialogs, frames).
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionReferencesVisualizations
    {
        /// <summary>The names of the visualizations the action opens or switches to; null where it names none.</summary>
        string[] ReferencedVisuNames { get; }
    }
}
