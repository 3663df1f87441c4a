using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;

namespace FenveZa.Elrevia.Plugins.CustomMenus.DataTypes
{
    /// <summary>
    ///   A class to allow conversion of <see cref="DataTypeOptions" /> to and from other formats associated with custom parameters
    /// </summary>
    public static class DataTypeConverters
    {
        #region Conversion Methods

        /// <summary>
        ///   Converts the data type option of the custom parameter to its respective <see cref="DataTypeSize" />
        /// </summary>
        public static DataTypeSize TypeToSizeConverter(this DataTypeOptions type)
        {
            // Bool maps to Bit, the 8-bit types to Byte, the 16-bit types to Word and the 32-bit
            // types to Double. Any other option throws, so an enum value added later has to get a
            // case here before parameters of that type can be registered with a size counter.
            switch (type)
            {
                case DataTypeOptions.Bool:
                    return DataTypeSize.Bit;
                case DataTypeOptions.Int8:
                case DataTypeOptions.UInt8:
                    return DataTypeSize.Byte;
                case DataTypeOptions.Int16:
                case DataTypeOptions.UInt16:
                    return DataTypeSize.Word;
                case DataTypeOptions.Int32:
                case DataTypeOptions.UInt32:
                    return DataTypeSize.Double;
                default:
                    throw new NoTypeToSizeConversionException();
            }
        }

        /// <summary>
        ///   Gets the lowest number allowed for the given type
        /// </summary>
        /// <param name="type"> The datatype </param>
        public static long MinimumDataSize(DataTypeOptions type)
        {
            // The returned bounds are long, which is wide enough to hold every supported range,
            // including uint.MaxValue, without overflow. Bool and all unsigned types bottom out at
            // 0.
            switch (type)
            {
                case DataTypeOptions.Bool:
                case DataTypeOptions.UInt8:
                case DataTypeOptions.UInt16:
                case DataTypeOptions.UInt32:
                    return 0;
                case DataTypeOptions.Int8:
                    return sbyte.MinValue;
                case DataTypeOptions.Int16:
                    return short.MinValue;
                case DataTypeOptions.Int32:
                    return int.MinValue;
            }
            // This is reached only when no case returned, which means the option has no known
            // range.
            throw new System.ArgumentOutOfRangeException("type");
        }

        /// <summary>
        ///   Gets the highest number allowed for the given type
        /// </summary>
        /// <param name="type"> The DataType </param>
        public static long MaximumDataSize(DataTypeOptions type)
        {
            // Bool is treated as a 0..1 number. UInt32 returns 4294967295, which only fits because
            // the return type is long rather than int.
            switch (type)
            {
                case DataTypeOptions.Bool:
                    return 1;
                case DataTypeOptions.Int8:
                    return sbyte.MaxValue;
                case DataTypeOptions.UInt8:
                    return byte.MaxValue;
                case DataTypeOptions.Int16:
                    return short.MaxValue;
                case DataTypeOptions.UInt16:
                    return ushort.MaxValue;
                case DataTypeOptions.Int32:
                    return int.MaxValue;
                case DataTypeOptions.UInt32:
                    return uint.MaxValue;
            }
            throw new System.ArgumentOutOfRangeException("type");
        }

        /// <summary>
        ///   Converts a DataType option to the equivalent string representation
        /// </summary>
        /// <param name="datatype"> The datatype option </param>
        public static string DataTypeToStringConverter(DataTypeOptions datatype)
        {
            // These are the IEC type names used in the device description XML. They have to stay
            // the exact inverse of StringToDataTypeOptionConverter so that a round trip gives back
            // the same option.
            switch (datatype)
            {
                case DataTypeOptions.Bool:
                    return "BOOL";
                case DataTypeOptions.Int8:
                    return "SINT";
                case DataTypeOptions.UInt8:
                    return "USINT";
                case DataTypeOptions.Int16:
                    return "INT";
                case DataTypeOptions.UInt16:
                    return "UINT";
                case DataTypeOptions.Int32:
                    return "DINT";
                case DataTypeOptions.UInt32:
                    return "UDINT";
            }
            throw new System.ArgumentOutOfRangeException("datatype");
        }

        /// <summary>
        ///   Converts a DataType from the equivalent string representation
        /// </summary>
        /// <param name="dataType"> The datatype option </param>
        public static DataTypeOptions StringToDataTypeOptionConverter(string dataType)
        {
            //The below strings are NOT localised - they match the device description XML

            switch (dataType)
            {
                // Matching is case-sensitive and exact, so "bool" or " INT" throws instead of
                // mapping.
                case "BOOL":
                    return DataTypeOptions.Bool;
                case "DINT":
                    return DataTypeOptions.Int32;
                case "INT":
                    return DataTypeOptions.Int16;
                case "SINT":
                    return DataTypeOptions.Int8;
                case "UDINT":
                    return DataTypeOptions.UInt32;
                case "UINT":
                    return DataTypeOptions.UInt16;
                case "USINT":
                    return DataTypeOptions.UInt8;
                default:
                    throw new NoStringToStorageTypeConversionException();
            }
        }

        /// <summary>
        ///   Convert the DataStorageType to the desired String representation
        /// </summary>
        /// <param name="datastoragetype"> The DataStorageType </param>
        public static string DataStorageTypeToStringConverter(StorageTypeOptions datastoragetype)
        {
            // The returned text comes from localised resources, so it cannot be fed back into
            // StringToDataStorageTypeConverter, which expects the fixed enum-style names.
            switch (datastoragetype)
            {
                case StorageTypeOptions.Volatile:
                    return Properties.Resources.CustomParameter_StorageType_Volatile;
                case StorageTypeOptions.UserSave:
                    return Properties.Resources.CustomParameter_StorageType_User_Save;
                case StorageTypeOptions.PowerDownSave:
                    return Properties.Resources.CustomParameter_StorageType_Power_Down_Save;
                default:
                    throw new System.ArgumentOutOfRangeException("datastoragetype");
            }
        }

        /// <summary>
        ///   Converts a string to the corresponding DataStorageTypeOptions value
        /// </summary>
        /// <param name="dataStorageType"> The DataStorageType as a String </param>
        public static StorageTypeOptions StringToDataStorageTypeConverter(string dataStorageType)
        {
            // The accepted strings are the fixed names from the device description, not the
            // localised display strings. Any other value, including an empty attribute, throws.
            switch (dataStorageType)
            {
                case "PowerDownSave":
                    return StorageTypeOptions.PowerDownSave;
                case "UserSave":
                    return StorageTypeOptions.UserSave;
                case "Volatile":
                    return StorageTypeOptions.Volatile;
                default:
                    throw new NoStringToStorageTypeConversionException();
            }
        }

        /// <summary>
        ///   Returns a list of all supported DataStorageTypes
        /// </summary>
        public static string[] GetAllSupportedDataStorageTypeStrings()
        {
            // The order here is Volatile, UserSave, PowerDownSave. Anything that uses an index
            // into this list depends on that order.
            return new[]
                   {
                       DataStorageTypeToStringConverter(StorageTypeOptions.Volatile),
                       DataStorageTypeToStringConverter(StorageTypeOptions.UserSave),
                       DataStorageTypeToStringConverter(StorageTypeOptions.PowerDownSave)
                   };
        }

        /// <summary>
        ///   Returns a list of all supported DataTypes
        /// </summary>
        public static string[] GetAllSupportedDataTypeStrings()
        {
            // The order runs from Bool through the types of increasing width, signed before
            // unsigned at each width.
            return new[] {
                             DataTypeToStringConverter(DataTypeOptions.Bool),
                             DataTypeToStringConverter(DataTypeOptions.Int8),
                             DataTypeToStringConverter(DataTypeOptions.UInt8),
                             DataTypeToStringConverter(DataTypeOptions.Int16),
                             DataTypeToStringConverter(DataTypeOptions.UInt16),
                             DataTypeToStringConverter(DataTypeOptions.Int32),
                             DataTypeToStringConverter(DataTypeOptions.UInt32)
                         };
        }

        /// <summary>
        ///   If the passed CustomParameter has a type which can have positive or negative values, this returns true.  Otherwise (only on 0 or above) this returns false
        /// </summary>
        /// <param name="customParameter"> CustomParameter being checked </param>
        public static bool IsValueSigned(ICustomParameter customParameter)
        {
            // Any type not listed here as unsigned counts as signed, including an option added
            // later.
            return !((customParameter.DataType == DataTypeOptions.UInt32) || (customParameter.DataType == DataTypeOptions.UInt16) || (customParameter.DataType == DataTypeOptions.UInt8) || (customParameter.DataType == DataTypeOptions.Bool));
        }

        #endregion
    }
}
