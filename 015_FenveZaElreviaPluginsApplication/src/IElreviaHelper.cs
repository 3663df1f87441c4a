using System.Linq;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Provides helper methods to perform process required of plugins by users, but for which there
    /// is no standard handling.
    /// </summary>
    public interface IElreviaHelper
    {
        /// <summary>
        /// Gets the first TargetSettings object "up the object tree" from the passed in IObject
        /// </summary>
        /// <param name="startObject"></param>
        /// <returns></returns>
        ITargetSettings GetTargetSettings(IObject startObject);

        /// <summary>
        /// Returns the locale for the currently selected culture of the form "en-gb"
        /// (note that the lower case version is used).
        /// </summary>
        /// <returns></returns>
        string GetCurrentCultureStringIn3SFormat();
        
        /// <summary>
        /// Method to generate text for a detection of change POU for a specific object
        /// </summary>
        /// <param name="changeDetectPouName"></param>
        /// <param name="changedObject"></param>
        /// <param name="crc"></param>
        /// <returns></returns>
        string GenerateChangeDetectionPouContents(string changeDetectPouName, IObject changedObject, uint crc);
    }
}
