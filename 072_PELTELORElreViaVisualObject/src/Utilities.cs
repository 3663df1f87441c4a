using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static class Utilities
	{
		/// <summary>Whether the element is an HTML5 control: its type is installed in the repository as one.</summary>
		internal static bool IsHtml5Control(IVisualElem elem) =>
			elem != null && !string.IsNullOrEmpty(elem.TypeName)
			&& APEnvironment.VisualElementRepository?.FindInstalledElement(elem.TypeName) is IHtml5VisualElementIdentification;

		/// <summary>
		/// Whether the visualization is used as a dialog. Which of the usages a visualization's property keeps make it a
		/// dialog is decided by code not in the repository, so none counts as one.
		/// </summary>
		internal static bool IsDialogVisualization(IMetaObject mo) => false;
	}
}
