using System.ComponentModel.Design;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

using PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates;
using PELTELOR.ElreVia.External;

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
