using _3S.ElreVia.Core.LanguageModel;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster.Modbus
{
    class ParameterWrapper
    {
        private readonly IConverterFromIEC _iecConverter;

        /// <summary>
        /// Creates a new parameter instance.
        /// </summary>
        public ParameterWrapper(IParameter param)
        {
            _iecConverter = LanguageModelMgr.GetConverterFromIEC();
            this.Parameter = param;
        }

        /// <summary>
        /// Gets whether the inner parameter is not null.
        /// </summary>
        public bool Exists { get { return this.Parameter != null; } }

        /// <summary>
        /// Get the parameter.
        /// </summary>
        public IDataElement Parameter { get; }

        /// <summary>
        /// Reads a boolean value of the specified component aka struct member.
        /// </summary>
        public bool ReadBooleanValue(string component)
        {
            // Throws if the named component does not exist, since the indexer result is
            // dereferenced directly.
            return _iecConverter.GetBoolean(Parameter[component].Value);
        }

        /// <summary>
        /// Reads a number value of the specified component aka struct member.
        /// </summary>
        public T ReadNumberValue<T>(string component) where T : System.IConvertible
        {
            // GetInteger reports the value as an object; anything that is not IConvertible,
            // including null, falls through to default(T), so an unparsable value reads as 0.
            object value = null;
            TypeClass type = TypeClass.UNKNOWN;
            _iecConverter.GetInteger(Parameter[component].Value, out value, out type);
            if (value is System.IConvertible iconv)
            {
                // ToType can throw OverflowException when the stored number does not fit T, for
                // example 70000 read as ushort.
                return (T)iconv.ToType(typeof(T), null);
            }

            return default(T);
        }
    }
}
