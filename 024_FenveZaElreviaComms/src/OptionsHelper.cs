using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace FenveZa.ElreVia.Comms
{
	/// <summary>
	/// Helper to access the user options plugin
	/// </summary>
	internal class OptionsHelper
	{
		/// <summary>
		/// Name of the stored value under the plugin's subkey in the user option root.
		/// </summary>
		private const string LastSelectedControllerTypeKey = "ControllerType";
		private const string SubKey = "{728AA98F-E98E-4510-A177-093CED769B3B}";

		/// <summary>
		/// Returns the root option key for the plugin.
		/// </summary>
		private static IOptionKey OptionKey => SystemInstances
				.OptionStorage.GetRootKey(OptionRoot.User)
				.CreateSubKey(SubKey);

		/// <summary>
		/// Returns a string representation of Motion Control Sequencer <see cref="SourceControllerType"/>.
		/// </summary>
		internal static string MCiSourceControllerTypeIdentifer => $"{typeof(SourceControllerType).FullName}.{Enum.GetName(typeof(SourceControllerType), SourceControllerType.MCi)}";

		/// <summary>
		/// Returns a string representation of project device <see cref="SourceControllerType"/>.
		/// </summary>
		internal static string ProjectSourceControllerTypeIdentifer => $"{typeof(SourceControllerType).FullName}.{Enum.GetName(typeof(SourceControllerType), SourceControllerType.ProjectDevice)}";

		/// <summary>
		/// Returns the last selected <see cref="SourceControllerType"/> to open a <see cref="ECMP4.HomePage.SourceForm"/>.
		/// </summary>
		internal static SourceControllerType LastSelectedControllerType
		{
			// A stored value of another type counts as absent and gives SourceControllerType.None.
			get => OptionKey.HasValue(LastSelectedControllerTypeKey, typeof(SourceControllerType)) ?
				(SourceControllerType)OptionKey[LastSelectedControllerTypeKey] : SourceControllerType.None;
			// CreateSubKey in OptionKey makes the key exist on first write.
			set => OptionKey[LastSelectedControllerTypeKey] = value;
		}
	}
}
