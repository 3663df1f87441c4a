/*
 * Base for monitors: subclasses supply metadata and requests, and the base turns each response
 * status into a comms state. It raises PropertyChanged for IsMonitoring, CommsState, Timeout and
 * Tag only when their values actually change. A subclass must call ProcessResponse here before
 * reading Timeout, since Timeout is derived from the state that call stores.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Properties;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    internal abstract class MonitorBase : IMonitor
    {
        private bool _isMonitoring;
        private CommsState _state;
        private uint _tag;

        public abstract IMetaObject MetaObject { get; }

        public abstract IEnumerable<ECMPUserRequest> GetRequests(RtmoeVersion scheme);

        /// <summary>
        /// Found by reflection on each access: every public property whose declared type is
        /// assignable to IOnlineValue is read and cast to OnlineValue. A new list is built each
        /// time.
        /// </summary>
        protected IEnumerable<OnlineValue> OnlineValues
        {
            get
            {
                var online = new List<OnlineValue>();

                var properties = GetType().GetProperties();
                foreach (var property in properties)
                {
                    if (typeof (IOnlineValue).IsAssignableFrom(property.PropertyType))
                    {
                        online.Add((OnlineValue) property.GetValue(this, null));
                    }
                }
                return online;
            }
        }

        public bool IsMonitoring
        {
            get { return _isMonitoring; }
            protected set
            {
                if (_isMonitoring == value) return;
                _isMonitoring = value;
                RaisePropertyChanged("IsMonitoring");
            }
        }

        public CommsState CommsState
        {
            get { return _state; }
            protected set
            {
                if (_state == value)
                {
                    return;
                }
                _state = value;
                RaisePropertyChanged("CommsState");
                // Timeout is derived from CommsState, so its change is announced together with it.
                RaisePropertyChanged("Timeout");
            }
        }

        public uint Tag
        {
            get { return _tag; }
            protected set
            {
                if (value == _tag) return;
                _tag = value;
                RaisePropertyChanged("Tag");
            }
        }

        public bool Timeout
        {
            get { return CommsState == CommsState.Timeout; }
        }

        /// <summary>
        /// Values are dirtied only when the state changes to Ok or Timeout. For example, Ok then
        /// Timeout dirties them, and Ok then SENT stores Unknown without dirtying. A later Ok after
        /// that Unknown dirties them again.
        /// </summary>
        public virtual void ProcessResponse(object response, T_RESPONSE_STATUS status)
        {
            CommsState newState = GetCommsState(status);
            if (newState != CommsState && newState != CommsState.Unknown)
            {
                foreach (var line in OnlineValues)
                {
                    line.DirtyValue();
                }
            }
            CommsState = newState;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave the call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Any status other than SENT or TIMED_OUT maps to Ok.
        /// </summary>
        protected static CommsState GetCommsState(T_RESPONSE_STATUS status)
        {
            switch (status)
            {
                case T_RESPONSE_STATUS.SENT :
                    return CommsState.Unknown;
                case T_RESPONSE_STATUS.TIMED_OUT :
                    return CommsState.Timeout;
                default:
                    return CommsState.Ok;
            }
        }
    }
}
