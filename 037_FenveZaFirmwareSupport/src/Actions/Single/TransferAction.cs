/*
 * Non-blocking action that copies the parent's source file to a target path on the device. Perform
 * starts an asynchronous comms user, applies any configured timeouts, issues a file write and
 * returns at once. Progress and the final reply arrive through the comms user's events.
 * OnCommsUserResponse sets the result, releases the comms user and marks the action Complete,
 * which wakes the parent waiting in BaseAction.InternalPerform.
 */
using System;
using System.Threading;
using FenveZa.CommsServer;
using System.IO;
using FenveZa.FirmwareSupport.Utils;
using System.Xml;
using FenveZa.FirmwareSupport.Actions.Multiple;

namespace FenveZa.FirmwareSupport.Actions.Single
{
    public class TransferAction : BaseAction
    {
        string _targetPath;
        public string TargetPath
        {
            get { return _targetPath; }
            private set
            {
                if (value == _targetPath) return;
                _targetPath = value;
                OnPropertyChanged("TargetPath");
            }
        }

        /// <summary>
        /// Read from the Parent on each access, so the file chosen on the parent after construction
        /// is the one that is sent. A parent that is not an ISourceFileProvider makes this property
        /// throw InvalidOperationException.
        /// </summary>
        public string SourceFilePath
        {
            get
            {
                ISourceFileProvider parentfile = (Parent as ISourceFileProvider);
                if (parentfile != null)
                {
                    return parentfile.SourceFilePath;
                }
                throw new InvalidOperationException("The action parent must supply the source file");
            }
        }

     

        public override string Name
        {
            get { return "Transfer"; }
        }

        public TransferAction(XmlNode node)
            : this(node, null)
        {
        }

        public TransferAction(XmlNode node, BaseAction parent)
            : base(node, false, parent)
        {
            TargetPath = XmlHelper.GetAttributeValue(node, "value");
            // 5 * 60 * 1000 is 300000 ms, the time the parent waits for this transfer to complete.
            // It is set after the base constructor has assigned the 20-second default.
            MaxAsyncTimeoutMs = 5 * 60 * 1000; // At least 5 mins
        }


        public override string ToString()
        {
            return String.Format(@"File Transfer to path : {0}", TargetPath);
        }



        /// <summary>
        /// Returns true once the write has started, not when it has finished; OnCommsUserResponse
        /// writes the final outcome later.
        /// </summary>
        public override bool Perform(Protocol protocol, CommsAddress address)
        {

            Status = ActionStatus.Active;
            State = ActionState.Unknown;

            var user = new ASynchronousCommsUser();
            if (user.Go(protocol) != T_STATUS.STATUS_OK)
            {
                StatusText = "Unable to start comms user";
                State = ActionState.Failed;
                Status = ActionStatus.Complete;
            }
            //Sort timeouts
            if (CommsTimeoutMs > 0)
            {
                // Applied only for a positive commstimeout, in which case the read, write, create,
                // close and default timeouts all get the same value.
                var timeouts = ASynchronousCommsUser.Timeouts();
                timeouts.FileReadTimeout = CommsTimeoutMs;
                timeouts.FileCloseTimeout = CommsTimeoutMs;
                timeouts.FileWriteTimeout = CommsTimeoutMs;
                timeouts.FileCreateTimeout = CommsTimeoutMs;
                timeouts.DefaultTimeout = CommsTimeoutMs;
                ASynchronousCommsUser.SetTimeouts(timeouts);
            }
            //Issue the write command.
            FileWriteDiskMessageRequest request = new FileWriteDiskMessageRequest(SourceFilePath,TargetPath, FileWriteOptions.FILE_WRITE_NONE);
            // The handlers are attached before FileWriteDisk so that a quick reply is not missed.
            user.Response += OnCommsUserResponse;
            user.FileTransferProgressChanged += OnCommsUserFileTransferProgressChanged;
            if (user.FileWriteDisk(address, request) != T_STATUS.STATUS_OK)
            {
                StatusText = "Failed to start the transfer process.";
                State = ActionState.Failed;
                Status = ActionStatus.Complete;
            }
            return State != ActionState.Failed;

        }

        /// <summary>
        /// Runs for each progress event from the comms user; a value of 45 gives "45% downloaded".
        /// </summary>
        private void OnCommsUserFileTransferProgressChanged(object sender, FileTransferProgressChangedEventArgs e)
        {
            StatusText = String.Format("{0}% downloaded", e.ProgressPercentage);
        }

        /// <summary>
        /// Success needs RSP_OK and, when a FileWriteDiskMessageResponse is present, a FILE_OK file
        /// status. Failure text prefers the file status over the response status.
        /// </summary>
        private void OnCommsUserResponse(ASynchronousCommsUser sender, object data, T_RESPONSE_STATUS status)
        {
            State = status == T_RESPONSE_STATUS.RSP_OK ? ActionState.Success : ActionState.Failed;
            FileWriteDiskMessageResponse response = data as FileWriteDiskMessageResponse;
            if (State == ActionState.Success && response != null)
            {
                if (response.Status == T_FILE_STATUS.FILE_OK)
                {
                    StatusText = String.Format("Transfer successful");
                }
                else
                {
                    State = ActionState.Failed;
                    StatusText = String.Format("File transfer error {0}", response.Status);
                }
            }
            else
            {
                StatusText = response != null ? "File transfer failed : " + FormatText(response.Status.ToString()) : "File transfer failed : " + FormatText(status.ToString());
            }
            // The handlers are removed and the comms user is stopped and disposed before Status
            // changes, so no more events arrive once the parent is released.
            sender.FileTransferProgressChanged -= OnCommsUserFileTransferProgressChanged;
            sender.Response -= OnCommsUserResponse;
            sender.Stop();
            sender.Dispose();
                // State is already final here, so Complete listeners read the settled result. This
                // action's own WaitHandle is also set for code that waits on the action directly.
                Status = ActionStatus.Complete;
                WaitHandle.Set();
        }

        /// <summary>
        /// Turns enum names into readable text under the current thread's culture: "RSP_TIMEOUT"
        /// becomes "rsp timeout", then "Rsp Timeout".
        /// </summary>
        private static string FormatText(string str)
        {
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(str.ToLowerInvariant().Replace('_', ' '));
        }


    }


}
