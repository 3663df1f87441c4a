using System.ComponentModel.Design;
using System.Windows.Forms;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Compiler;   (a host namespace that no part in the build has; this file takes nothing from it)
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Controls;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;
using _3S.ElreVia.ProjectInfoObject;
// using _3S.ElreVia.TargetSettings;   (as above)
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

using PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates;
// using _3S.ElreVia.External;   (as above)

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// Designates the type we're dealing with.
	/// </summary>
	public enum ProfileSwitchUpdaterType
	{
		/// <summary>
		/// Updating a profile for visualizations.
		/// </summary>
		UpdateVisualization,
		/// <summary>
		/// Updating a profile for libraries.
		/// </summary>
		UpdateLibraries,
	}
}
