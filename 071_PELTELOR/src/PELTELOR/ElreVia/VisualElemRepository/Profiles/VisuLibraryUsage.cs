using System.ComponentModel.Design;
using System.Windows.Forms;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Compiler;   (a host namespace that no part in the build has; this file takes nothing from it)
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Controls;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using _3S.ElreVia.ProjectInfoObject;
// using _3S.ElreVia.TargetSettings;   (as above)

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
