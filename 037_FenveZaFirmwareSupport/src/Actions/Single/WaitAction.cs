/*
 * Blocking action that pauses the sequence for the number of milliseconds in the node's value
 * attribute, counting down the seconds in StatusText, and always succeeds.
 */
using System;
using System.Threading;
using FenveZa.CommsServer;
using System.Xml;

namespace FenveZa.FirmwareSupport.Actions.Single
{
    public class WaitAction : BaseAction
    {
        #region Properties

        public Int32 WaitMs;

        public override string Name
        {
            get { return "Wait"; }
        }

        #endregion

        #region constructor

        public WaitAction(XmlNode node)
            : this(node, null)
        {
        }

        public WaitAction(XmlNode node, BaseAction parent)
            : base(node, true, parent)
        {
            string waitString = Utils.XmlHelper.GetAttributeValue(node, "value");
            int result;
            WaitMs = int.TryParse(waitString, out result) ? result : 0;

        }

        #endregion

        #region Public Methods

        public override bool Perform(Protocol protocol, CommsAddress address)
        {
            State = ActionState.Unknown;
            Status = ActionStatus.Active;
            // Integer division drops the remainder, so 2500 ms gives two one-second sleeps;
            // anything under 1000, including the default 0, gives no wait at all.
            var  wait = WaitMs / 1000;
            for (; wait > 0; wait--)
            {
                // Shows the seconds remaining before each sleep, for example 2 and then 1.
                StatusText = string.Format("Waiting for {0} seconds",wait);
                Thread.Sleep(1000);
            }

            StatusText = string.Empty;
            State = ActionState.Success;
            Status = ActionStatus.Complete;
            return true;
        }

        public override string ToString()
        {
            return String.Format("Wait for {0}ms", WaitMs);
        }

        #endregion

    }


}
