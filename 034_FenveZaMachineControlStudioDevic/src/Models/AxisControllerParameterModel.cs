/*
 * Holds three controller-level parameters (controller id, runtime event task and sync network
 * delay in microseconds) as bindable decimal properties. It reads them from a connector and writes
 * them back. Loading goes through AbstractViewModel.LoadData, which calls the empty read-only step
 * and then LoadWritableData. SaveData writes all three values back.
 */
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using System;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models
{
    public class AxisControllerParameterModel : AbstractViewModel
    {
        /// <summary>
        /// Backing fields are changed only through UpdateProperty, so a real change raises
        /// PropertyChanged when events are enabled.
        /// </summary>
        private decimal _controllerId;
        private decimal _runtimeEventTask;
        private decimal _syncControlNetworkDelayUs;

        public decimal ControllerId
        {
            get { return _controllerId; }
            set { UpdateProperty("ControllerId", ref _controllerId, value); }
        }

        public decimal RuntimeEventTask
        {
            get { return _runtimeEventTask; }
            set { UpdateProperty("RuntimeEventTask", ref _runtimeEventTask, value); }
        }

        public decimal SyncControlNetworkDelayUs
        {
            get { return _syncControlNetworkDelayUs; }
            set { UpdateProperty("SyncControlNetworkDelayUs", ref _syncControlNetworkDelayUs, value); }
        }

        /// <summary>
        /// Left empty because this model has no read-only values; all three are loaded as writable.
        /// </summary>
        protected override void LoadReadOnlyData(IConnector con)
        {
        }

        protected override void LoadWritableData(IConnector con)
        {
            // Each property setter uses UpdateProperty, so loading a value equal to the current
            // one raises no notification. The last argument of each call is the fallback handed to
            // the helper.
            ControllerId = HelperMethods.GetParameterDecimalValue(con, ParameterIds.ControllerId, Decimal.One);
            RuntimeEventTask = HelperMethods.GetParameterDecimalValue(con, ParameterIds.RuntimeEventTask, Decimal.Zero);
            SyncControlNetworkDelayUs = HelperMethods.GetParameterDecimalValue(con, ParameterIds.SyncControlNetworkDelayUs, 3000);
        }

        public override void SaveData(IConnector con)
        {
            // All three values are written whether or not they changed; the caller decides when
            // saving happens.
            HelperMethods.SetParameterDecimalValue(con, ParameterIds.ControllerId, ControllerId);
            HelperMethods.SetParameterDecimalValue(con, ParameterIds.RuntimeEventTask, RuntimeEventTask);
            HelperMethods.SetParameterDecimalValue(con, ParameterIds.SyncControlNetworkDelayUs, SyncControlNetworkDelayUs);
        }
    }
}
