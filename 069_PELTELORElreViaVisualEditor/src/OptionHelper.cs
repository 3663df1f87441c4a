/*
 * Stores the visualization editor's settings in the option storage. Project-wide ones go under a
 * subkey of the project root, and personal ones under the same subkey of the user root. Each
 * property reads through Get, which falls back to a default when no value of the property's type
 * is stored. Each setter writes straight into the key. Keys are looked up anew on every access, so
 * nothing is cached here and every read sees the storage's current value.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The visualization options: the project settings are kept with the project's options, the user's
	/// settings with the user's; a value never stored gives its default.
	/// </summary>
	internal static class OptionHelper
	{
		/// <summary>
		/// The subkey name shared by the project and the user roots; changing it would leave every
		/// stored setting behind under the old name.
		/// </summary>
		private const string KeyName = "{1E5B0C2A-7F43-4C8E-9D2B-6A0F3E71C5D4}";

		/// <summary>
		/// Evaluated on each access: the root key is fetched and CreateSubKey is called every time
		/// a project property is read or written, and UserKey below works the same way.
		/// </summary>
		private static IOptionKey ProjectKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(KeyName);

		private static IOptionKey UserKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(KeyName);

		/// <summary>
		/// A stored entry counts only if HasValue confirms it under the type asked for; then it is
		/// cast to T, otherwise the given default is returned.
		/// </summary>
		private static T Get<T>(IOptionKey key, string stName, T defaultValue) => key.HasValue(stName, typeof(T)) ? (T)key[stName] : defaultValue;

		/// <summary>
		/// Project settings: they use the project root, so each project keeps its own value.
		/// </summary>
		internal static string GlobalTextListFilePath { get => Get(ProjectKey, "GlobalTextListFilePath", string.Empty); set => ProjectKey["GlobalTextListFilePath"] = value; }
		internal static string GlobalVisuImageFilePath { get => Get(ProjectKey, "GlobalVisuImageFilePath", string.Empty); set => ProjectKey["GlobalVisuImageFilePath"] = value; }
		internal static bool GeneralPropertySupport { get => Get(ProjectKey, "GeneralPropertySupport", false); set => ProjectKey["GeneralPropertySupport"] = value; }
		internal static bool ImplicitChecksForVisualizationPOUs { get => Get(ProjectKey, "ImplicitChecksForVisualizationPOUs", false); set => ProjectKey["ImplicitChecksForVisualizationPOUs"] = value; }
		internal static bool ExtendedSettings { get => Get(ProjectKey, "ExtendedSettings", false); set => ProjectKey["ExtendedSettings"] = value; }

		/// <summary>
		/// User settings: kept in the user root, so the same value applies whichever project is
		/// open.
		/// </summary>
		internal static bool UseGroupHierarchy { get => Get(UserKey, "UseGroupHierarchy", false); set => UserKey["UseGroupHierarchy"] = value; }
		internal static bool UserDebugMode { get => Get(UserKey, "UserDebugMode", false); set => UserKey["UserDebugMode"] = value; }
		/// <summary>
		/// A value separate from the project's GlobalTextListFilePath; neither falls back to the
		/// other here, and the same holds for the image path below.
		/// </summary>
		internal static string UserGlobalTextListFilePath { get => Get(UserKey, "UserGlobalTextListFilePath", string.Empty); set => UserKey["UserGlobalTextListFilePath"] = value; }
		internal static string UserGlobalVisuImageFilePath { get => Get(UserKey, "UserGlobalVisuImageFilePath", string.Empty); set => UserKey["UserGlobalVisuImageFilePath"] = value; }
		internal static bool BestFit { get => Get(UserKey, "BestFit", false); set => UserKey["BestFit"] = value; }
		/// <summary>
		/// One of the two user settings that default to true (with AntialiasedDrawing); the other
		/// flags default to false.
		/// </summary>
		internal static bool ScaleTypeIsotropic { get => Get(UserKey, "ScaleTypeIsotropic", true); set => UserKey["ScaleTypeIsotropic"] = value; }
		internal static bool UseScalingOptionsForDialogs { get => Get(UserKey, "UseScalingOptionsForDialogs", false); set => UserKey["UseScalingOptionsForDialogs"] = value; }
		internal static bool AntialiasedDrawing { get => Get(UserKey, "AntialiasedDrawing", true); set => UserKey["AntialiasedDrawing"] = value; }
		internal static string StandardTextFile { get => Get(UserKey, "StandardTextFile", string.Empty); set => UserKey["StandardTextFile"] = value; }
		internal static bool UseToggleTapVariable { get => Get(UserKey, "UseToggleTapVariable", false); set => UserKey["UseToggleTapVariable"] = value; }
		internal static bool GridVisible { get => Get(UserKey, "GridVisible", false); set => UserKey["GridVisible"] = value; }
		internal static bool GridActive { get => Get(UserKey, "GridActive", false); set => UserKey["GridActive"] = value; }
		/// <summary>
		/// GridSize is read as int: never stored, it gives 10; once set to 20, it reads 20.
		/// </summary>
		internal static int GridSize { get => Get(UserKey, "GridSize", 10); set => UserKey["GridSize"] = value; }
		internal static bool ShowDeviceImageOffline { get => Get(UserKey, "ShowDeviceImageOffline", false); set => UserKey["ShowDeviceImageOffline"] = value; }
		internal static bool ShowDeviceImageOnline { get => Get(UserKey, "ShowDeviceImageOnline", false); set => UserKey["ShowDeviceImageOnline"] = value; }
		internal static bool ShowDeviceImageInTemplates { get => Get(UserKey, "ShowDeviceImageInTemplates", false); set => UserKey["ShowDeviceImageInTemplates"] = value; }
		internal static bool UseDeviceSetting { get => Get(UserKey, "UseDeviceSetting", false); set => UserKey["UseDeviceSetting"] = value; }
		internal static string DeviceInfo { get => Get(UserKey, "DeviceInfo", string.Empty); set => UserKey["DeviceInfo"] = value; }
		internal static bool DeriveDeviceAutomatically { get => Get(UserKey, "DeriveDeviceAutomatically", false); set => UserKey["DeriveDeviceAutomatically"] = value; }

		internal static string TagToolBoxTagConfiguration { get => Get(UserKey, "TagToolBoxTagConfiguration", string.Empty); set => UserKey["TagToolBoxTagConfiguration"] = value; }

		/// <summary>
		/// Zero when never stored.
		/// </summary>
		internal static int TagToolBoxZoomValue { get => Get(UserKey, "TagToolBoxZoomValue", 0); set => UserKey["TagToolBoxZoomValue"] = value; }

		/// <summary>
		/// An empty string when no filter was stored.
		/// </summary>
		internal static string PropertyViewCategoryFilter { get => Get(UserKey, "PropertyViewCategoryFilter", string.Empty); set => UserKey["PropertyViewCategoryFilter"] = value; }

		/// <summary>Whether keys go to the running visualization (online): kept in its own user key, which the browser online mode watches.</summary>
		internal static bool KeyboardUsageActive { get => Get(KeyboardKey, "KeyboardUsageActive", false); set => KeyboardKey["KeyboardUsageActive"] = value; }

		/// <summary>
		/// Sits beside the KeyName subkey under the user root, not inside it, so changing KeyName
		/// does not move this setting.
		/// </summary>
		private static IOptionKey KeyboardKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("{246001F4-279D-43AC-B241-948EB31120E1}");

		/// <summary>The user's options kept under the guid (e.g. a view's expanded nodes).</summary>
		internal static IOptionKey GetOptionKey(System.Guid persistenceGuid) => UserKey.CreateSubKey(persistenceGuid.ToString("B"));

		/// <summary>The interface editor's column widths the user chose (none: the editor's defaults).</summary>
		internal static int[] HierarchicalEditorColumnWidths { get => Get(UserKey, "HierarchicalEditorColumnWidths", new int[0]); set => UserKey["HierarchicalEditorColumnWidths"] = value; }

		/// <summary>The zoom factor the user last chose in the editor of the object, kept under the object's guid.</summary>
		internal static void SetZoomFactor(System.Guid objectGuid, float fZoomFactor) => UserKey.CreateSubKey("ZoomFactors")[objectGuid.ToString("B")] = fZoomFactor;
	}
}
