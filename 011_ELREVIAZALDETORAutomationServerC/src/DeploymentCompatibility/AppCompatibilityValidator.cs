/*
 * Decides whether an application built for one device version can run on a given runtime. Every
 * overload ends in the string overload. That overload first zeroes the revision part, then
 * compares the core versions when both parse, matches the core text exactly when both are present
 * but neither parses, and otherwise falls back to the plain versions.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.DeploymentCompatibility
{
    using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
    
    using System;
    
    /// <summary>
    /// Default implementation of <see cref="IAppCompatibilityValidator"/>.
    /// </summary>
    public class AppCompatibilityValidator : IAppCompatibilityValidator
    {
        /// <inheritdoc/>
        public bool IsVersionCompatible(IDeviceIdentification appDevice, IDeviceIdentification runtimeDevice)
        {
            // A null device passes null for both of its versions.
            return IsVersionCompatible(appDevice?.CoreVersion, runtimeDevice?.CoreVersion, appDevice?.Version, runtimeDevice?.Version);
        }

        /// <inheritdoc />
        public bool IsVersionCompatible(Version appCoreVersion, Version runtimeCoreVersion, Version appVersion, Version runtimeVersion)
        {
            return IsVersionCompatible(appCoreVersion?.ToString(), runtimeCoreVersion?.ToString(), appVersion?.ToString(), runtimeVersion?.ToString());
        }

        /// <inheritdoc />
        public bool IsVersionCompatible(string appCoreVersion, string runtimeCoreVersion, string appVersion, string runtimeVersion)
        {
            SetRevisionToDefault(ref appCoreVersion);
            SetRevisionToDefault(ref runtimeCoreVersion);
            SetRevisionToDefault(ref appVersion);
            SetRevisionToDefault(ref runtimeVersion);

            // A failed parse leaves the variable null, which the checks below use to choose the
            // comparison.
            Version.TryParse(appCoreVersion, out var appCore);
            Version.TryParse(runtimeCoreVersion, out var runtimeCore);
            Version.TryParse(appVersion, out var app);
            Version.TryParse(runtimeVersion, out var runtime);

            // for compatibility with AR4
            if (BothNull(runtimeCore, appCore) && !String.IsNullOrWhiteSpace(appCoreVersion) && !String.IsNullOrWhiteSpace(runtimeCoreVersion))
            {
                return appCoreVersion == runtimeCoreVersion;
            }

            if (appCore != null && runtimeCore != null)
            {
                return runtimeCore >= appCore;
            }

            // Reached when the two core versions do not both parse. If neither plain version
            // parses either, exact text decides, so two null strings count as compatible.
            if (BothNull(app, runtime))
            {
                return appVersion == runtimeVersion;
            }

            if (app == null || runtime == null)
            {
                return false;
            }

            return runtime >= app;
        }

        private static bool BothNull(Version version1, Version version2)
        {
            return version1 == null && version2 == null;
        }

        /// <summary>
        /// Replaces the revision component with "0" when one is present. A string that Version cannot
        /// parse, or that has no revision component, keeps its original text.
        /// </summary>
        private void SetRevisionToDefault(ref string version)
        {
            if (String.IsNullOrWhiteSpace(version) || !Version.TryParse(version, out var parsed) || parsed.Revision < 0)
            {
                return;
            }

            version = version.Remove(version.LastIndexOf('.') + 1);
            version = $"{version}0";
        }
    }
}
