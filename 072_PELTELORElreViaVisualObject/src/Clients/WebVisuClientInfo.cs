using System;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A web visualization below the visual manager: its object and view settings.</summary>
	internal class WebVisuClientInfo
	{
		internal WebVisuClientInfo(Guid gdClientObject, ICommonVisualizationClientViewSettings viewSettings)
		{
			ClientObjectGuid = gdClientObject;
			ViewSettings = viewSettings;
		}

		internal Guid ClientObjectGuid { get; }

		internal ICommonVisualizationClientViewSettings ViewSettings { get; }
	}
}
