using System;
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    /// <summary>
    /// Extension methods for the <see cref="VersionConstraint"/> class to add standard functions that you'd 
    /// expect to find on this interface / class
    /// </summary>
    public static class VersionConstraintExtensionMethods
    {
        /// <summary>
        /// VersionConstraint does not expose its version data directly, so reflection is used to read it.
        /// </summary>
        /// <param name="versionContraint"></param>
        /// <returns>The version, or null if it could not be read.</returns>
        public static Version Version(this VersionConstraint versionContraint)
        {
            System.Reflection.PropertyInfo pi;

            // The property is looked up by its name at run time. If the type has no public
            // property named "Version", the method returns null instead of failing.
            if ((pi = versionContraint.GetType().GetProperty("Version")) != null)
            {
                Version v;

                // The result is null if the property value is null or is not a System.Version.
                if ((v = pi.GetValue(versionContraint) as Version) != null)
                {
                    return v;
                }
            }

            return null;
        }

    }
}
