using System;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.VisualElem;

namespace VisuUtilities
{
	/// <summary>Whether an image property's static id names no image that the object's image pools hold.</summary>
	internal static class StaticImageCheckUtils
	{
		internal static bool ShouldAddWarning(int nProjectHandle, Guid objectGuid, IBasicTypeNode node, IImagePoolSearcher2 searcher)
		{
			// An empty property shows no image, which is no fault.
			string stId = node.Value as string;
			if (string.IsNullOrEmpty(stId))
				return false;
			searcher.Initialize(nProjectHandle, objectGuid, false);
			searcher.LookInGlobalImagePool = true;
			searcher.LookInLibraries = true;
			return searcher.SearchForImagePool(stId) == null;
		}
	}
}
