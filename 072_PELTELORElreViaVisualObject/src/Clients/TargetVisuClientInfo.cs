using System;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A target visualization below the visual manager: its object and view settings.</summary>
	internal class TargetVisuClientInfo
	{
		internal TargetVisuClientInfo(Guid gdClientObject, ITargetVisualizationViewSettings viewSettings)
		{
			ClientObjectGuid = gdClientObject;
			ViewSettings = viewSettings;
		}

		internal Guid ClientObjectGuid { get; }

		internal ITargetVisualizationViewSettings ViewSettings { get; }
	}
}
