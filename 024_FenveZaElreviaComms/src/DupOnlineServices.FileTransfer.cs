using System;
using System.IO;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;

namespace FenveZa.Elrevia.Comms
{
    /// <summary>
    /// The file download of the DUP online services: the counterpart of UploadFile. A transfer is one request that
    /// is answered before the call returns, so a cancel finds nothing in flight.
    /// </summary>
    public partial class DupOnlineServices
    {
        /// <summary>
        /// Writes the stream's bytes to the named file on the drive in one request. It is refused while another
        /// transfer runs or when not connected; a non-OK reply or file status returns false.
        /// </summary>
        public bool DownloadFile(Stream data, string stFileName)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Download stream null");
            }

            if (!this.IsConnected || this._downloadingApplication || this._uploadingApplication)
            {
                return false;
            }

            var request = new FileWriteBytesMessageRequest { TargetFileName = stFileName, Bytes = new byte[data.Length - data.Position] };
            data.Read(request.Bytes, 0, request.Bytes.Length);

            lock (this)
            {
                this._downloadingApplication = true;
            }
            try
            {
                using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
                {
                    commsUser.FileWriteBytes(this._address, request);
                    object response;
                    if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                    {
                        return false;
                    }
                    return (response as FileWriteBytesMessageResponse)?.Status == T_FILE_STATUS.FILE_COPY_OK;
                }
            }
            finally
            {
                lock (this)
                {
                    this._downloadingApplication = false;
                }
                this.OnFileDownloadDone();
            }
        }

        /// <summary>Nothing is in flight once DownloadFile has returned: false.</summary>
        public bool CancelFileDownload() => false;

        /// <summary>Nothing is in flight once UploadFile has returned: false.</summary>
        public bool CancelFileUpload() => false;
    }
}
