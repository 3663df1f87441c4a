using System;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal static partial class Utilities
	{
		/// <summary>A frame element: one that shows other visualizations.</summary>
		internal static bool IsFrameElement(IVisualElem elem)
		{
			return elem != null && elem.IsFrame;
		}

		/// <summary>A group: an element that holds nested elements.</summary>
		internal static bool IsGroupElement(IVisualElem elem)
		{
			return (elem as IVisualElem5)?.NestedElements != null;
		}

		/// <summary>Whether the element type is installed in the visual element repository.</summary>
		internal static bool IsElementInstalled(string stTypeName)
		{
			return !string.IsNullOrEmpty(stTypeName) && APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName) != null;
		}

		/// <summary>The style of the visualization (the project's, or the one its visualization manager names).</summary>
		internal static IVisualizationStyle DeriveStyleCached(int nProjectHandle, Guid objectGuid)
		{
			return APEnvironment.CreateStyleUtilities().DeriveStyle(nProjectHandle, objectGuid, out string _);
		}
	}
}
