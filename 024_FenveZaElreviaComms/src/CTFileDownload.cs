/*
 * Runs one file transfer to an online device through the Begin/End pattern of IFileDownload2. The
 * constructor resolves the device address and the gateway's driver parameters once. BeginDownload
 * connects through the device's online service, subscribes to its FileDownloadDone event, starts
 * DownloadFile and signals a fresh DownloadAsyncHandler before returning. EndDownload must then
 * get that handler: it unsubscribes, disconnects, rethrows any recorded failure, waits on the
 * handle and disposes it. The handler sits in _fspAsyncHandler, which the event callback and each
 * new BeginDownload share, so an instance tracks one transfer at a time.
 */
using System;
using FenveZa.ElreVia.Comms;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using FenveZa.ElreVia.Comms.Properties;

namespace FenveZa.Elrevia.Comms
{
	/// <summary>
	/// Implements part of <see cref="IFileDownload2"/>
	/// </summary>
	public class CTFileDownload : IFileDownload2
	{
		/// <summary>
		/// Carries the state of one transfer: a ManualResetEvent that starts unsignalled, the
		/// caller's callback and state, and the first failure. Setting the event marks completion;
		/// Dispose closes and nulls it, after which Validate throws and IsCompleted reports true.
		/// </summary>
		private class DownloadAsyncHandler : IAsyncResult
		{
			private  AsyncCallback _callback;
			private  object _state;
			private bool _bCompletedSynchronously = false;
			private  Exception _ex;
			private ulong _ulSize = 0;

			private System.Threading.ManualResetEvent _waitHandle;
			public DownloadProgress Progress { get; set; }
			public DownloadAsyncHandler(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new System.Threading.ManualResetEvent(false);
			}
			public bool Cancel { get; set; }
			public System.IAsyncResult DownloadAsyncResult { get; set; }
			public ulong Size
			{
				get {
					return _ulSize;
				}
				set {
					_ulSize = value;
				}
			}
			public uint Bytes { get; set; }
			public ulong RemainingBytes
			{
				get {
					// Unsigned subtraction: Size 100 and Position 40 give 60, but a Position of
					// 120 would wrap to a huge value instead of going negative.
					return _ulSize - this.Position;
				}
			}
			public bool Identical { get; set; }
			public ulong Position { get; set; }
			public bool Continue { get; set; }
			public System.Exception Exception { 
				get { 
					return _ex; 
				}
				set
				{
					// Only the first assigned exception is kept, so a later failure cannot replace
					// the cause that EndDownload rethrows.
					if (_ex == null)
						_ex = value;
				}
			}
			public bool SetCompletedSynchronously
			{
				set {
					_waitHandle.Set();
					_bCompletedSynchronously = value;
				}
			}
			/// <summary>
			/// Signals the event before invoking the callback, so a callback that calls EndDownload
			/// does not block on WaitOne; any exception the callback throws is swallowed here.
			/// </summary>
			public void Complete()
			{
				try
				{
					_waitHandle.Set();

					if (_callback != null)
						_callback(this);
				}
				catch
				{
				}
			}
			public void Dispose()
			{
				if (_waitHandle != null)
				{
					_waitHandle.Close();
					_waitHandle = null;
					_state = null;
					_callback = null;
				}
			}
			public void Validate()
			{
				if (_waitHandle == null)
					throw new System.InvalidOperationException();
			}
			#region IAsyncResult
			public object AsyncState
			{
				get { return _state; }
			}

			public bool CompletedSynchronously
			{ 
				get { return _bCompletedSynchronously; }
			}

			public System.Threading.ManualResetEvent AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get { return this.AsyncWaitHandle; }
			}

			public bool IsCompleted
			{
				// A disposed handler (null event) counts as completed; otherwise the zero timeout
				// polls the event without blocking.
				get { return _waitHandle == null || _waitHandle.WaitOne(0, false); }
			}
			#endregion
		}

		//  object that interacts with the IDownload
		private readonly IOnlineDevice4 _onlineDevice = null;

		//  file to be downloaded
		private readonly Stream _file = null;

		//  file name of the downloaded file
		private readonly string _stTargetFileName = null;

		//  handler for internal (async) behavior
		private DownloadAsyncHandler _fspAsyncHandler = null;

		private readonly IGatewayParams _gatewayParameters;
		private readonly IDeviceAddress _deviceAddress;

		public CTFileDownload(Stream file, string stTargetFileName, IOnlineDevice4 onlineDevice)
		{
			_onlineDevice = onlineDevice;
			_file = file;
			_stTargetFileName = stTargetFileName;
			// The address and gateway parameters captured here are reused for every Connect and
			// Disconnect, so later changes to the device's gateway are not picked up.
			_deviceAddress = _onlineDevice.GetDeviceAddressInUse();
			var gtw = SystemInstances.OnlineMgr.GetGateway(_onlineDevice.GetGatewayInUse());
			_gatewayParameters = gtw.DriverParameters;
		}
		/// <summary>Returns the progress of the current download.</summary>
		/// <param name="asRes">handle to the current download</param>
		/// <param name="state">current progress state of the download</param>
		/// <param name="lBytesSent">number of bytes sent within the download</param>
		/// <param name="lBytesTotal">total number of bytes to be sent</param>
		public void GetProgress(System.IAsyncResult asRes, out DownloadProgress state, out long lBytesSent, out long lBytesTotal)
		{
			// A direct cast, so a result of another type raises InvalidCastException. It reports
			// Idle and zero bytes sent whatever the transfer state; the total is the handler's
			// Size, which starts at 0.
			DownloadAsyncHandler pDownloadAsyncHandler = (DownloadAsyncHandler)asRes;
			state = DownloadProgress.Idle;
			lBytesSent = 0;
			lBytesTotal = (long)pDownloadAsyncHandler.Size;
		}

		#region IFileDownload2 Members

		public IAsyncResult BeginDownload(bool bForceOverwrite, AsyncCallback callback, object state)
		{
			// Each call replaces the shared handler, so OnFileDownloadDone afterwards acts only on
			// the newest transfer.
			_fspAsyncHandler = new DownloadAsyncHandler(callback, state);
			try
			{
				_fspAsyncHandler.Progress = DownloadProgress.Idle;
				if (!_fspAsyncHandler.Cancel)
				{
					DupOnlineServices.GetOnlineService(_onlineDevice).Connect(_gatewayParameters, _deviceAddress);
					DupOnlineServices.GetOnlineService(_onlineDevice).FileDownloadDone += new FileDownloadDoneEventHandler(this.OnFileDownloadDone);
					// A false return records the failure and sets the handle; Complete below still
					// runs, so on success and failure alike the callback fires before this method
					// returns.
					if (!DupOnlineServices.GetOnlineService(_onlineDevice).DownloadFile(_file, _stTargetFileName))
					{
						_fspAsyncHandler.Exception = new Exception(Resources.FileDownloadFailed);
						_fspAsyncHandler.SetCompletedSynchronously = true;
					}
					_fspAsyncHandler.Complete();
				}
				else
				{
					_fspAsyncHandler.Exception = new Exception(Resources.DownloadCancel);
					_fspAsyncHandler.Complete();
				}
			}
			catch (Exception ex)
			{
				// Any exception from connecting or starting the transfer is wrapped as the
				// localized failure text plus the original message; the original exception is not
				// attached as an inner exception.
				_fspAsyncHandler.Exception = new Exception(Resources.FileDownloadFailed + " " + ex.Message);
				_fspAsyncHandler.SetCompletedSynchronously = true;
				_fspAsyncHandler.Complete();
			}
			return _fspAsyncHandler;
		}
		/// <summary>Cancels the current download.</summary>
		/// <param name="result">Handle to the current download</param>
		public void CancelDownload(IAsyncResult result)
		{
			try
			{
				// A result of another type becomes null, and the NullReferenceException that
				// follows is swallowed by the empty catch, as is any error from the service.
				DownloadAsyncHandler asRes = result as DownloadAsyncHandler;
				asRes.Cancel = true;
				var gateway = SystemInstances.OnlineMgr.GetGateway(_onlineDevice.GetGatewayInUse());
				DupOnlineServices.GetOnlineService(_onlineDevice).CancelFileUpload();

				if (!asRes.IsCompleted)
				{
					asRes.Complete();
				}
			}
			catch
			{
			}
		}
		/// <summary>Ends the current download. Blocks until finished.</summary>
		/// <param name="result">Handle to the current download</param>
		public void EndDownload(IAsyncResult result)
		{
			// Unsubscribing with a new delegate works because delegates with the same target and
			// method compare equal. The event is detached and the device disconnected before the
			// argument checks, so both happen even when a check throws.
			DupOnlineServices.GetOnlineService(_onlineDevice).FileDownloadDone -= new FileDownloadDoneEventHandler(this.OnFileDownloadDone);
			DupOnlineServices.GetOnlineService(_onlineDevice).DisconnectFromDevice(_deviceAddress);

			if (result == null)
				throw new ArgumentNullException(string.Format("AsyncResult == null"));

			DownloadAsyncHandler pDownloadAsyncHandler = result as DownloadAsyncHandler;
			if (pDownloadAsyncHandler == null)
				throw new ArgumentException(string.Format("IAsyncResult == null)"));

			// The stored failure is rethrown before the wait and before Dispose, so in that case
			// this call does not close the handler's event.
			if (pDownloadAsyncHandler.Exception != null)
				throw pDownloadAsyncHandler.Exception;

			pDownloadAsyncHandler.Validate();
			pDownloadAsyncHandler.AsyncWaitHandle.WaitOne();

			pDownloadAsyncHandler.Dispose();
		}
		#endregion

		private void OnFileDownloadDone()
		{
			// Completes only when the event is not yet set, so a done event that arrives after
			// BeginDownload has signalled does not invoke the callback again.
			if (_fspAsyncHandler.IsCompleted == false)
			{
				_fspAsyncHandler.Complete();
			}
		}
	}
}
