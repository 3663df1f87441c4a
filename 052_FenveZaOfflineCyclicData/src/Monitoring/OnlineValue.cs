/*
 * Holds the observable state of one monitored data item: its identifier, display text, read type,
 * comms state, status and, in the generic form, a typed value. Each setter assigns first and
 * notifies only when the value changed, and notifications are dropped while no valid primary
 * project exists. RequestValue decides whether the item still needs reading, based on visibility
 * and on whether it is polled or already read with Ok comms. SetValue marks the item good, and
 * DirtyValue forces a re-read.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Plugins.Common.Annotations;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Abstract monitor value object so other value types don't clash.
    /// </summary>
    public abstract class OnlineValue : IOnlineValue
    {
        private OnlineValueReadType _onlineValueReadType;
        private CommsState _commsState;
        private int _visibleCounter;
        private string _identifier;
        private string _text;
        private OnlineValueStatus _status;

        /// <summary>
        /// Abstract constructor for required properties
        /// </summary>
        /// <param name="identifier">identifier for the monitored data item</param>
        /// <param name="readType">read type for the item</param>
        protected OnlineValue(string identifier, OnlineValueReadType readType)
        {
            this.OnlineValueReadType = readType;
            this.Identifier = identifier;
            // A new value starts in Unknown comms state, so RequestValue is true for it once it
            // becomes visible.
            this.CommsState = CommsState.Unknown;
        }

        /// <inheritdoc/>
        public string Identifier
        {
            get
            {
                return _identifier;
            }

            set
            {
                if (value == _identifier)
                {
                    return;
                }

                _identifier = value;
                OnPropertyChanged(nameof(Identifier));
            }
        }

        /// <inheritdoc/>
        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                if (value == _text)
                {
                    return;
                }

                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <inheritdoc/>
        public OnlineValueReadType OnlineValueReadType
        {
            get
            {
                return _onlineValueReadType;
            }

            protected set
            {
                if (value == _onlineValueReadType)
                {
                    return;
                }

                _onlineValueReadType = value;
                OnPropertyChanged(nameof(OnlineValueReadType));
            }
        }

        /// <inheritdoc/>
        public CommsState CommsState
        {
            get
            {
                return _commsState;
            }

            protected set
            {
                if (value == _commsState)
                {
                    return;
                }

                _commsState = value;
                OnPropertyChanged(nameof(CommsState));
            }
        }

        /// <inheritdoc/>
        public OnlineValueStatus Status
        {
            get
            {
                return _status;
            }

            protected set
            {
                if (value == _status)
                {
                    return;
                }

                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <inheritdoc/>
        public bool IsVisible
        {
            // Visibility is reference counted: if two views set true and one sets false, the
            // counter is 1 and the item stays visible.
            get { return _visibleCounter != 0; }
            set
            {
                if (value)
                    _visibleCounter++;
                else
                    _visibleCounter--;

                // Raised on every set, even when the visible result is unchanged, because there is
                // no equality check here.
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        internal bool RequestValue
        {
            get
            {
                // Example: a non-polled value read once has CommsState Ok, so it stops being
                // requested until DirtyValue resets it to Unknown. A polled value is requested on
                // every check while visible.
                if (this.IsVisible && ((this.CommsState != CommsState.Ok) || (this.OnlineValueReadType == OnlineValueReadType.Polled)))
                    return true;

                return false;
            } 
        }

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc/>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Fields are still updated when no valid primary project exists; only the notification
            // is skipped.
            if (ProjectHelper.IsPrimaryProjectValid)
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Dirty the values so that they're not value any longer.
        /// </summary>
        public void DirtyValue()
        {
            // Resetting CommsState to Unknown makes RequestValue true again for any visible item,
            // including non-polled ones.
            this.CommsState = CommsState.Unknown;
            this.Status = OnlineValueStatus.Unknown;
        }
    }

    /// <summary>
    /// Monitor value object that holds a value as well as other properties.
    /// </summary>
    /// <typeparam name="T">Type of value to put in Value.</typeparam>
    public class OnlineValue<T> : OnlineValue, IOnlineValue<T>
    {
        private T _value;

        /// <inheritdoc/>
        public OnlineValue(string identifier, OnlineValueReadType readType) 
            : base(identifier, readType)
        { }

        /// <inheritdoc/>
        public T Value
        {
            get { return this._value; }
            private set
            {
                // Uses object.Equals, so two null values count as equal and nothing is raised.
                if (Equals(value, _value))
                {
                    return;
                }

                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <inheritdoc/>
        internal bool SetValue(T value, OnlineValueStatus status = OnlineValueStatus.Good)
        {
            // Handlers run synchronously inside the setters, so an exception from a subscriber
            // ends up here. Properties assigned before the throw keep their new values.
            try
            {
                Value = value;
                Status = status;
                CommsState = CommsState.Ok;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
