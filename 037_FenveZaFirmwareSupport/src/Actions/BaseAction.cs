/*
 * Builds a tree of firmware-support actions from XML and runs it against a device address.
 * BuildAction maps each node's name attribute to a concrete action, and the BaseAction constructor
 * builds children recursively from nested action elements. Perform runs InternalPerform on the
 * caller's thread for blocking actions, or through an asynchronous delegate call for non-blocking
 * ones. InternalPerform walks the children in order and, for each non-blocking child, waits on
 * this action's WaitHandle until the child's Complete event fires. The Status setter raises
 * Complete when Status becomes Complete, so State must already hold the final result before Status
 * is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using FenveZa.FirmwareSupport.Utils;
using FenveZa.CommsServer;
using System.Xml;

namespace FenveZa.FirmwareSupport.Actions
{
    /// <summary>
    /// Describes the current state of an action
    /// </summary>
    public enum ActionStatus
    {
        /// <summary>
        /// Queued is the default value of a new action and the value that ResetAction restores;
        /// Active is set when Perform starts.
        /// </summary>
        Queued,
        Active,
        Complete
    }

    /// <summary>
    /// Describes the action result
    /// </summary>
    public enum ActionState
    {
        Unknown,
        Success,
        Failed
    }

    public abstract class BaseAction : INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// 20 * 1000 ms is 20 seconds, the default time a parent waits for a non-blocking child
        /// before giving up on it; subclasses can change it through MaxAsyncTimeoutMs.
        /// </summary>
        const int DefaultMaxActionTimeoutMs = 20 * 1000;

        ActionStatus _status;
        ActionState _state;
        string _statusText;
        string _title;

        protected XmlNode Node;

        /// <summary>
        /// InternalPerform waits on this handle for each non-blocking child, and
        /// OnChildActionComplete sets it; children run in sequence, so only one wait uses it at a
        /// time. As an AutoResetEvent, each Set releases a single wait and then resets itself.
        /// </summary>
        public AutoResetEvent WaitHandle;

        #endregion

        #region Properties

        public abstract string Name { get; }

        public ActionStatus Status
        {
            get { return _status; }
            protected set
            {
                // Equal values return early, so setting Complete a second time raises neither
                // PropertyChanged nor Complete again; ResetAction moving Status back to Queued is
                // what lets a later run raise Complete again.
                if (value == _status) return;
                _status = value;
                OnPropertyChanged("Status");

                // Listeners such as a parent's OnChildActionComplete react as soon as this fires,
                // and the parent then reads State, so every caller sets State before Status.
                if (_status == ActionStatus.Complete)
                {
                    RaiseComplete();
                }
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            protected set
            {
                if (value == _statusText) return;
                _statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        public ActionState State
        {
            get { return _state; }
            protected set
            {
                if (value == _state) return;
                _state = value;
                OnPropertyChanged("State");

            }
        }

        public string Title
        {
            get { return _title; }
            protected set
            {
                if (value == _title) return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Blocking and Parent are fixed by the concrete class's constructor.
        /// ContinueOnFailedAction and CommsTimeoutMs come from the XML attributes read in
        /// PopulateInfo, and CommsTimeoutMs stays 0 when that attribute is absent or not an
        /// integer.
        /// </summary>
        public bool Blocking { get; private set; }
        public bool ContinueOnFailedAction { get; private set; }
        public virtual List<BaseAction> SubActions { get; private set; }
        public BaseAction Parent { get; private set; }
        public virtual int CommsTimeoutMs { get; private set; }
        public int MaxAsyncTimeoutMs { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// PopulateInfo and PopulateChildActions run here, before the derived constructor body, so
        /// children are built with this action as Parent before the subclass has set its own
        /// fields; MaxAsyncTimeoutMs is assigned before either call.
        /// </summary>
        protected BaseAction(XmlNode node, bool blocking, BaseAction parent = null)
        {
            SubActions = new List<BaseAction>();
            Node = node;
            Blocking = blocking;
            Parent = parent;
            WaitHandle = new AutoResetEvent(false);
            MaxAsyncTimeoutMs = DefaultMaxActionTimeoutMs;
            PopulateInfo();
            PopulateChildActions();
        }

        /// <summary>
        /// Recurses through SubActions so a whole tree can be run again; setting Status back to
        /// Queued re-arms the Complete event.
        /// </summary>
        public virtual void ResetAction()
        {
            State = ActionState.Unknown;
            Status = ActionStatus.Queued;
            StatusText = string.Empty;
            foreach (BaseAction childAction in this.SubActions)
            {
                childAction.ResetAction();
            }
        }

        /// <summary>
        /// The base check only asks the children, so an action with no children returns true.
        /// </summary>
        public virtual bool CanPerform(Protocol protocol, CommsAddress address)
        {
            //Ensure all the children can be run
            foreach (BaseAction childAction in SubActions)
            {
                if (!childAction.CanPerform(protocol, address))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual bool Perform(Protocol protocol, CommsAddress address)
        {
            State = ActionState.Unknown;
            Status = ActionStatus.Active;
            // A blocking action returns the real result of InternalPerform. A non-blocking one
            // returns true as soon as the call is queued and reports its outcome later through
            // State and the Complete event.
            if (Blocking)
            {
                return InternalPerform(protocol, address);
            }

            Func<Protocol, CommsAddress, bool> call = InternalPerform;
            // The delegate itself is passed as the async state so that AysncActionComplete can
            // call EndInvoke on it.
            call.BeginInvoke(protocol, address, AysncActionComplete, call);
            return true;
        }

        protected virtual bool InternalPerform(Protocol protocol, CommsAddress address)
        {
            //Perform all the child actions
            foreach (BaseAction childAction in SubActions)
            {
                //Must be able to perform action
                if (!childAction.CanPerform(protocol, address))
                {
                    // A child that cannot run is skipped and does not affect the result, unlike a
                    // child that runs and fails.
                    continue;
                }

                //Perform a blocking action
                if (childAction.Blocking)
                {
                    //If the action fails and we want to stop, then fail
                    if (!childAction.Perform(protocol, address) && !childAction.ContinueOnFailedAction)
                    {
                        State = ActionState.Failed;
                        Status = ActionStatus.Complete;
                        return false;
                    }
                    // A blocking child that fails while ContinueOnFailedAction is set also reaches
                    // this point, and the loop carries on.
                    continue;
                }

                //Not blocking the action must raise a completion event
                childAction.Complete += OnChildActionComplete;

                //If the action is queued successfully
                if (childAction.Perform(protocol, address))
                {
                    //Wait on the handle
                    if (!WaitHandle.WaitOne(childAction.MaxAsyncTimeoutMs))
                    {
                        //Timed out: stop this child's late completion from releasing a later wait
                        childAction.Complete -= OnChildActionComplete;
                        WaitHandle.Reset();
                    }

                    //If we are continuing on fail or the action suceeded carry on
                    if (childAction.ContinueOnFailedAction || childAction.State == ActionState.Success)
                    {
                        // This point is reached when the child succeeded, or when it allows
                        // continuing, including after a timeout. For example, a TransferAction
                        // child is waited on for up to 300000 ms. A child that timed out usually
                        // still has State Unknown, so without ContinueOnFailedAction it falls to
                        // the else branch and fails the parent. Complete is subscribed before
                        // Perform is called, so a child that finishes before Perform returns still
                        // sets the handle, and the AutoResetEvent stays signalled until the
                        // WaitOne.
                        continue;
                    }
                        //Else assume failure to proceed and stop
                    else
                    {
                        State = ActionState.Failed;
                        Status = ActionStatus.Complete;
                        return false;
                    }
                }
                else if(!childAction.ContinueOnFailedAction)
                {
                    //THe action failed to start and we don't want to continue.
                    State = ActionState.Failed;
                    Status = ActionStatus.Complete;
                    return false;
                }

                //If we didn't queue the action correctly carry on with the rest of the actions
            }

            //All done, for these actions at least
            State = ActionState.Success;
            // Success is reported even when children were skipped by CanPerform or failed with
            // ContinueOnFailedAction set; an action with no children succeeds at once.
            Status = ActionStatus.Complete;
            return true;
        }

        /// <summary>
        /// The name attribute is compared in lower invariant case, so "WaitMs" yields a WaitAction.
        /// A missing or empty name returns null, and an unknown name throws
        /// InvalidOperationException. The as cast gives null when the built action is not a
        /// TAction, and FirmwareUpdateAction is built without the parent argument.
        /// </summary>
        public static TAction BuildAction<TAction>(XmlNode data, BaseAction parent = null) where TAction : BaseAction
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string name = XmlHelper.GetAttributeValue(data, "name");
            //Firstly work out based on the name the required action.
            if (!string.IsNullOrEmpty(name))
            {
                switch (name.ToLowerInvariant())
                {
                    case "updatefirmware":
                        return new Multiple.FirmwareUpdateAction(data) as TAction;
                    case "reset":
                        return new Single.ResetAction(data, parent) as TAction;
                    case "waitms":
                        return new Single.WaitAction(data, parent) as TAction;
                    case "transfer":
                        return new Single.TransferAction(data, parent) as TAction;
                    case "checkfirmwareversion":
                        return new Single.CheckFirmwareVersionAction(data, parent) as TAction;
                    default:
                        throw new InvalidOperationException(string.Format("{0} action has no implementation", name));
                }
            }
            return null;
            
        }
        #endregion

        #region Event Members

        public event EventHandler<EventArgs> Complete;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Methods



        /// <summary>
        /// The handler detaches itself so that a later completion of the same child, such as a
        /// rerun after ResetAction, cannot signal an unrelated wait. It then releases the WaitOne
        /// in InternalPerform.
        /// </summary>
        private void OnChildActionComplete(object sender, EventArgs e)
        {
            var action = sender as BaseAction;
            if (action != null)
            {
                action.Complete -= OnChildActionComplete;
            }

            WaitHandle.Set();

        }

        /// <summary>
        /// Called only from the Status setter, on whatever thread set Status; on the async path
        /// that is the thread running InternalPerform or AysncActionComplete.
        /// </summary>
        void RaiseComplete()
        {
            if (Complete != null)
            {
                Complete(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Async completion
        /// <summary>
        /// Runs after InternalPerform returns on the async path. InternalPerform has normally
        /// already set State and then Status to Complete, which raised Complete. Here the EndInvoke
        /// result is written to State again, and because Status does not change, no second Complete
        /// is raised. If InternalPerform threw, EndInvoke rethrows the exception here.
        /// </summary>
        private void AysncActionComplete(IAsyncResult ar)
        {
            var call = ar.AsyncState as Func<Protocol, CommsAddress, bool>;
            if (call != null)
            {
                State = call.EndInvoke(ar) ? ActionState.Success : ActionState.Failed;
                Status = ActionStatus.Complete;
            }
           
        }
        #endregion

        #region Population

        /// <summary>
        /// Only direct child elements named "action", compared in lower case, become sub-actions.
        /// Each one is built through BuildAction with this action as parent, which recurses through
        /// its own constructor. A null Node gives no children.
        /// </summary>
        private void PopulateChildActions()
        {
            if (Node != null)
            {
                foreach (XmlNode node in Node.ChildNodes.OfType<XmlNode>())
                {
                    if (node.Name.ToLowerInvariant() == "action")
                    {
                        SubActions.Add(BuildAction<BaseAction>(node, this));
                    }
                }
            }
        }


        /// <summary>
        /// A continueOnFail value that bool.TryParse rejects leaves ContinueOnFailedAction false.
        /// The commstimeout value must be a non-empty integer string, otherwise CommsTimeoutMs
        /// stays 0, which the subclasses treat as keeping the existing comms timeouts.
        /// </summary>
        private void PopulateInfo()
        {
            if (Node != null)
            {
                bool boolValue;
                if (bool.TryParse(XmlHelper.GetAttributeValue(Node, "continueOnFail"), out boolValue))
                {
                    ContinueOnFailedAction = boolValue;
                }
                Title = XmlHelper.GetAttributeValue(Node, "title");
                int intValue;
                string strNewValue = XmlHelper.GetAttributeValue(Node, "commstimeout");
                if (!string.IsNullOrEmpty(strNewValue) && int.TryParse(strNewValue, out intValue))
                {
                    CommsTimeoutMs = intValue;
                }
            }
        }
        #endregion

        /// <summary>
        /// Name is abstract, so each concrete action supplies this text; several subclasses
        /// override ToString again with their parameters.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
