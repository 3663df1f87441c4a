using System.ComponentModel.Design;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// How a library takes part in providing visual elements; None means it provides none.
	/// </summary>
	public enum VisuLibraryUsage
	{
		None,
		/// <summary>
		/// Overrides all built-in visu elements, along with old code view element.
		/// </summary>
		MainElementLibrary,
		ElementLibrary,
		AdditionalLibrary,
		PlaceholderReplacementLibrary,
	}
}
