/*
 * Exposes the late-data action of either a cyclic link or a section, together with an error task
 * view model built for the same target. Each constructor sets only one of _link and _section, so
 * the property works against whichever one was passed in.
 */
using System;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.Objects;
using static FenveZa.OfflineCyclicData.Utils.HandlersHelper;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    public class LateDataHandlerViewModel : ViewModelBase
    {
        private CyclicLinkViewModel _link;
        private SectionObjectWrapper _section;

        /// <summary>
        /// The getter reads from the link's read model when a link is set, and otherwise from the
        /// section's read object. The setter checks each target that is set: it returns early if
        /// the read side already holds the value, otherwise it writes the write side and then
        /// raises the change notification.
        /// </summary>
        public LateDataAction Action
        {
            get
            {
                if (_link == null)
                {
                    return _section.ReadObject.LateDataHandler.Action;
                }
                else
                {
                    return _link.ReadModel.LateDataHandler.Action;
                }
            }
            set
            {
                if (_link != null)
                {
                    if (_link.ReadModel.LateDataHandler.Action == value)
                    {
                        return;
                    }

                    _link.WriteModel.LateDataHandler.Action = value;
                }

                if (_section != null)
                {
                    if (_section.ReadObject.LateDataHandler.Action == value)
                    {
                        return;
                    }

                    _section.WriteObject.LateDataHandler.Action = value;
                }

                OnPropertyChanged("Action");
            }
        }

        public ErrorTaskViewModel EventTask
        {
            get;
            private set;
        }

        public LateDataHandlerViewModel(CyclicLinkViewModel link)
        {
            if (link == null)
            {
                throw new ArgumentNullException("link");
            }

            _link = link;
            EventTask = new ErrorTaskViewModel(_link, false);
        }

        /// <summary>
        /// A null section throws. The sync flag is handed straight to the error task view model and
        /// is not used anywhere else here.
        /// </summary>
        public LateDataHandlerViewModel(SectionObjectWrapper section, bool sync)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            _section = section;
            EventTask = new ErrorTaskViewModel(section, sync, false);
        }
    }
}
