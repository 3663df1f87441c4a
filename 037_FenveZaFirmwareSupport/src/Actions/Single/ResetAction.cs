/*
 * Blocking action that sends one reset request to the device, with the reset type taken from the
 * node's value attribute, and reports the outcome through State and StatusText.
 */
using System;
using FenveZa.CommsServer;
using FenveZa.FirmwareSupport.Utils;
using System.Xml;

namespace FenveZa.FirmwareSupport.Actions.Single
{
    public class ResetAction : BaseAction
    {
        #region Properties

        /// <summary>
        /// Parsed once in the constructor. It is -1 when the value attribute is missing or not an
        /// integer, and Perform casts it to ResetType without any range check.
        /// </summary>
        internal Int32 ResetOption;

        public override string Name
        {
            get { return "Reset"; }
        }

        #endregion

        #region constructor
        public ResetAction(XmlNode node, BaseAction parent)
            : base(node, true, parent)
        {
            string resetString = Utils.XmlHelper.GetAttributeValue(node, "value");
            int result;
            ResetOption = int.TryParse(resetString, out result) ? result : -1;
        }

        public ResetAction(XmlNode node)
            : this(node, null)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Overrides the base Perform, so child actions never run. A timeout gets a message naming
        /// the address, and any other non-OK status is shown by its name.
        /// </summary>
        public override bool Perform(Protocol protocol, CommsAddress address)
        {
            State = ActionState.Unknown;
            Status = ActionStatus.Active;

            var request = new ECMPResetRequest((ResetType)ResetOption);
            ECMPResetResponse response;

            T_RESPONSE_STATUS responseStatus = CommsHelper.BlockSendRequest(protocol, address, request, out response);

            if (responseStatus == T_RESPONSE_STATUS.RSP_OK)
            {
                State = ActionState.Success;
                StatusText = "Reset successful";
            }
            else
            {
                State = ActionState.Failed;
                //Add a bit more description to the specific error types
                StatusText = responseStatus == T_RESPONSE_STATUS.RSP_TIMEOUT
                                 ? string.Format("Unable to communicate with {0}", address)
                                 : string.Format("Error sending reset command : {0}", responseStatus);
            }

            // Status is set after State so that Complete listeners read the final result.
            Status = ActionStatus.Complete;
            return State == ActionState.Success;
        }

        public override string ToString()
        {
            return String.Format("Reset Option : {0}", ResetOption);
        }

        #endregion
    }


}
