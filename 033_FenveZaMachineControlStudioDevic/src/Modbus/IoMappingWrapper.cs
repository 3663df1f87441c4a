using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus
{
    class IoMappingWrapper
    {
        /// <summary>
        /// Gets the descriptions of the bits of each of the two words.
        /// </summary>
        public string[,] BitDesc { get; private set; }

        /// <summary>
        /// Gets the bit mappings for the two words.
        /// </summary>
        public IIoMapping[,] BitMapping { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Desc { get; private set; }

        /// <summary>
        /// Gets whether the channel is a trigger or not.
        /// </summary>
        public bool IsTrigger { get { return this.RegisterCount == 0; } }

        /// <summary>
        /// Gets the mapping of the parameter.
        /// </summary>
        public IIoMapping Mapping { get; private set; }

        /// <summary>
        /// Gets the parameter ID.
        /// </summary>
        public long ParameterId { get; private set; }

        /// <summary>
        /// Gets the visible name of the parameter.
        /// </summary>
        public string ParameterVisibleName { get; private set; }

        /// <summary>
        /// Gets the count of registers.
        /// </summary>
        public int RegisterCount { get; private set; }
        
        /// <summary>
        /// Gets the descriptions of the register subitems.
        /// </summary>
        public string[] RegisterDescription { get; private set; }

        /// <summary>
        /// Gets the mappings of the register subitems.
        /// </summary>
        public IIoMapping[] RegisterMapping { get; private set; }

        /// <summary>
        /// Gets the current mapping of the ModbusMaster.
        /// </summary>
        public static IoMappingWrapper FromIParameter(IParameter parameter)
        {
            // Each subelement of the parameter is one register; a parameter with no subelements
            // gives zero registers, which IsTrigger treats as a trigger channel.
            int regCount = parameter.SubElements.Count;
            IoMappingWrapper map = new IoMappingWrapper()
            {
                Mapping = parameter.IoMapping,
                ParameterId = parameter.Id,
                ParameterVisibleName = parameter.VisibleName,
                RegisterCount = regCount,
                RegisterMapping = new IIoMapping[regCount],
                BitMapping = new IIoMapping[regCount, 16],
                Desc = parameter.Description,
                RegisterDescription = new string[regCount],
                BitDesc = new string[regCount, 16]
            };
            // Arrays are sized from the register count before the loop, so the register and bit
            // tables always have matching first dimensions.
            for (int iRegister = 0; iRegister < map.RegisterCount; ++iRegister)
            {
                map.RegisterMapping[iRegister] = parameter.SubElements[iRegister].IoMapping;
                map.RegisterDescription[iRegister] = parameter.SubElements[iRegister].Description;
                // Bit slots are fixed at 16 per register; a register with more than 16 subelements
                // would index past the array and throw IndexOutOfRangeException. Slots beyond the
                // actual bit count stay null.
                for (int iBit = 0; iBit < parameter.SubElements[iRegister].SubElements.Count; iBit++)
                {
                    map.BitMapping[iRegister, iBit] = parameter.SubElements[iRegister].SubElements[iBit].IoMapping;
                    map.BitDesc[iRegister, iBit] = parameter.SubElements[iRegister].SubElements[iBit].Description;
                }
            }
            // The wrapper copies mapping references and descriptions once; later edits to the
            // parameter's structure are not reflected.
            return map;
        }
    }
}
