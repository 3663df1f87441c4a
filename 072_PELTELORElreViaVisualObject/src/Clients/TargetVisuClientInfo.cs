using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A target visualization below the visual manager: its object and view settings.</summary>
	internal class TargetVisuClientInfo
	{
		internal TargetVisuClientInfo(int nProjectHandle, Guid gdClientObject, ITargetVisualizationViewSettings viewSettings)
		{
			ClientObjectProjectHandle = nProjectHandle;
			ClientObjectGuid = gdClientObject;
			ViewSettings = viewSettings;
		}

		internal int ClientObjectProjectHandle { get; }

		internal Guid ClientObjectGuid { get; }

		internal ITargetVisualizationViewSettings ViewSettings { get; }

		/// <summary>The client's object in the project.</summary>
		internal IMetaObjectStub MetaObjectStub => APEnvironment.ObjectMgr.GetMetaObjectStub(ClientObjectProjectHandle, ClientObjectGuid);
	}
}
