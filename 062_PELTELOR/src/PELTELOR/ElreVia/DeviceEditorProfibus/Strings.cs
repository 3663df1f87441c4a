/*
 * Looks up the plug-in's texts by key in the resources bound to this class: each property fetches
 * one fixed key, and GsdError builds its key from a fault id.
 */
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The texts of the plug-in (Strings.resx).
	/// </summary>
	internal class Strings
	{
		internal static readonly ResourceManager ResourceManager = new ResourceManager(typeof(Strings));

		internal static string GsdWarning_DefaultNotAllowed { get { return ResourceManager.GetString("GsdWarning_DefaultNotAllowed"); } }
		internal static string GsdWarning_UnknownPrmRef { get { return ResourceManager.GetString("GsdWarning_UnknownPrmRef"); } }
		internal static string GsdWarning_UnknownPrmText { get { return ResourceManager.GetString("GsdWarning_UnknownPrmText"); } }
		internal static string GsdError_Line { get { return ResourceManager.GetString("GsdError_Line"); } }
		internal static string GsdImported { get { return ResourceManager.GetString("GsdImported"); } }

		/// <summary>The text of the fault, "GsdError_" and its name.</summary>
		internal static string GsdError(GsdErrorID id)
		{
			// The key is "GsdError_" plus the enum member's name. A value with no named member
			// turns into its number instead. ResourceManager.GetString gives null when no resource
			// has that key.
			return ResourceManager.GetString("GsdError_" + id);
		}
	}
}
