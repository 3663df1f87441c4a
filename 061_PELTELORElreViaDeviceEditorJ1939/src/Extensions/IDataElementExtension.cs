/*
 * Reads unsigned integer and boolean values of device data elements by parsing their IEC text with
 * the language model converter, returning 0 or false instead of throwing on any failure.
 */
using _3S.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class IDataElementExtension
    {
        /// <summary>
        /// Parses the element's DefaultValue, whereas ReadUIntValue parses the current Value.
        /// </summary>
        public static uint ReadDefaultUIntValue(this _3S.ElreVia.DeviceObject.IDataElement dataElement)
        {
            uint uiValue = 0;
            try
            {
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(
                    dataElement.DefaultValue,
                    out object oValue,
                    out _3S.ElreVia.Core.LanguageModel.TypeClass oType);
                // Convert.ToUInt32 throws OverflowException for negative or too large results, so
                // text such as -1 falls into the catch and yields 0; 0 therefore means both a real
                // zero and a failure.
                uiValue = Convert.ToUInt32(oValue);
            }
            catch
            {

            }

            return uiValue;
        }

        public static uint ReadUIntValue(this _3S.ElreVia.DeviceObject.IDataElement dataElement)
        {
            uint uiValue = 0;
            try
            {
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(
                    dataElement.Value,
                    out object oValue,
                    out _3S.ElreVia.Core.LanguageModel.TypeClass oType);
                uiValue = Convert.ToUInt32(oValue);
            }
            catch
            {

            }

            return uiValue;
        }

        /// <summary>
        /// A failed conversion returns false, which cannot be told apart from a real FALSE.
        /// </summary>
        public static bool ReadBoolValue(this _3S.ElreVia.DeviceObject.IDataElement dataElement)
        {
            bool bValue = false;
            try
            {
                bValue = APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetBoolean(
                        dataElement.Value);
            }
            catch
            {

            }

            return bValue;
        }
    }
}
