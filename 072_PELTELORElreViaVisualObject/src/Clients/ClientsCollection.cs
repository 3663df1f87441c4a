using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The clients below a visual manager, by kind (target, web and remote target visualizations), with the view
	/// settings each was stored with; written from its callers.
	/// </summary>
	internal class ClientsCollection
	{
		private readonly List<TargetVisuClientInfo> _targetVisus = new List<TargetVisuClientInfo>();
		private readonly List<WebVisuClientInfo> _webVisus = new List<WebVisuClientInfo>();
		private readonly List<HMIClientInfo> _remoteTargetVisus = new List<HMIClientInfo>();

		internal ClientsCollection(int nProjectHandle, Guid gdVisualManager)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisualManager);
			foreach (Guid gdChild in mos.SubObjectGuids)
			{
				IObject client = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdChild).Object;
				if (client is ITargetVisualizationObject)
					_targetVisus.Add(new TargetVisuClientInfo(nProjectHandle, gdChild, ((ITargetVisualizationObject)client).ViewSettings));
				else if (client is IWebVisualizationObject)
					_webVisus.Add(new WebVisuClientInfo(nProjectHandle, gdChild, ((IWebVisualizationObject)client).ViewSettings));
				// The remote target client (RemoteTargetVisualizationClientObject) stores no view settings here: it
				// names no start visualization of its own, so it is in none of the lists.
			}
		}

		internal IList<TargetVisuClientInfo> GetTargetVisus() => _targetVisus;

		internal IList<WebVisuClientInfo> GetWebVisus() => _webVisus;

		internal IList<HMIClientInfo> GetRemoteTargetVisus() => _remoteTargetVisus;

		internal bool ContainsTargetvisu => _targetVisus.Count > 0;

		internal bool ContainsWebvisu => _webVisus.Count > 0;

		/// <summary>Whether a client on the PLC (a target or web visualization) shows the visualizations, so that their files are downloaded.</summary>
		internal bool AnyRequiresFilesDownload => ContainsTargetvisu || ContainsWebvisu;
	}
}
