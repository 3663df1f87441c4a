/*
 * Handles storage format profile upgrades and downgrades, with flags for whether an update is
 * needed and which warnings, backups and automatic updates apply, and events around upgrades.
 */
using System;
using System.Collections;
using _3S.ElreVia.Core;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager
{
    public interface IStorageFormatManager
    {
        event EventHandler<StorageFormatUpgradeEventArgs> StorageFormatUpgrading;

        event EventHandler<StorageFormatUpgradeEventArgs> StorageFormatUpgraded;

        bool StorageFormatUpdateRequired { get; }

        bool HideLossOfDataWarnings { get; }

        bool AutoStorageFormatUpdateEnabled { get; }

        bool AutoProjectBackupEnabled { get; }

        void UpgradeStorageProfileNoPrompt();

        bool UpgradeStorageProfileWithUserPrompt(int projectHandle, Guid objectGuid);

        bool UpgradeStorageProfileWithUserPrompt();

        /// <summary>
        /// The two downgrade overloads take either a reference project or a version to compare
        /// against.
        /// </summary>
        bool DowngradeStorageProfilePrompt(IProject refProject, bool withPrompt);

        bool DowngradeStorageProfilePrompt(Version mcsVersion, bool withPrompt);

        void OverrideStorageFormatUpdateRequired(bool required);

        /// <summary>
        /// Unlike the StorageFormatUpdateRequired property, this also hands back the differences,
        /// in a non-generic IDictionary whose key and value types the signature leaves open.
        /// </summary>
        bool StorageFormatUpdateRequiredDetailed(IProject project, out IDictionary discrepancies);
    }
}
