using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A target visualization that stands in as the web visualization client of the online mode's overlay (where the
	/// manager has no web visualization): its object and its view settings; no web visualization of its own.
	/// </summary>
	internal class TargetvisuAsWebvisuOnlineModeClient : WebVisuClientInfo
	{
		internal TargetvisuAsWebvisuOnlineModeClient(IMetaObjectStub mosTargetVisu)
			: base(mosTargetVisu.ProjectHandle, mosTargetVisu.ObjectGuid, (APEnvironment.ObjectMgr.GetObjectToRead(mosTargetVisu.ProjectHandle, mosTargetVisu.ObjectGuid).Object as ITargetVisualizationObject)?.ViewSettings)
		{
		}

		internal override bool RealWebvisu => false;
	}
}
