/*
 * Read-only data for one boot application download: download event, gateway, device address,
 * project and application, target server, PLC identity and server PLC record.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IBootAppDownloadInfo
	{
		OnlineDownloadEventArgs3 EventArgs { get; }
		IGateway Gateway { get; }
		IDeviceAddress Address { get; }
		IProject Project { get; }
		string BuildChecksum { get; }
		Uri ServerUrl { get; }
		IMetaObjectStub Application { get; }
		long PlcId { get; }
		Guid AppGuid { get; }
		InstalledPLCModelBinding PlcInfoFromServer { get; }
	}
}
