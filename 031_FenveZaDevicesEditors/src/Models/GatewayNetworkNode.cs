/*
 * Represents a gateway in the device network tree and runs two asynchronous operations against it.
 * The online-state probe connects to the gateway and disconnects at once, limited by the driver's
 * minimum ping interval, and records Online or Offline. The network scan fetches the gateway from
 * the online manager, connects, then enumerates devices. It passes each found device to the
 * caller's handler and completes a private IAsyncResult that EndNetworkScan consumes.
 * BeginNetworkScan sets the scan state fields, and EndNetworkScan or a failed synchronous start
 * clears them. A non-null scan gateway marks a running scan, so a second scan is refused.
 */
namespace FenveZa.Devices.Editors.Models
{
	using _3S.ElreVia.Core.Online;
	using FenveZa.Devices.Editors.Exceptions;
	using FenveZa.Devices.Editors.Properties;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Threading;
	using _3S.ElreVia.Core;
	using System.Linq;

	public class GatewayNetworkNode : NetworkNode
	{
		/// <summary>
		/// Non-null only while a scan runs; NetworkScanInProgress reads it, and the completion
		/// handlers compare AsyncState against it to drop late results.
		/// </summary>
		private IGateway _gatewayForEnumDevices = null;
		/// <summary>
		/// Device callbacks are accepted only when their async result equals this one.
		/// </summary>
		private IAsyncResult _asyncResForEnumDevices = null;
		private DeviceCallbackHandler _deviceCallback = null;
		private NetworkScanAsyncResult _networkScanAsyncResult = null;

		private GatewayInteraction _gatewayInteraction;
		
		private bool _bUpdatingOnlineState = false;
		/// <summary>
		/// Tick zero makes the first interval check pass, since the elapsed time is then very
		/// large.
		/// </summary>
		private DateTime _dtLastConnectComplete = new DateTime(0);

		public override string Name
		{
			get
			{
				return this.Gateway.Name;
			}
			set
			{
				this.Gateway.Name = value;
			}
		}

		public override string GetNodeAddress()
		{
			return this.Gateway.Name;
		}

		/// <summary>
		/// While scanning, a gateway named "GW1" shows as "GW1 (" + scanning label + ")".
		/// </summary>
		public override string TreeString
		{
			get
			{
				if (this.NetworkScanInProgress)
				{
					return this.Name + " (" + Resources.GWScanningLabel + ")";
				}
				else
				{
					return this.Name;
				}
			}
		}

		public override bool CanAddChildNode(NetworkNode node)
		{
			return node is DeviceNetworkNode;
		}

		public override void FillPropertyTable(IDictionary dictionary)
		{

		}

		public override NetworkNodeData GetNodeData()
		{
			// Passes TreeString for both text arguments, so the scanning suffix also appears in
			// the node data.
			return new NetworkNodeData(this.TreeString, this.TreeString, System.Drawing.FontStyle.Regular, this.ImageIndex, false, false);
		}

		/// <summary>
		/// Returns null without connecting if a probe is already running, if MinPingInterval is
		/// zero or negative, or if too little time has passed. For example, with an interval of 10,
		/// a probe 4 seconds after the last completion gives null. A thrown error becomes a
		/// ConnectFailedAsyncRes, which the end method maps to Offline.
		/// </summary>
		public override IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
		{
			try
			{
				if (!_bUpdatingOnlineState)
				{
					int minPingInterval = this.Gateway.Driver.MinPingInterval;
					if (minPingInterval > 0)
					{
						TimeSpan tsDiff = DateTime.Now.Subtract(_dtLastConnectComplete);
						if (tsDiff.TotalSeconds >= minPingInterval)
						{
							_bUpdatingOnlineState = true;
							return this.Gateway.BeginConnect(callback, state);
						}
					}
				}
				return null;
			}
			catch
			{
				return new ConnectFailedAsyncRes(state);
			}
		}

		/// <summary>
		/// Success means the connect completes; the connection is only a probe and is closed
		/// straight away. The finally block clears the busy flag and restarts the interval timer on
		/// every outcome.
		/// </summary>
		public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");

			try
			{
				if (asyncResult is ConnectFailedAsyncRes)
				{
					OnlineState = OnlineState.Offline;
				}
				else
				{
					this.Gateway.EndConnect(asyncResult);
					this.Gateway.Disconnect();

					OnlineState = OnlineState.Online;
				}
			}
			catch (Exception)
			{
				OnlineState = OnlineState.Offline;
			}
			finally
			{
				_bUpdatingOnlineState = false;
				_dtLastConnectComplete = DateTime.Now;
			}
			return OnlineState;
		}

		/// <summary>
		/// Every gateway node uses image 0.
		/// </summary>
		internal int ImageIndex
		{
			get
			{
				return 0;
			}
		}

		public override string NewName
		{
			get;
			set;
		} = String.Empty;

		public GatewayNetworkNode(IGateway gateway)
		{
			Gateway = gateway;
		}

		public IGateway Gateway
		{
			get;
		}

		public DeviceNetworkNode FindDevice(IDeviceAddress address)
		{
			// Cast throws if any child is not a DeviceNetworkNode. Children are searched in order,
			// and the first non-null match wins; with no children or no match the result is null.
			DeviceNetworkNode deviceNode = this._children.Cast<DeviceNetworkNode>()
				.Select(child => child.FindDevice(address))
				.FirstOrDefault(node => node != null);
			return deviceNode;
		}

		public DeviceNetworkNode FindClosestAncestor(IDeviceAddress addrNode)
		{
			// Same first-match search as FindDevice, delegating to each child's ancestor lookup.
			DeviceNetworkNode addrAncestorNode = this._children.Cast<DeviceNetworkNode>()
				.Select(node => node.FindClosestAncestor(addrNode))
				.FirstOrDefault(ancestor => ancestor != null);
			return addrAncestorNode;
		}

		public bool NetworkScanInProgress
		{
			get
			{
				return this._gatewayForEnumDevices != null;
			}
		}

		public IAsyncResult BeginNetworkScan(DeviceCallbackHandler deviceCallback, AsyncCallback callback, object state)
		{
			if (this.NetworkScanInProgress)
			{
				throw new GWNumRequestsException("Network scan in progress");
			}

			// The gateway is looked up again by GatewayGuid, and null means the online manager no
			// longer knows it.
			this._gatewayForEnumDevices = SystemInstances.OnlineMgr.GetGateway(this.Gateway.GatewayGuid);
			if (this._gatewayForEnumDevices == null)
			{
				throw new GWException(Resources.ErrorGwNotExisting);
			}

			try
			{
				this._networkScanAsyncResult = new NetworkScanAsyncResult(state, callback);
				this._gatewayInteraction = GatewayInteraction.ScanNetwork;
				// A synchronous completion is handled below, once _deviceCallback is assigned; an
				// asynchronous one may still run the callback first, which the null-conditional
				// invoke in DeviceCallback tolerates.
				IAsyncResult connectAsyncRes = this._gatewayForEnumDevices.BeginConnect(this.ConnectForNetworkScanComplete, this);
				
				// Assigned before the synchronous branch, so devices reported during that branch
				// reach the caller's handler.
				this._deviceCallback = deviceCallback;
				if (connectAsyncRes.CompletedSynchronously)
				{
					// The AsyncCallback passed to BeginConnect ignores synchronous completions, so
					// this call is the only one that handles them.
					this.ConnectForNetworkScanComplete(connectAsyncRes, true);
				}
				return this._networkScanAsyncResult;
			}
			catch
			{
				// Resetting the fields lets a later scan start after a failed one.
				this._gatewayForEnumDevices = null;
				this._deviceCallback = null;
				this._networkScanAsyncResult = null;
				throw;
			}
		}

		/// <summary>
		/// Ends the enumeration before disconnecting. It then rethrows any error recorded during
		/// the asynchronous phase, wrapped so the original is kept as the inner exception. The
		/// finally block clears all scan state whether or not it throws, which ends
		/// NetworkScanInProgress.
		/// </summary>
		public void EndNetworkScan(IAsyncResult asyncRes)
		{
			try
			{
				if (this._gatewayForEnumDevices != null)
				{
					if (this._asyncResForEnumDevices != null)
					{
						this._gatewayForEnumDevices.EndEnumDevices(this._asyncResForEnumDevices);
					}
					if (this._gatewayForEnumDevices.IsConnected)
					{
						this._gatewayForEnumDevices.Disconnect();
					}
				}
				Exception scanException = this._networkScanAsyncResult.ScanException;
				if (scanException != null)
				{
					throw new Exception(scanException.Message, scanException);
				}
				return;
			}
			catch (Exception)
			{
				if ((this._gatewayForEnumDevices != null) && this._gatewayForEnumDevices.IsConnected)
				{
					this._gatewayForEnumDevices.Disconnect();
				}
				throw;
			}
			finally
			{
				this._gatewayForEnumDevices = null;
				this._deviceCallback = null;
				this._asyncResForEnumDevices = null;
				this._networkScanAsyncResult = null;
			}
		}

		private void ConnectForNetworkScanComplete(IAsyncResult asyncResult)
		{
			if (asyncResult.CompletedSynchronously)
			{
				return;
			}
			this.ConnectForNetworkScanComplete(asyncResult, false);
		}

		private void ConnectForNetworkScanComplete(IAsyncResult asyncResult, bool bSynchronousCall)
		{
			// A scan already ended or reset leaves this null, so a late connect completion is
			// ignored.
			if ((this._gatewayForEnumDevices == null))
			{
				return;
			}

			try
			{
				this._gatewayForEnumDevices.EndConnect(asyncResult);
				// A node whose address is still unresolved is not enumerated; the scan result is
				// then completed at once without any devices.
				if (this._nodeResolverInfo != null && this._nodeResolverInfo.AddressString == AddressMode.UNRESOLVED_ADDRESS)
				{
					this._networkScanAsyncResult.SetComplete(bSynchronousCall, null);
					if (!bSynchronousCall)
					{
						try
						{
							this._networkScanAsyncResult.Callback?.Invoke(this._networkScanAsyncResult);
						}
						catch
						{
						}
					}
					return;
				}
				if (this._gatewayInteraction == GatewayInteraction.ScanNetwork)
				{
					// Passes the scan gateway as the async state; DeviceCallback and
					// EnumDevicesComplete check that state.
					this._asyncResForEnumDevices = this._gatewayForEnumDevices.BeginEnumDevices(this.DeviceCallback, this.EnumDevicesComplete, this._gatewayForEnumDevices);
				}
				if (this._asyncResForEnumDevices.CompletedSynchronously)
				{
					// A synchronous enumeration completes the scan here, marked as synchronous
					// when the connect also was.
					this._networkScanAsyncResult.SetComplete(bSynchronousCall, null);
				}
			}
			catch (Exception ex)
			{
				// On the synchronous path the error goes back through BeginNetworkScan, so the
				// state is cleared and the error rethrown. On the asynchronous path it is stored
				// in the result for EndNetworkScan and signalled through the caller's callback.
				if (bSynchronousCall)
				{
					if (this._gatewayForEnumDevices.IsConnected)
					{
						this._gatewayForEnumDevices.Disconnect();
					}
					this._gatewayForEnumDevices = null;
					this._deviceCallback = null;
					this._asyncResForEnumDevices = null;
					this._networkScanAsyncResult = null;
					throw;
				}
				try
				{
					this._networkScanAsyncResult.SetComplete(false, ex);
					this._networkScanAsyncResult.Callback?.Invoke(this._networkScanAsyncResult);
				}
				catch
				{
				}
			}
		}

		private void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
		{
			if (asyncRes.AsyncState != this._gatewayForEnumDevices)
			{
				return;
			}
			if (!Object.Equals(asyncRes, this._asyncResForEnumDevices))
			{
				return;
			}
			// Passes this gateway node along with each device description.
			this._deviceCallback?.Invoke(devDesc, this);
		}

		private void EnumDevicesComplete(IAsyncResult asyncRes)
		{
			if (asyncRes.AsyncState != this._gatewayForEnumDevices)
			{
				return;
			}
			// Completion is always marked asynchronous here. Exceptions from the caller's callback
			// are swallowed so they cannot disturb the gateway's completion thread.
			this._networkScanAsyncResult.SetComplete(false, null);
			try
			{
				this._networkScanAsyncResult.Callback?.Invoke(this._networkScanAsyncResult);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Completion object returned by BeginNetworkScan. SetComplete records the outcome and
		/// signals a manual-reset event that stays set, so waiters that arrive later also return at
		/// once.
		/// </summary>
		private class NetworkScanAsyncResult : IAsyncResult
		{
			private ManualResetEvent _waitHandle;

			public object AsyncState
			{
				get;
			}

			public bool CompletedSynchronously
			{
				get;
				private set;
			}

			public WaitHandle AsyncWaitHandle
			{
				get
				{
					return this._waitHandle;
				}
			}

			public bool IsCompleted
			{
				get;
				private set;
			}

			public NetworkScanAsyncResult(object state, AsyncCallback callback)
			{
				this.AsyncState = state;
				this.IsCompleted = false;
				this.CompletedSynchronously = false;
				this._waitHandle = new ManualResetEvent(false);
				this.Callback = callback;
			}

			/// <summary>
			/// The exception is stored before IsCompleted is set, so a reader that sees completion
			/// also sees the error.
			/// </summary>
			public void SetComplete(bool bSynchronous, Exception ex)
			{
				this.ScanException = ex;
				this.IsCompleted = true;
				this.CompletedSynchronously = bSynchronous;
				this._waitHandle.Set();
			}

			public AsyncCallback Callback
			{
				get;
			}

			public Exception ScanException
			{
				get;
				private set;
			}
		}
	}
}
