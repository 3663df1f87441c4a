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

        public TopLevelDeviceViewModel(DeviceObjectWrapper device, SectionViewModel section)
        {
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

        public List<LinkDeviceViewModel> Options { get; private set; }

        public override IMetaObject MetaObject => _device.MetaObject;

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
