using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The visualization options that the elements read, kept in the same option key as the visual
	/// editor's (the user's debug mode); a value never stored gives its default.
	/// </summary>
	internal static class OptionHelper
	{
		private const string KeyName = "{1E5B0C2A-7F43-4C8E-9D2B-6A0F3E71C5D4}";

		private static IOptionKey UserKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(KeyName);

		private static IOptionKey ProjectKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(KeyName);

		/// <summary>The project's visualizations support properties (the visual editor's project setting).</summary>
		internal static bool GeneralPropertySupport => ProjectKey.HasValue("GeneralPropertySupport", typeof(bool)) && (bool)ProjectKey["GeneralPropertySupport"];

		/// <summary>The property tree shows an element's debugging information.</summary>
		internal static bool DebugMode => UserKey.HasValue("UserDebugMode", typeof(bool)) && (bool)UserKey["UserDebugMode"];
	}
}
