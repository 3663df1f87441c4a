/*
 * Keeps the three migration flags as boolean values under one fixed subkey of the project options
 * root. Each getter returns the stored value when one of type bool exists. Otherwise it writes the
 * default, which is false, and returns it. The control and the manager read these flags, and
 * writes go through SetProjectMigrationValue.
 */
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager.ProjectMigration
{
	internal class ProjectMigrationOptions
	{
		private static readonly string ProjectMigrationValuesOptionKeyStr = "{A1CB53E3-F5A3-4AAF-92F9-760649AD930A}";
		private const string AutoSFUpdateEnabledValue = "AutoStorageFormatUpdateEnabled";
		private const string AutoBackupEnabledValue = "AutoProjectBackupEnabled";
		private const string HideLossOfDataWarningsValue = "HideLossOfDataWarning";

		private const bool AutoSFUpdateEnabledDefault = false;
		private const bool AutoProjectBackupDefault = false;
		private const bool HideLossOfDataWarningsDefault = false;

		/// <summary>
		/// Resolved again on every access, and CreateSubKey runs each time. It yields null when
		/// option storage or the project root key is unavailable.
		/// </summary>
		private static IOptionKey ProjectMigrationValuesOptionKey
		{
			get
			{
				return SystemInstances.OptionStorage?.GetRootKey(OptionRoot.ProjectOptions)?.CreateSubKey(ProjectMigrationValuesOptionKeyStr);
			}
		}

		internal static bool EnableAutoStorageFormatUpdate
		{
			get
			{
				// A null key counts as having no value, so the default path runs.
				if (ProjectMigrationValuesOptionKey?.HasValue(AutoSFUpdateEnabledValue, typeof(bool)) ?? false)
					return (bool)ProjectMigrationValuesOptionKey[AutoSFUpdateEnabledValue];

				// When the key is null nothing is stored, the helper returns null, and the getter
				// falls back to false.
				bool? defaultValue = SetProjectMigrationValue(AutoSFUpdateEnabledValue, AutoSFUpdateEnabledDefault);
				return defaultValue.HasValue ? defaultValue.Value : false;
			}

			set { SetProjectMigrationValue(AutoSFUpdateEnabledValue, value); }
		}

		internal static bool EnableAutoProjectBackup
		{
			get
			{
				if (ProjectMigrationValuesOptionKey?.HasValue(AutoBackupEnabledValue, typeof(bool)) ?? false)
					return (bool)ProjectMigrationValuesOptionKey[AutoBackupEnabledValue];

				bool? defaultValue = SetProjectMigrationValue(AutoBackupEnabledValue, AutoProjectBackupDefault);
				return defaultValue.HasValue ? defaultValue.Value : false;
			}

			set { SetProjectMigrationValue(AutoBackupEnabledValue, value); }
		}

		internal static bool HideLossOfDataWarnings
		{
			get
			{
				if (ProjectMigrationValuesOptionKey?.HasValue(HideLossOfDataWarningsValue, typeof(bool)) ?? false)
					return (bool)ProjectMigrationValuesOptionKey[HideLossOfDataWarningsValue];

				bool? defaultValue = SetProjectMigrationValue(HideLossOfDataWarningsValue, HideLossOfDataWarningsDefault);				
				return defaultValue.HasValue ? defaultValue.Value : false;
			}

			set { SetProjectMigrationValue(HideLossOfDataWarningsValue, value); }
		}

		/// <summary>
		/// Returns the written value on success and null when there is no key. A setter therefore
		/// drops the value without any error when storage is missing.
		/// </summary>
		private static bool? SetProjectMigrationValue(string key, bool value)
		{
			if (ProjectMigrationValuesOptionKey != null)
			{
				ProjectMigrationValuesOptionKey[key] = value;
				return value;
			}
			else
			{
				return null;
			}
		}
	}
}
