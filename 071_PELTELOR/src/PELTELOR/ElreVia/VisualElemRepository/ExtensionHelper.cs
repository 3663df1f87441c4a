using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region class ExtensionHelper
    /// <summary>
    /// Helper class to load and save extensions to or from streams.
    /// </summary>
    public abstract class ExtensionHelper
    {
        /// <summary>
        /// Combines the basic parameters of an extension into its complete name.
        /// </summary>
        /// <param name="stCompany">Company which provides the extension.</param>
        /// <param name="stExtension">Displayname of the extension.</param>
        /// <param name="stVersion">Version of the extension.</param>
        /// <returns>The complete extension name.</returns>
        public static string GetCompleteExtensionName(string stCompany, string stExtension, string stVersion)
        {
            // Example: company "X", extension "Ext", version "1.0" gives "Ext, 1.0 (X)".
            return stExtension + ", " + stVersion + " (" + stCompany + ")";
        }
    }

    #endregion ExtensionHelper
}
