/*
 * Supplies the choices and a per-row view model for picking which event task runs when a cyclic
 * link or section hits a timeout or late data. ErrorTaskViewModel wraps either a link view model
 * or a section wrapper and maps EventType onto one handler of that object. Values are read from
 * the read model and changes go to the write model. The static lists enumerate enum values for
 * selection lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.ElreVia.Common.ViewModel;
using System.Linq;
using FenveZa.OfflineCyclicData.Converters;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Utils
{
    public class HandlersHelper
    {
        /// <summary>
        /// The byte backing lets the values cast directly to and from the handlers' byte EventType
        /// fields. The Description text is what EventName shows.
        /// </summary>
        public enum EventType : byte
        {
            [Description("No Event")]
            NoEvent = 0,
            [Description("Event Task 0")]
            EventTask0 = 1,
            [Description("Event Task 1")]
            EventTask1 = 2,
            [Description("Event Task 2")]
            EventTask2 = 3,
            [Description("Event Task 3")]
            EventTask3 = 4
        }

        public class ErrorTaskViewModel : ViewModelBase
        {
            /// <summary>
            /// Only one of _link and _section is set, depending on the constructor used. _sync
            /// matters only for sections.
            /// </summary>
            private CyclicLinkViewModel _link;
            private SectionObjectWrapper _section;
            private bool _timeouts;
            private bool _sync;

            /// <summary>
            /// The link constructor leaves _sync false, because link handler selection depends only
            /// on the timeout flag.
            /// </summary>
            public ErrorTaskViewModel(CyclicLinkViewModel linkVm, bool timeout)
            {
                if (linkVm == null) { throw new ArgumentNullException("linkVm"); }
                _timeouts = timeout;
                _link = linkVm;
            }

            public ErrorTaskViewModel(SectionObjectWrapper section, bool sync, bool timeout)
            {
                if (section == null) { throw new ArgumentNullException("section"); }
                _timeouts = timeout;
                _section = section;
                _sync = sync;
            }

            /// <summary>
            /// Fixed at 255 and independent of the wrapped link or section.
            /// </summary>
            public int EventDestination
            {
                get { return 255; }
            }

            /// <summary>
            /// The handler is chosen as follows. For a link, timeout selects TimeoutHandler,
            /// otherwise LateDataHandler. For a section, timeout with sync selects TimeoutHandler,
            /// timeout without sync selects CyclicTimeoutHandler, and no timeout selects
            /// LateDataHandler. The stored byte is cast unchecked, so a byte outside 0 to 4 yields
            /// an unnamed EventType.
            /// </summary>
            public EventType EventType
            {
                get
                {
                    if (_link != null)
                    {
                        if (_timeouts)
                        { return (EventType)_link.ReadModel.TimeoutHandler.EventType; }
                        return (EventType)_link.ReadModel.LateDataHandler.EventType;
                    }
                    if (_section != null)
                    {
                        if (_timeouts)
                        {
                            if (_sync)
                            { return (EventType)_section.ReadObject.TimeoutHandler.EventType; }
                            return (EventType) _section.ReadObject.CyclicTimeoutHandler.EventType;
                        }
                        return (EventType)_section.ReadObject.LateDataHandler.EventType;
                    }
                    return EventType.NoEvent;
                }
                // The setter follows the same handler choice as the getter. It writes to the write
                // model only when the read value differs, so selecting the current value leaves
                // the write model untouched.
                set
                {
                    if (_link != null)
                    {
                        if (_timeouts)
                        {
                            if (_link.ReadModel.TimeoutHandler.EventType != (byte)value)
                            {
                                _link.WriteModel.TimeoutHandler.EventType = (byte)value;
                            }
                        }
                        else if (_link.ReadModel.LateDataHandler.EventType != (byte)value)
                        {
                            _link.WriteModel.LateDataHandler.EventType = (byte)value;
                        }
                    }
                    if (_section != null)
                    {
                        if (_timeouts)
                        {
                            if (_sync)
                            {
                                if (_section.ReadObject.TimeoutHandler.EventType != (byte)value)
                                {
                                    _section.WriteObject.TimeoutHandler.EventType = (byte)value;
                                }
                            }
                            else if (_section.ReadObject.CyclicTimeoutHandler.EventType != (byte)value)
                            {
                                _section.WriteObject.CyclicTimeoutHandler.EventType = (byte)value;
                            }
                        }
                        else if (_section.ReadObject.LateDataHandler.EventType != (byte)value)
                        {
                            _section.WriteObject.LateDataHandler.EventType = (byte)value;
                        }
                    }

                    // Both notifications are raised even when nothing was written, and EventName
                    // must be included because it is derived from EventType.
                    OnPropertyChanged("EventType");
                    OnPropertyChanged("EventName");
                }
            }

            /// <summary>
            /// For example, EventTask2 maps to its description, "Event Task 2".
            /// </summary>
            public string EventName
            {
                get
                {
                    return EnumDescriptionConverter.GetEnumDescription(EventType);
                }
            }

            /// <summary>
            /// Returning the description lets plain text displays of the item show the same label
            /// as EventName.
            /// </summary>
            public override string ToString()
            {
                return EventName;
            }
        }

        /// <summary>
        /// Yields all five values in declaration order, starting with NoEvent.
        /// </summary>
        public static IEnumerable<EventType> ErrorTasks
        {
            get { return from EventType type in Enum.GetValues(typeof(EventType)) select type; }
        }
        
        public static IEnumerable<TimeoutAction> TimeoutActions
        {
            get { return from TimeoutAction action in Enum.GetValues(typeof(TimeoutAction)) select action; }
        }

        public static IEnumerable<LateDataAction> LateDataActions
        {
            // NoHandler is filtered out of this list, while TimeoutActions above offers every
            // TimeoutAction value.
            get { return from LateDataAction action in Enum.GetValues(typeof(LateDataAction)) where action != LateDataAction.NoHandler select action; }
        }
    }
}
