/*
 * Reads a status file from a drive by polling over a PollingCommsUser until bytes arrive or a time
 * limit passes. The constructor starts the comms user, and GetStatusFileResult then calls ReadFile
 * repeatedly. After that it stops and disposes the user, so each instance supports only one
 * GetStatusFileResult call. Progress is logged through the shared cyclic message service.
 */
using System;
using System.Threading;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using FenveZa.OfflineCyclicData.Messages;

namespace FenveZa.OfflineCyclicData.Files;

	internal class StatusFileReader
	{
		private PollingCommsUser _user;

		ICyclicMessageService Msg
		{
			get { return CyclicSysInstances.MessageService; }
		}

		/// <summary>
		/// Throws if the comms user fails to start, so a constructed reader always has a running
		/// _user.
		/// </summary>
		internal StatusFileReader(ISmlFileSettings settings, Protocol protocol, CommsAddress address ) 
		{
			Settings = settings;
			Address = address;

			_user = new PollingCommsUser();
			// The timeout is changed on the static PollingCommsUser settings, not on _user itself.
			var timeouts = PollingCommsUser.Timeouts();
			timeouts.DefaultTimeout = ExternalTimeoutValues.DriveConnectionTimeout;
			PollingCommsUser.SetTimeouts(timeouts);
			
			var status = _user.Go(protocol);
			if (status != T_STATUS.T_STATUS_NOERROR)
			{
				throw new Exception("Error initialising the polling comms user");
			}
		}

		CommsAddress Address
		{
			get; set;
		}

		ISmlFileSettings Settings
		{
			get; set;
		}

		/// <summary>
		/// Every attempt sleeps PollRateMs before ReadFile, and the time limit is checked only
		/// after a failed read, so at least one read happens even when TimeoutMs is 0. With
		/// PollRateMs 500 and TimeoutMs 2000, there are about four or five reads before null is
		/// returned.
		/// </summary>
		internal byte[] GetStatusFileResult()
		{
			Msg.LogEnhanced(Guid.Empty, "Status file monitor started");
			DateTime initialTime = DateTime.Now;
			bool doPoll = true;
			byte[] result = null;
			do
			{
				if (doPoll)
				{
					// to give the drive sufficient time to write the status file
					System.Threading.Thread.Sleep(Settings.PollRateMs);
					result = ReadFile();
					if (result != null)
					{
						break;
					}
				}

				if (initialTime.AddMilliseconds(Settings.TimeoutMs) < DateTime.Now)
				{
					doPoll = false;
				}
             
			} while (doPoll);

			Msg.LogEnhanced(Guid.Empty, "Status file monitor ended");

			// After this point _user is null, so calling this method or ReadFile again on the same
			// instance is not possible.
			_user.Stop();
			_user.Dispose();
			_user = null;

			return result;
		}

		/// <summary>
		/// Returns null when sending the request fails, when the response is not a
		/// FileReadBytesMessageResponse, or when the status is not NOERROR.
		/// </summary>
		byte[]  ReadFile()
		{
			Msg.LogEnhanced(Guid.Empty, "Status file monitor read...");

			FileReadBytesMessageRequest request = new FileReadBytesMessageRequest()
			{
				TargetFileName = Settings.TargetFilePath
			};

			object response = null;
			T_RESPONSE_STATUS status = default;

			if (_user.FileReadBytes(Address, request) == FenveZa.CommsServer.T_STATUS.T_STATUS_NOERROR)
			{
				// The loop spins until a response is waiting and pumps Windows Forms messages in
				// the meantime, so the calling thread stays busy here.
				while (!_user.ResponseWaiting(out response, out status))
				{
					System.Windows.Forms.Application.DoEvents();
				}

				FileReadBytesMessageResponse msgResp = response as FileReadBytesMessageResponse;

				if (msgResp != null && status == T_RESPONSE_STATUS.T_RESPONSE_STATUS_NOERROR)
				{
					Msg.LogEnhanced(Guid.Empty, "Status file monitor : Read Success");
					return msgResp.Bytes;
				}
			}
			Msg.LogEnhanced(Guid.Empty, "Status file monitor : Read failed");
			return null;
		}
	}
