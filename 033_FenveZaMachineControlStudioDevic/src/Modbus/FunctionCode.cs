namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus
{
    /// <summary>
    /// Enumerates Modbus function codes.
    /// </summary>
    public enum FunctionCode : ushort
    {
        /// <summary>
        /// Reading from registers in coils.
        /// </summary>
        ReadCoils = 0x01,

        /// <summary>
        /// Reading from registers in discrete inputs.
        /// </summary>
        ReadDiscreteInputs = 0x02,

        /// <summary>
        /// Reading from registers in holding registers.
        /// </summary>
        ReadHoldingRegisters = 0x03,

        /// <summary>
        /// Reading from registers in input registers.
        /// </summary>
        ReadInputRegisters = 0x04,

        /// <summary>
        /// Write to registers in coils.
        /// </summary>
        WriteSingleCoil = 0x05,

        /// <summary>
        /// Write to registers in holding registers.
        /// </summary>
        WriteSingleRegister = 0x06,

        /// <summary>
        /// Write to registers in coils.
        /// </summary>
        WriteMultipleCoils = 0x0F,

        /// <summary>
        /// Write to registers in holding registers.
        /// </summary>
        WriteMultipleRegisters = 0x10,

        /// <summary>
        /// Write to registers in holding registers and reading from registers in holding registers.
        /// </summary>
        ReadWriteMultipleRegisters = 0x17
    }
}
