/*
 * Blocking action that asks the device for its product version summary and records the firmware
 * version found in it. Perform sends one identify request through CommsHelper.BlockSendRequest and
 * parses the returned attribute string with ParseVersionSummary. It then sets CurrentFirmware,
 * State and StatusText, and sets Status to Complete last. Parse errors of the expected kinds
 * become a failed check rather than an exception.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using FenveZa.CommsServer;
using FenveZa.FirmwareSupport.Utils;
using System.Xml;

namespace FenveZa.FirmwareSupport.Actions.Single
{
    class CheckFirmwareVersionAction : BaseAction
    {
        /// <summary>
        /// Null until a check succeeds, and cleared again by ResetAction or by any failed check.
        /// </summary>
        private Version _currentFirmware;
        public Version CurrentFirmware
        {
            get { return _currentFirmware; }
            private set
            {
                if (Equals(value, _currentFirmware)) return;
                _currentFirmware = value;
                OnPropertyChanged("CurrentFirmware");
            }
        }
        /// <summary>
        /// Segment prefixes are matched case-insensitively. Both prefixes are four characters long,
        /// which is why the parser strips exactly four characters.
        /// </summary>
        const string IDENT_FW = "fw=#";
        const string IDENT_FW2 = "fw=V";

        public CheckFirmwareVersionAction(XmlNode node)
            : this(node, null)
        {
        }

        public CheckFirmwareVersionAction(XmlNode node, BaseAction parent)
            : base(node, true, parent)
        {
        }

        public override string Name
        {
            get { return "Check Current Firmware Version"; }
        }

        /// <summary>
        /// Overrides the base Perform, so child actions are neither checked nor run. A null
        /// protocol or address fails at once, without any comms.
        /// </summary>
        public override bool Perform(Protocol protocol, CommsAddress address)
        {
            if (protocol == null || address == null)
            {
                State = ActionState.Failed;
                Status = ActionStatus.Complete;
                StatusText = "Communication address not set.";
                return false;
            }
            State = ActionState.Unknown;
            Status = ActionStatus.Active;

            ECMPIdentifyRequest request = new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.IA_PROD_VERSION_SUMMARY);
            // Timeouts are overridden only when the XML gave a positive commstimeout; otherwise
            // the current BlockingCommsUser timeouts are used unchanged.
            if (CommsTimeoutMs > 0)
            {
                CommunicationsTimeouts timeouts = BlockingCommsUser.Timeouts();
                timeouts.IdentifyTimeout = CommsTimeoutMs;
                timeouts.DefaultTimeout = CommsTimeoutMs;

                BlockingCommsUser.SetTimeouts(timeouts);
            }
            ECMPIdentifyResponse response;
            T_RESPONSE_STATUS responseStatus = CommsHelper.BlockSendRequest(protocol, address, request, out response);

            // A reply counts only when the status is RSP_OK and the attribute data is not null;
            // anything else goes to the failure branch.
            if (responseStatus == T_RESPONSE_STATUS.RSP_OK && response.AttributeData != null)
            {
                try
                {
                    CurrentFirmware = ParseVersionSummary(response.AttributeData);
                    State = ActionState.Success;
                    StatusText = string.Format("V{0}", CurrentFirmware);
                }
                catch (Exception ex)
                {
                    // Only format, argument and overflow exceptions, the kinds the parser and the
                    // Version constructor throw, become a failed result; any other exception
                    // propagates to the caller.
                    if (!(ex is FormatException || ex is ArgumentException || ex is OverflowException)) throw;
                    CurrentFirmware = null;
                    State = ActionState.Failed;
                    StatusText = string.Format("Unable to read firmware version: {0}", ex.Message);
                }
            }

            else
            {
                CurrentFirmware = null;
                State = ActionState.Failed;
                //Add a bit more description to the specific error types
                StatusText = responseStatus == T_RESPONSE_STATUS.RSP_TIMEOUT
                                 ? string.Format("Unable to communicate with {0}", address)
                                 : string.Format("Error requesting firmware version {0}", responseStatus);
            }

            // Set after State and StatusText so that Complete listeners see the final result.
            Status = ActionStatus.Complete;
            return State == ActionState.Success;
        }

        /// <summary>
        ///     Resets the action, invoked when the user does another check
        /// </summary>
        public override void ResetAction()
        {
            // After the base clears State, Status and StatusText, the version is cleared too, so
            // no earlier reading remains.
            base.ResetAction();
            CurrentFirmware = null;
        }

        /// <summary>
        ///     Parses the firmware version string eg fw=1.01
        /// </summary>
        /// <param name="versionString">String containing the version information.</param>
        /// <returns>Version containing parsed information.</returns>
        private static Version ParseVersionSummary(String versionString)
        {
            if (versionString == null)
            {
                throw new ArgumentNullException("versionString");
            }
            // The string is split on ';' and every segment is scanned. When several segments
            // match, the last one wins; when none match, the result is Version 0.0.
            String[] versionParams = versionString.Split(';');
            Version currentVersion = new Version(0, 0);
            foreach (string t in versionParams)
            {
                
                if (t.StartsWith(IDENT_FW, true, CultureInfo.InvariantCulture) || 
                    t.StartsWith(IDENT_FW2, true, CultureInfo.InvariantCulture) )
                {
                    String strFirmware = t.Substring(4);
                    if (strFirmware.Length == 8)
                    {
                        StringBuilder newVersion = new StringBuilder(strFirmware);
                        if (!strFirmware.Contains("."))
                        {
                            newVersion.Insert(2, '.');
                            newVersion.Insert(5, '.');
                            newVersion.Insert(8, '.');
                        }
                        currentVersion = new Version(newVersion.ToString());
                    }
                    else if (strFirmware.Length == 11)
                    {
                        currentVersion = new Version(strFirmware);
                    }
                    else
                    {
                        // Any other length throws; Perform reports it as a failed check.
                        throw new FormatException("The drive version is no long nnnnnnnn");
                    }
                }
            }
            return currentVersion;
        }
    }


}
