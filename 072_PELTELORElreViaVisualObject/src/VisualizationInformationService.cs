using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>What the visualizations of an application are shown in (target, web, HMI, internal).</summary>
	[TypeGuid("{49F2B3A1-AD8B-4404-9A1C-70F48F1C17B0}")]
	public class VisualizationInformationService : IVisualInformationService2
	{
		public EDisplayVariant GetCurrentDisplayVariants(int nProjectHandle, Guid applicationGuid) =>
			VisualModeUtilities.GetDisplayVariants(nProjectHandle, applicationGuid);
	}
}
