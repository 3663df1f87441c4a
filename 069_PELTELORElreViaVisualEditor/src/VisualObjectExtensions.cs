using System;
using System.Collections;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal static class VisualObjectExtensions
	{
		/// <summary>The visualization's elements with the groups' elements among them (the host's flat list); the list as it is where it cannot be made flat.</summary>
		internal static IEnumerable GetElementListFlatIfPossible(this IVisualObject vo)
		{
			if (vo == null)
				throw new ArgumentNullException(nameof(vo));
			try
			{
				IFlatVisualElementList flat = APEnvironment.CreateFlatVisualElementWrapper();
				flat.Initialize(vo.VisualElemList);
				return flat;
			}
			catch (Exception)
			{
				return vo.VisualElemList;
			}
		}
	}
}
