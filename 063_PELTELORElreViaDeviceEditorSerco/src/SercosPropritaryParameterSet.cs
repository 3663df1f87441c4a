/*
 * Holds one proprietary Sercos parameter set: configuration and default bytes, byte length, EIDN,
 * phase and child parameters. It converts those bytes to and from the bracketed text "[a,b,c]"
 * used for editing. SetValue parses text with ConvertStringToArray and copies the result into
 * byConfigData in place. GetValue and GetDefault format bytes with ConvertArrayToString in
 * hexadecimal through the IEC converters from APEnvironment.LanguageModelMgr.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;

using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    internal class SercosPropritaryParameterSet
    {
        #region members

        #region needed

        /// <summary>
        /// Editable
        /// </summary>
        public bool bEditable;

        /// <summary>
        /// Visible
        /// </summary>
        public bool bVisible = true;

        /// <summary>
        /// Lange im Byte
        /// </summary>
        public uint uiByteLength;

        /// <summary>
        /// Konfigurationsdaten
        /// </summary>
        public byte[] byConfigData;

        /// <summary>
        /// Defaultdaten
        /// </summary>
        public byte[] byDefData;

        /// <summary>
        /// EIDN
        /// </summary>
        public EIDN EIDN;

        /// <summary>
        /// Offset vom EIDN
        /// </summary>
        public uint uiEIDNOffset;

        /// <summary>
        /// Ist Prozedurkommando
        /// </summary>
        public bool bIsProcedureCommand;

        public uint uiPhase = 2;

        #endregion

        #region needed in phase3

        /// <summary>
        /// EIDN-List for slave
        /// </summary>
        public string stEIDNList = string.Empty;

		#endregion

		#region childs

        /// <summary>
        /// Parameters
        /// </summary>
        public List<SercosParameter> Parameters = new List<SercosParameter>();

		#endregion

		#endregion

		#region behaviour

		/// <summary>
		/// Scalars and array references are copied, so byConfigData and byDefData stay shared with
		/// the original and an edit through SetValue shows in both. Children are deep-copied by
		/// concrete type and appended to whatever Parameters already holds. uiEIDNOffset and
		/// stEIDNList are not copied.
		/// </summary>
		public void Clone(SercosPropritaryParameterSet original)
        {
            this.bEditable = original.bEditable;
            this.bVisible = original.bVisible;
            this.uiByteLength = original.uiByteLength;
            this.byConfigData = original.byConfigData;
            this.byDefData = original.byDefData;
            this.EIDN = original.EIDN;
            this.uiPhase = original.uiPhase;
            this.bIsProcedureCommand = original.bIsProcedureCommand;

            foreach(SercosParameter sP in original.Parameters)
            {
                if (sP is SercosPropritaryParameter)
                {
                    SercosPropritaryParameter original2 = sP as SercosPropritaryParameter;
                    SercosPropritaryParameter newSercosPropritaryParameter = new SercosPropritaryParameter();
                    newSercosPropritaryParameter.Clone(original2);
                    this.Parameters.Add(newSercosPropritaryParameter);
                }
                else
                {
                    // Every child that is not a SercosPropritaryParameter is handled as a
                    // SercosPropritarySection.
                    SercosPropritarySection original2 = sP as SercosPropritarySection;
                    SercosPropritarySection newSercosPropritarySection = new SercosPropritarySection();
                    newSercosPropritarySection.Clone(original2);
                    this.Parameters.Add(newSercosPropritarySection);
                }
            }
        }

        public bool IsVisible { get { return bVisible; } }

        public string GetDefault { get { return ConvertArrayToString(byDefData); } }

        public string GetValue { get { return ConvertArrayToString(byConfigData); } }

        public void SetValue(string stValue)
        {
            // Example: with uiByteLength 4, "[1,2]" becomes 01 02 00 00 and overwrites the start
            // of byConfigData. A null parse result, a null config or a longer array leaves the
            // config unchanged without any signal.
            byte[] byData = ConvertStringToArray(stValue, uiByteLength);

            if (byData != null)
            {
                if ((byConfigData != null) && (byData.Length <= byConfigData.Length))
                    byData.CopyTo(byConfigData, 0);
            }
        }

        /// <summary>
        /// Parses "[a,b,c]" into a byte array of length uiNumber, padding unset bytes with zero.
        /// Returns null when more values than uiNumber are given or a value cannot be converted.
        /// </summary>
        internal static byte[] ConvertStringToArray(string stValue, uint uiNumber)
        {
            byte[] byRet = null;
            string[] stSplit;
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // Brackets are removed wherever they occur, so only the commas separate the values.
            stValue = stValue.Replace("[", "").Replace("]", "");

            stSplit = stValue.Split(new char[] { ',' });

            // Fewer values than uiNumber leave the trailing bytes zero, while more values return
            // null without parsing.
            if (stSplit.Length <= uiNumber)
            {
                byRet = new byte[uiNumber];

                TypeClass tc;
                object to;
                int i = 0;
                // A value that fails to parse or exceeds a byte stops the loop and null is
                // returned.
                try
                {
                    foreach (string v in stSplit)
                    {
                        conv.GetInteger(v, out to, out tc);
                        byRet[i] = Convert.ToByte(to);
                        i++;
                    }
                }
                catch 
                {
                    byRet = null;
                }
            }
            return byRet;
        }

        internal static string ConvertArrayToString(byte[] byAddress, DisplayMode displaymode)
        {
            if (byAddress != null)
            {
                // The result is "[" followed by each byte as formatted by the converter, comma
                // separated, then "]". A null array gives an empty string and an empty array gives
                // "[]".
                string stRet = "[";
                IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, displaymode);
                for (int ii = 0; ii < byAddress.Length; ii++)
                {
                    stRet += conv.GetInteger(byAddress[ii], TypeClass.Byte);
                    if( ii < (byAddress.Length - 1) )
                        stRet += ",";
                }
                stRet += "]";
                return stRet;
            }
            return string.Empty;
        }

        internal static string ConvertArrayToString(byte[] byAddress)
        {
            // Hexadecimal is the display used by GetValue and GetDefault.
            return ConvertArrayToString(byAddress, DisplayMode.Hexadecimal);
        }

        #endregion
    }
}
