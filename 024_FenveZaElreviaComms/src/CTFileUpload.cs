/*
 * Runs one file transfer from an online device through the Begin/End pattern of IFileUpload2,
 * writing into a stream the caller supplies. BeginUpload creates an UploadAsyncHandler, subscribes
 * to the online service's FileUploadDone event, calls UploadFile and signals the handler before
 * returning. EndUpload takes that handler, unsubscribes, rethrows any recorded failure, waits and
 * disposes. Unlike the download class it makes no Connect or Disconnect call of its own. The
 * handler lives in _fspAsyncHandler, which the event callback shares.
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
	/// Implements part of <see cref="IFileUpload2"/>
	/// </summary>
	public class CTFileUpload : IFileUpload2
	{
		/// <summary>
		/// Same shape as the download handler, with two differences: Exception is a plain property,
		/// so a later assignment replaces an earlier failure, and IsCompleted does not allow for a
		/// disposed handle.
		/// </summary>
		private class UploadAsyncHandler : IAsyncResult
		{
			private  AsyncCallback _callback;
			private  object _state;
			private bool _bCompletedSynchronously = false;

			private System.Threading.ManualResetEvent _waitHandle;
			public UploadAsyncHandler(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new System.Threading.ManualResetEvent(false);
			}
			public bool Cancel { get; set; }
			public ulong Position { get; set; }
			public UploadProgress Progress { get; set; }
			public IAsyncResult UploadAsyncResult { get; set; }
			public ulong Size { get; set; }
			public uint Bytes { get; set; }
			public ulong RemainingBytes
			{
				get {
					// Unsigned: Size 100 and Position 30 give 70, while a Position above Size
					// wraps around instead of going negative.
					return Size - Position;
				}
			}
			public bool Identical { get; set; }
			public bool Continue { get; set; }
			public System.Exception Exception { get; set; }
			public bool SetCompletedSynchronously
			{
				set {
					_waitHandle.Set();
					_bCompletedSynchronously = value;
				}
			}
			/// <summary>
			/// Sets the event first so a callback that calls EndUpload does not block; exceptions
			/// from the callback are swallowed.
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
				// Reads the event directly; after Dispose the field is null, so this getter then
				// throws NullReferenceException.
				get { return _waitHandle.WaitOne(0, false); }
			}
			#endregion
		}

		//  object that interacts with the IServiceDevice
		private readonly IOnlineDevice4 _onlineDevice = null;

		//  empty file to be filled, taken from the parent device object
		private readonly Stream _file = null;

		//  file name of the file to be downloaded
		private readonly string _stTargetFileName = null;

		//  handler for internal (async) behavior
		private UploadAsyncHandler _fspAsyncHandler = null;

		///<summary>Standard constructor, creates an instance with the attributes described above.</summary>
		public CTFileUpload(Stream file, string stTargetFileName, IOnlineDevice4 onlineDevice)
		{
			// Only stores the arguments; no device or gateway lookup happens here.
			_onlineDevice= onlineDevice;
			_file = file;
			_stTargetFileName = stTargetFileName;
		}
		/// <summary>Returns the progress of the current upload.</summary>
		/// <param name="asRes">handle to the current upload</param>
		/// <param name="state">current progress state of the upload</param>
		/// <param name="lBytesSent">number of bytes sent within the upload</param>
		/// <param name="lBytesTotal">total number of bytes to be sent</param>
		public void GetProgress(System.IAsyncResult asRes, out UploadProgress state, out long lBytesSent, out long lBytesTotal)
		{
			// A direct cast raises InvalidCastException for another result type; state is always
			// Idle and bytes sent 0, and the total is Size, which starts at 0.
			UploadAsyncHandler pUploadAsyncHandler = (UploadAsyncHandler)asRes;
			state = UploadProgress.Idle;
			lBytesSent = 0;
			lBytesTotal = (long)pUploadAsyncHandler.Size;
		}

		#region IFileUpload2 Members

		public IAsyncResult BeginUpload(bool bForceOverwrite, AsyncCallback callback, object state)
		{
			// Replacing the shared handler means OnFileUploadDone afterwards sees only the newest
			// upload.
			_fspAsyncHandler = new UploadAsyncHandler(callback, state);
			try
			{
				_fspAsyncHandler.Progress = UploadProgress.Idle;

				if (!_fspAsyncHandler.Cancel)
				{
					DupOnlineServices.GetOnlineService(_onlineDevice).FileUploadDone += new FileUploadDoneEventHandler(this.OnFileUploadDone);

					// On a false return the failure is recorded and the handle set; Complete still
					// runs below, so in every path the callback fires before this method returns.
					if (!DupOnlineServices.GetOnlineService(_onlineDevice).UploadFile(_file, _stTargetFileName))
					{
						_fspAsyncHandler.Exception = new Exception(Resources.FileUploadFailed);
						_fspAsyncHandler.SetCompletedSynchronously = true;
					}
					_fspAsyncHandler.Complete();
				}
				else
				{
					_fspAsyncHandler.Exception = new Exception(Resources.UploadCancel);
					_fspAsyncHandler.Complete();
				}
			}
			catch (Exception ex)
			{
				// Wraps any exception as the localized failure text plus the original message
				// only.
				_fspAsyncHandler.Exception = new Exception(Resources.FileUploadFailed + " " + ex.Message);
				_fspAsyncHandler.SetCompletedSynchronously = true;
				_fspAsyncHandler.Complete();
			}
			return _fspAsyncHandler;
		}
		/// <summary>Cancels the current upload.</summary>
		/// <param name="result">Handle to the current upload</param>
		public void CancelUpload(IAsyncResult result)
		{
			try
			{
				// A result of another type yields null; the exception that follows, like any from
				// the service, is swallowed.
				UploadAsyncHandler asRes = result as UploadAsyncHandler;
				asRes.Cancel = true;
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
		/// <summary>Ends the current upload. Blocks until finished.</summary>
		/// <param name="result">Handle to the current upload</param>
		public void EndUpload(IAsyncResult result)
		{
			// Detached before the argument checks, so it happens even when they throw; a fresh
			// delegate with the same target and method matches the subscribed one.
			DupOnlineServices.GetOnlineService(_onlineDevice).FileUploadDone -= new FileUploadDoneEventHandler(this.OnFileUploadDone);

			if (result == null)
				throw new ArgumentNullException(string.Format("AsyncResult == null"));

			UploadAsyncHandler pUploadAsyncHandler =  result as UploadAsyncHandler;
			if (pUploadAsyncHandler == null)
				throw new ArgumentException(string.Format("IAsyncResult == null)"));

			// Rethrown before Dispose, so a failed upload leaves the event open after this call.
			if (pUploadAsyncHandler.Exception != null)
				throw pUploadAsyncHandler.Exception;

			pUploadAsyncHandler.Validate();
			pUploadAsyncHandler.AsyncWaitHandle.WaitOne();

			pUploadAsyncHandler.Dispose();
		}

		#endregion

		private void OnFileUploadDone()
		{
			// Skips completion when the event is already signalled, so a late done event does not
			// run the callback a second time.
			if (_fspAsyncHandler.IsCompleted == false)
			{
				_fspAsyncHandler.Complete();
			}
		}
	}
}
