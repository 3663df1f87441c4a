using System;
using System.Drawing;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A web visualization below the visual manager: its object and view settings.</summary>
	internal class WebVisuClientInfo
	{
		internal WebVisuClientInfo(int nProjectHandle, Guid gdClientObject, ICommonVisualizationClientViewSettings viewSettings)
		{
			ClientObjectProjectHandle = nProjectHandle;
			ClientObjectGuid = gdClientObject;
			ViewSettings = viewSettings;
		}

		internal int ClientObjectProjectHandle { get; }

		internal Guid ClientObjectGuid { get; }

		internal ICommonVisualizationClientViewSettings ViewSettings { get; }

		/// <summary>The client object's name.</summary>
		internal string ClientName => APEnvironment.ObjectMgr.GetMetaObjectStub(ClientObjectProjectHandle, ClientObjectGuid).Name;

		/// <summary>Whether the client is a web visualization of its own (not another client that stands in for one).</summary>
		internal virtual bool RealWebvisu => true;

		/// <summary>
		/// Whether the client is a web visualization's client: its files (webvisu.js and the others the browser loads)
		/// are in no file of the program, so the download reports it as not supported.
		/// </summary>
		internal bool ClientWebVisu => RealWebvisu;

		private IWebVisualizationViewSettings WebViewSettings => ViewSettings as IWebVisualizationViewSettings;

		/// <summary>The start page's file name the browser asks for.</summary>
		internal string HtmFileName => WebViewSettings?.HtmFileName;

		/// <summary>The visualization that logs a user in before the start visualization; empty for none.</summary>
		internal string LoginVisu => WebViewSettings?.LoginVisu;

		internal VisualClientSizeMode ClientSizeMode => WebViewSettings?.ClientSizeMode ?? VisualClientSizeMode.AutoDetect;

		/// <summary>The client's size, where its size mode gives one.</summary>
		internal Size ClientSize => WebViewSettings?.ClientSize ?? Size.Empty;
	}
}
