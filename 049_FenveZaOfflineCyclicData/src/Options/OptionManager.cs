/*
 * Reads and writes stored options through static helpers over two option trees: project-level
 * values under the Project root and workspace-level values under the Workspace root, each beneath
 * a subkey named by RtEthernetIdentifier. Typed getters go through Get<T> or GetSection<T>, which
 * return default(T) when a key is missing, and setters go through Set<T> or SetSection<T>, which
 * create a missing subkey before assigning. Per-section values such as the selected tab sit one
 * level deeper, under a subkey named by the section GUID's string form.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using System;

namespace FenveZa.OfflineCyclicData.Options
{
    public class OptionManager
    {
        /// <summary>
        /// These strings are the stored subkey names; changing one makes earlier saved values
        /// unreachable, because lookups then use the new name.
        /// </summary>
        internal const string EnhancedLoggingOptionKey = "EnhancedLogging";
        internal const string LastSelectedLinkGuidOptionKey = "LastSelectedLinkGuid";
        internal const string SelectedTabOptionKey = "SelectedTab";
        internal const string CreateNetworkOnNewProjectOptionKey = "CreateNetworkOnNewProject";
        internal const string OutputSmlFileOnDownloadOptionKey = "OutputSmlFileOnDownload";
        internal const string RunAfterDownloadOptionKey = "RunAfterDownload";
        internal const string LastSectionOptionKey = "LastSection";
        internal const string LatchedLinkMonitoringOptionKey = "LatchedLinkMonitoring";

        public static string RtEthernetIdentifier => "{EA11B13B-F671-4F4B-9901-15D9B7F06809}";

        /// <summary>
        /// Fetched anew from SystemInstances.OptionStorage on every access; nothing is cached.
        /// </summary>
        public static IOptionKey RtEthernetProjectLevelOptions
        {
            get
            {
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(RtEthernetIdentifier);
            }
        }

        public static IOptionKey RtEthernetApplicationLevelOptions
        {
            get
            {
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Workspace).CreateSubKey(RtEthernetIdentifier);
            }
        }

        public static bool GetCreateNetworkOnNewProject()
        {
            // A missing key reads as true, unlike the plain Get<bool> getters below, where a
            // missing key reads as false.
            return !HasKey(RtEthernetApplicationLevelOptions, CreateNetworkOnNewProjectOptionKey) || Get<bool>(RtEthernetApplicationLevelOptions, CreateNetworkOnNewProjectOptionKey);
        }

        public static void SetCreateNetworkOnNewProject(bool value)
        {
            Set(RtEthernetApplicationLevelOptions, CreateNetworkOnNewProjectOptionKey, value);
        }

        public static Guid GetLastSection()
        {
            // Read directly rather than through Get<T>; an unset value gives Guid.Empty, and a
            // stored value that is not a Guid makes the cast throw.
            if (RtEthernetProjectLevelOptions.HasSubKey(LastSectionOptionKey))
                return (Guid)RtEthernetProjectLevelOptions[LastSectionOptionKey];

            return Guid.Empty;
        }

        public static void SetLastSection(Guid section)
        {
            if (!RtEthernetProjectLevelOptions.HasSubKey(LastSectionOptionKey))
                RtEthernetProjectLevelOptions.CreateSubKey(LastSectionOptionKey);
            RtEthernetProjectLevelOptions[LastSectionOptionKey] = section;
        }

        public static Guid GetLastSelectedLinkGuid(Guid section)
        {
            // Returns Guid.Empty when either the section subkey or the key inside it is missing.
            return GetSection<Guid>(RtEthernetProjectLevelOptions, section, LastSelectedLinkGuidOptionKey);
        }

        public static void SetLastSelectedLinkGuid(Guid section, Guid value)
        {
            SetSection(RtEthernetProjectLevelOptions, section, LastSelectedLinkGuidOptionKey, value);
        }

        public static bool GetRunAfterDownload()
        {
            return !HasKey(RtEthernetProjectLevelOptions, RunAfterDownloadOptionKey) || Get<bool>(RtEthernetProjectLevelOptions, RunAfterDownloadOptionKey);
        }

        public static void SetRunAfterDownload(bool run)
        {
            Set(RtEthernetProjectLevelOptions, RunAfterDownloadOptionKey, run);
        }

        public static string GetSelectedTab(Guid section)
        {
            // Returns null when nothing is stored for this section.
            return GetSection<string>(RtEthernetProjectLevelOptions, section, SelectedTabOptionKey);
        }

        public static void SetSelectedTab(Guid section, string tabName)
        {
            SetSection(RtEthernetProjectLevelOptions, section, SelectedTabOptionKey, tabName);
        }

        public static bool GetEnhancedLogging()
        {
            return Get<bool>(RtEthernetApplicationLevelOptions, EnhancedLoggingOptionKey);
        }

        public static void SetEnhancedLogging(bool value)
        {
            Set(RtEthernetApplicationLevelOptions, EnhancedLoggingOptionKey, value);
        }

        public static bool GetLatchedLinkMonitoring()
        {
            return Get<bool>(RtEthernetApplicationLevelOptions, LatchedLinkMonitoringOptionKey);
        }

        public static void SetLatchedLinkMonitoring(bool value)
        {
            Set(RtEthernetApplicationLevelOptions, LatchedLinkMonitoringOptionKey, value);
        }

        public static bool GetOutputSmlFileOnDownload()
        {
            return Get<bool>(RtEthernetApplicationLevelOptions, OutputSmlFileOnDownloadOptionKey);
        }

        public static void SetOutputSmlFileOnDownload(bool value)
        {
            Set(RtEthernetApplicationLevelOptions, OutputSmlFileOnDownloadOptionKey, value);
        }

        #region helper methods for accessing application-level and project-level options

        internal static T Get<T>(IOptionKey options, string key)
        {
            // With no such subkey this returns default(T), false for bool; for a value type such
            // as bool the stored object must be exactly that type or the cast throws.
            return HasKey(options, key) ? (T)options[key] : default(T);
        }

        internal static T GetSection<T>(IOptionKey options, Guid section, string key)
        {
            // The section subkey is named by section.ToString(), the GUID's hyphenated hex form,
            // and its value is cast to IOptionKey.
            if (HasKey(options, section.ToString()))
            {
                var section_key = (IOptionKey)options[section.ToString()];
                if (section_key.HasSubKey(key))
                    return (T)section_key[key];
            }
            return default(T);
        }

        internal static void SetSection<T>(IOptionKey options, Guid section, string key, T value)
        {
            // A new section subkey gets the key created and set, then is stored back as the value
            // of options[section] so GetSection can later cast it to IOptionKey.
            if (!options.HasSubKey(section.ToString()))
            {
                var section_key = options.CreateSubKey(section.ToString());
                section_key.CreateSubKey(key);
                section_key[key] = value;
                options[section.ToString()] = section_key;
                return;
            }

            var existing_section_key = (IOptionKey)options[section.ToString()];
            // An existing section only gains the key when it is missing; its other keys are left
            // as they are.
            if (!existing_section_key.HasSubKey(key))
                existing_section_key.CreateSubKey(key);
            existing_section_key[key] = value;
        }

        internal static void Set<T>(IOptionKey options, string key, T value)
        {
            // The subkey is created first when missing and then assigned, so Set works whether or
            // not the key existed.
            if (!options.HasSubKey(key))
                options.CreateSubKey(key);

            options[key] = value;
        }

        internal static bool HasKey(IOptionKey options, string key)
        {
            return options.HasSubKey(key);
        }

        #endregion
    }
}
