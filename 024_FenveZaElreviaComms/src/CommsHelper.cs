using System;
using System.Windows.Forms;
using CommsServer = FenveZa.CommsServer;
namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Bundle of miscellaneous helper functions used by the DUP-lite code.
    /// </summary>
    class CommsHelper
    {
        // Static object used to lock the thread that is running while we're waiting
        // for a response. This is to avoid any issues when this code is being run
        // in separate threads.
        private static readonly object WaitingResponseLock = new object();

        /// <summary>
        /// Only these four rates are mapped; any other value throws, so new rates must be added
        /// here before they can be shown.
        /// </summary>
        public static string ConvertBaudRateToString(CommsServer.BaudRate.T_BAUD_RATE baudRate)
        {
            switch (baudRate)
            {
                case CommsServer.BaudRate.T_BAUD_RATE.BAUD_115200:
                    return "115200";
                case CommsServer.BaudRate.T_BAUD_RATE.BAUD_57600:
                    return "57600";
                case CommsServer.BaudRate.T_BAUD_RATE.BAUD_38400:
                    return "38400";
                case CommsServer.BaudRate.T_BAUD_RATE.BAUD_19200:
                    return "19200";
                default:
                    throw new ArgumentOutOfRangeException("baudRate");
            }
        }

        /// <summary>
        /// A wrapper for the CommsServer's ResponseWaiting() function; this function
        /// calls DoEvents() while we're waiting, to avoid 'hanging' the GUI.
        /// </summary>
        /// <param name="commsUser"> The comms user object which gets the response </param>
        /// <param name="responseData"> The response object, to be set once it's received </param>
        public static CommsServer.T_RESPONSE_STATUS WaitForResponse(
            CommsServer.PollingCommsUser commsUser,
            out object responseData)
        {
            CommsServer.T_RESPONSE_STATUS respStatus;
            // The shared lock means only one thread polls at a time; DoEvents below lets UI events
            // run, but re-entrant calls on the same thread are not blocked by this lock.
            lock (WaitingResponseLock)
            {
                do
                {
                    // DoEvents runs before each poll, so the UI keeps responding even if the first
                    // poll already has a response.
                    Application.DoEvents();
                } while (!commsUser.ResponseWaiting(
                        out responseData, out respStatus));

                // Setting the response's Status attribute allows us to report any
                // errors to the user if the command is unsuccessful.
                return respStatus;
            }
        }

        /// <summary>
        /// Sends the request (a parameter write or a typed parameter read) through a new polling
        /// comms user and waits for the answer; the response is null unless the answer is of the
        /// type asked for.
        /// </summary>
        internal static CommsServer.T_RESPONSE_STATUS BlockSendRequest<T>(
            CommsServer.Protocol protocol,
            CommsServer.CommsAddress address,
            object request,
            out T response)
            where T : class
        {
            using (CommsServer.PollingCommsUser commsUser = NewPollingCommsUser(protocol))
            {
                if (request is CommsServer.ECMPWriteRequest write)
                {
                    commsUser.Write(address, write);
                }
                else
                {
                    commsUser.ReadWithType(address, (CommsServer.ECMPReadWithTypeRequest)request);
                }
                object answer;
                CommsServer.T_RESPONSE_STATUS status = WaitForResponse(commsUser, out answer);
                response = answer as T;
                return status;
            }
        }

        internal static CommsServer.PollingCommsUser NewPollingCommsUser(
           CommsServer.Protocol protocol,
           int timeout = 0,
           int fileDeletionTimeout = 0)
        {
            // Set the timeout values for communications to prevent errors when we
            // try to send commands
            CommsServer.CommunicationsTimeouts communicationsTimeouts =
                CommsServer.PollingCommsUser.Timeouts();
            // A timeout of 0 means the drive connection default is used.
            communicationsTimeouts.DefaultTimeout =
                timeout == 0 ? CommsServer.ExternalTimeoutValues.DriveConnectionTimeout : timeout;
            // A file deletion timeout is only set when it is positive; otherwise the value
            // returned by Timeouts() is kept.
            if (fileDeletionTimeout > 0)
            {
                communicationsTimeouts.FileDeleteTimeout = fileDeletionTimeout;
            }
            // SetTimeouts is static and applies before the user is created, so it affects comms
            // users in general and not only this one.
            CommsServer.PollingCommsUser.SetTimeouts(communicationsTimeouts);

            // Create the comms_user, which we'll be using to send the read commands
            CommsServer.PollingCommsUser comms_user = new CommsServer.PollingCommsUser();
            // Callers must check for null, because a failed Go returns no user.
            if (comms_user.Go(protocol) != CommsServer.T_STATUS.STATUS_OK)
                return null;

            return comms_user;
        }
    }
}
