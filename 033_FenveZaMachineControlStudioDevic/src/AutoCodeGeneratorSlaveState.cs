using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus;

namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster
{
    /// <summary>
    /// class used to keep track of slave parameters while generating auto code
    /// </summary>
    class AutoCodeGeneratorSlaveState
    {
        /// <summary>
        /// Gets or sets the short name (last part of dotted name) of the current slave
        /// </summary>
        public string ShortSlaveName { get; set; }

        /// <summary>
        /// Gets or sets the parameter set for the current slave device
        /// </summary>
        public IParameterSet SlaveParamSet { get; set; }

        /// <summary>
        /// Gets or sets the init lines for the current slave
        /// </summary>
        public List<ChannelInitWrapper> InitLines { get; set; }

        /// <summary>
        /// Gets or sets the scan channels for the current slave
        /// </summary>
        public List<ChannelWrapper> ScanChannels { get; set; }

        /// <summary>
        /// Gets or sets the scan channels i/o vars for the current slave
        /// </summary>
        public List<IoMappingWrapper> ScanChannelIoMappings { get; set; }

    }
}
