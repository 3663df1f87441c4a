using System;
using System.Globalization;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// Reads and writes the parameters of a parameter set as numbers, flags and texts. The values
    /// are IEC literals. A getter without default throws when the parameter is missing or its value
    /// is no literal of the kind; the ...Def getters give the default then. A setter throws when the
    /// parameter is missing.
    /// </summary>
    internal class ParamAccessor
    {
        private readonly IParameterSet m_ps;

        public ParamAccessor(IParameterSet ps)
        {
            m_ps = ps;
        }

        public bool Contains(long lParameterId)
        {
            return m_ps.Contains(lParameterId);
        }

        /// <summary>
        /// A missing parameter counts as not writable; otherwise its offline access decides.
        /// </summary>
        public bool IsWritable(long lParameterId)
        {
            IParameter p = m_ps.GetParameter(lParameterId);
            return p != null && (p.GetAccessRight(false) & AccessRight.Write) != 0;
        }

        public string GetText(long lParameterId)
        {
            return Get(lParameterId).Value;
        }

        public string GetTextDef(long lParameterId, string stDefault)
        {
            IParameter p = m_ps.GetParameter(lParameterId);
            return p != null ? p.Value : stDefault;
        }

        public long GetLong(long lParameterId)
        {
            return ToLong(GetText(lParameterId));
        }

        public long GetLongDef(long lParameterId, long lDefault)
        {
            try
            {
                return Contains(lParameterId) ? GetLong(lParameterId) : lDefault;
            }
            catch (FormatException)
            {
                return lDefault;
            }
            catch (OverflowException)
            {
                return lDefault;
            }
        }

        public bool GetBool(long lParameterId)
        {
            return ToBool(GetText(lParameterId));
        }

        public bool GetBoolDef(long lParameterId, bool bDefault)
        {
            try
            {
                return Contains(lParameterId) ? GetBool(lParameterId) : bDefault;
            }
            catch (FormatException)
            {
                return bDefault;
            }
        }

        /// <summary>
        /// bHaveIt becomes false when the parameter is missing or its value is no number; the result
        /// is 0 then.
        /// </summary>
        public double GetDouble(long lParameterId, ref bool bHaveIt)
        {
            IParameter p = m_ps.GetParameter(lParameterId);
            try
            {
                if (p != null)
                {
                    object oValue;
                    TypeClass tc;
                    APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetReal(p.Value, out oValue, out tc);
                    return Convert.ToDouble(oValue, CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException)
            {
            }
            bHaveIt = false;
            return 0;
        }

        public void SetText(long lParameterId, string stValue)
        {
            Get(lParameterId).Value = stValue;
        }

        public void SetLong(long lParameterId, long lValue)
        {
            SetText(lParameterId, FromLong(lValue));
        }

        public void SetBool(long lParameterId, bool bValue)
        {
            SetText(lParameterId, APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal).GetBoolean(bValue));
        }

        private IParameter Get(long lParameterId)
        {
            IParameter p = m_ps.GetParameter(lParameterId);
            if (p == null)
                throw new ArgumentException("The device has no parameter " + lParameterId);
            return p;
        }

        public static string FromLong(long lValue)
        {
            return lValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An IEC integer literal ("4096", "16#1000", "UDINT#5"); anything else throws.
        /// </summary>
        public static long ToLong(string stValue)
        {
            object oValue;
            TypeClass tc;
            APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stValue, out oValue, out tc);
            return Convert.ToInt64(oValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// TRUE or FALSE (any case); anything else throws.
        /// </summary>
        public static bool ToBool(string stValue)
        {
            return APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetBoolean(stValue);
        }
    }
}
