using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.OfflineCyclicData.Objects;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    /// <summary>
    /// View model of a top-level device of the project (a drive or a controller): its fitted
    /// Ethernet link device and the link devices of its option modules, each with this as parent.
    /// </summary>
    public class TopLevelDeviceViewModel : WrappedObjectViewModelBase
    {
        private readonly DeviceObjectWrapper _device;
        private readonly bool _selectOptions;

        public TopLevelDeviceViewModel(DeviceObjectWrapper device, SectionViewModel section)
            : this(device, section, true)
        {
        }

        /// <summary>A device of no section (the download tab's list).</summary>
        public TopLevelDeviceViewModel(DeviceObjectWrapper device, bool createOnlyValid)
            : this(device, null, createOnlyValid)
        {
        }

        /// <summary>
        /// createOnlyValid (the mappings tab's name for it): ticking the drive ticks its option
        /// modules too (otherwise only its fitted Ethernet).
        /// </summary>
        public TopLevelDeviceViewModel(DeviceObjectWrapper device, SectionViewModel section, bool createOnlyValid)
        {
            _selectOptions = createOnlyValid;
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            _device = device;
            if (device.FittedEthernet != null)
            {
                FittedEthernet = new LinkDeviceViewModel(device.FittedEthernet, section) { Parent = this };
            }

            Options = device.Options.Select(o => new LinkDeviceViewModel(o, section) { Parent = this }).ToList();
        }

        public LinkDeviceViewModel FittedEthernet { get; private set; }

        /// <summary>
        /// The drive is ticked when its fitted Ethernet is (a drive without one: when all its option
        /// modules are, null when some are); ticking it ticks the link devices that may be ticked.
        /// </summary>
        public bool? IsSelected
        {
            get
            {
                if (FittedEthernet != null)
                {
                    return FittedEthernet.IsSelected;
                }

                if (Options.Count > 0 && Options.All(o => o.IsSelected == true))
                {
                    return true;
                }

                return Options.Any(o => o.IsSelected == true) ? (bool?)null : false;
            }
            set
            {
                if (FittedEthernet != null && FittedEthernet.CanSelect)
                {
                    FittedEthernet.IsSelected = value;
                }

                if (_selectOptions || FittedEthernet == null)
                {
                    foreach (var option in Options.Where(o => o.CanSelect))
                    {
                        option.IsSelected = value;
                    }
                }

                OnPropertyChanged("IsSelected");
            }
        }

        public List<LinkDeviceViewModel> Options { get; private set; }

        public override IMetaObject MetaObject => _device.MetaObject;

        /// <summary>
        /// The address the drive is reached at: its fitted Ethernet's, else its first option's that
        /// has one (null while the addresses are not known yet).
        /// </summary>
        public FenveZa.CommsServer.CommsAddress CommsAddress =>
            FittedEthernet?.ReadModel.Address ?? Options.Select(o => o.ReadModel.Address).FirstOrDefault(a => a != null);

        public override string DisplayName => MetaObject?.Name;

        public override void Dispose()
        {
            FittedEthernet?.Dispose();
            foreach (var option in Options)
            {
                option.Dispose();
            }
        }
    }
}
