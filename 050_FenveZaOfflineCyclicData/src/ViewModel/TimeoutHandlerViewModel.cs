/*
 * Exposes one timeout handler's action and timeout for editing, taken either from a cyclic link or
 * from a section. Reads always go to the handler of the read model or read object, and writes
 * always go to the handler of the write model or write object. Both sides pick the handler by the
 * same rule: the link when one was given, otherwise the section's TimeoutHandler when sync is true
 * and its CyclicTimeoutHandler when false. Each constructor fixes that choice for the object's
 * lifetime and builds EventTask for the same source.
 */
using System;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.Objects;
using static FenveZa.OfflineCyclicData.Utils.HandlersHelper;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    /// <summary>
    /// Edits the timeout handler of a link, or of a section (its sync timeout handler, else its
    /// cyclic one), as LateDataHandlerViewModel edits the late-data handler.
    /// </summary>
    public class TimeoutHandlerViewModel : ViewModelBase
    {
        private CyclicLinkViewModel _link;
        private SectionObjectWrapper _section;
        private bool _sync;

        /// <summary>
        /// The link wins. The section constructor leaves _link null, so _sync is only consulted for
        /// sections.
        /// </summary>
        private ITimeoutHandler ReadHandler =>
            _link != null ? _link.ReadModel.TimeoutHandler : _sync ? _section.ReadObject.TimeoutHandler : _section.ReadObject.CyclicTimeoutHandler;

        private ITimeoutHandler WriteHandler =>
            _link != null ? _link.WriteModel.TimeoutHandler : _sync ? _section.WriteObject.TimeoutHandler : _section.WriteObject.CyclicTimeoutHandler;

        public TimeoutAction Action
        {
            get { return ReadHandler.Action; }
            set
            {
                // The value is compared against the read side, so an unchanged value neither
                // writes nor raises PropertyChanged.
                if (ReadHandler.Action == value)
                {
                    return;
                }

                WriteHandler.Action = value;
                OnPropertyChanged("Action");
            }
        }

        public uint Timeout
        {
            get { return ReadHandler.Timeout; }
            set
            {
                if (ReadHandler.Timeout == value)
                {
                    return;
                }

                WriteHandler.Timeout = value;
                OnPropertyChanged("Timeout");
            }
        }

        public ErrorTaskViewModel EventTask { get; private set; }

        public TimeoutHandlerViewModel(CyclicLinkViewModel link)
        {
            if (link == null)
            {
                throw new ArgumentNullException("link");
            }

            _link = link;
            EventTask = new ErrorTaskViewModel(_link, true);
        }

        public TimeoutHandlerViewModel(SectionObjectWrapper section, bool sync)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            _section = section;
            _sync = sync;
            EventTask = new ErrorTaskViewModel(section, sync, true);
        }
    }
}
