using _3S.ElreVia.Core;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Provide the localization of the Name and Description information of any Visualization Element
    /// </summary>
    public abstract class LocalizedPropertiesBase
    {
        /// <summary>
        /// Retrieves the element name to appear e.g. in the toolbox
        /// </summary>
        /// <param name="tn">the type node to retrieve the information for</param>
        /// <returns>the localized name for the type node</returns>
        public abstract string GetName(ITypeNode tn);

        /// <summary>
        /// Retrieves the element description, e.g. to appear as tooltip
        /// </summary>
        /// <param name="tn">the type node to retrieve the information for</param>
        /// <returns>the localized description for the type node</returns>
        public abstract string GetDescription(ITypeNode tn);
    }
}
