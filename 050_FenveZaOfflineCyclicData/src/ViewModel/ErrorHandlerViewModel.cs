using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    /// <summary>
    /// The view model for the error handling settings of a cyclic device.
    /// </summary>
    public class ErrorHandlerViewModel : ViewModelBase
    {
        /// <summary>
        /// Held only in this view model; setting it does not write to any device or link model.
        /// </summary>
        private int _eventTaskId;

        /// <summary>
        /// Gets or sets the Id of the event task.
        /// </summary>
        /// <value>
        /// The event task identifier.
        /// </value>
        public int EventTaskId
        {
            get { return _eventTaskId; }
            set
            {
                // Equal values return early, so bindings that write back the same id raise no
                // change notice.
                if (_eventTaskId == value)
                {
                    return;
                }

                _eventTaskId = value;
                OnPropertyChanged("EventTaskId");
            }
        }

    }
}
