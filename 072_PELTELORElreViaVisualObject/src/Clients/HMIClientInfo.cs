using System;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A remote target visualization (a display of another device) below the visual manager.</summary>
	internal class HMIClientInfo
	{
		internal HMIClientInfo(Guid gdClientObject, ICommonVisualizationClientViewSettings viewSettings)
		{
			ClientObjectGuid = gdClientObject;
			ViewSettings = viewSettings;
		}

		internal Guid ClientObjectGuid { get; }

		internal ICommonVisualizationClientViewSettings ViewSettings { get; }

		/// <summary>The visualization the remote display starts with.</summary>
		internal string StartVisu => ViewSettings?.StartVisu;
	}
}
