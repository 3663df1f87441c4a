/*
 * Holds raw DBC attribute text for ECUs, messages and signals and converts it on demand into
 * typed, nullable values. ReadAttribute strips surrounding quotes, maps 0 and 1 to booleans and
 * converts the text to the requested type. Anything missing or unconvertible becomes null for the
 * nullable properties, and EcuName fills those gaps with 0 or false.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Attributes
{
    internal abstract class AttributeBase
    {
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();

        /// <summary>
        /// Any exception, such as a null value, non-numeric text or a number out of range, returns
        /// default instead of propagating. For example, "300" read as byte? overflows and yields
        /// null, and a missing key also yields default.
        /// </summary>
        public T ReadAttribute<T>(string id) 
        {
            try
            {
                if (Attributes.TryGetValue(id, out string value))
                {
                    if (value.StartsWith("\"") && value.EndsWith("\""))
                    {
                        // Trim removes all leading and trailing quote characters, so "12" with its
                        // quotes becomes 12 before conversion.
                        value = value.Trim('\"');
                    }

                    // For a nullable target such as byte?, conversion runs on the underlying byte
                    // because ChangeType cannot target Nullable<T>; the boxed result then unboxes
                    // into T.
                    var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

                    if (type == typeof(bool))
                    {
                        if (value == "0")
                        {
                            value = bool.FalseString;
                        }
                        else if (value == "1")
                        {
                            value = bool.TrueString;
                        }
                    }

                    return (T)System.Convert.ChangeType(value, type);
                }
            }
            catch
            {
                return default;
            }

            return default;
        }
    }

    internal class SignalAttributes : AttributeBase
    {
        public uint? SPN => ReadAttribute<uint?>("SPN");
    }

    internal class MessageAttributes : AttributeBase
    {
        public Dictionary<string, SignalAttributes> Signals = new Dictionary<string, SignalAttributes>();
    }

    internal class EcuAttributes : AttributeBase
    {
        public byte? StationAddress => ReadAttribute<byte?>("NmStationAddress");
        public bool? AddressClaimingCapable => ReadAttribute<bool?>("NmJ1939AAC");
        public byte? IndustryGroup => ReadAttribute<byte?>("NmJ1939IndustryGroup");
        public byte? System => ReadAttribute<byte?>("NmJ1939System");
        public byte? SystemInstance => ReadAttribute<byte?>("NmJ1939SystemInstance");
        public byte? Function => ReadAttribute<byte?>("NmJ1939Function");
        public byte? FunctionInstance => ReadAttribute<byte?>("NmJ1939FunctionInstance");
        public byte? EcuInstance => ReadAttribute<byte?>("NmJ1939ECUInstance");
        public ushort? ManufacturerCode => ReadAttribute<ushort?>("NmJ1939ManufacturerCode");
        public uint? IdentityNumber => ReadAttribute<uint?>("NmJ1939IdentityNumber");   

        /// <summary>
        /// Built fresh on each access from the current attribute texts; a missing attribute becomes
        /// 0 or false, and Reserved is always false.
        /// </summary>
        public EcuName EcuName => new EcuName
        {
            IsArbitraryAddressCapable = AddressClaimingCapable ?? false,
            IdentityNumber = IdentityNumber ?? 0,
            IndustryGroup = IndustryGroup ?? 0,
            VehicleSystemInstance = SystemInstance ?? 0,
            VehicleSystem = System ?? 0,
            Reserved = false,
            Function = Function ?? 0,
            FunctionInstance = FunctionInstance ?? 0,
            EcuInstance = EcuInstance ?? 0,
            ManufacturerCode = ManufacturerCode ?? 0
        };
    }
}
