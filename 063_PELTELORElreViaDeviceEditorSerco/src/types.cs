/*
 * Defines the in-memory model that the Sercos III device editor builds from its interface data.
 * EIDN packs a Sercos or product IDN into one 32-bit value, parses and prints its text form, and
 * reports bad text to the message storage; IDNITEM, CCSetting and the function group classes use
 * it as their identity. FunctionGroupItem, FunctionGroupData and MultipleChannel hold function
 * group and channel settings, IDNITEM holds one parameter, and CCSetting with CrossCommunication
 * hold the producer and consumers of a cross-communication link. PossibleValue and the
 * SercosPropritary section and parameter classes form the editable entries of a proprietary
 * section tree.
 */
#region Using-Directives
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using _3S.ElreVia;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

#endregion

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    #region EIDN
    /// <summary>
    /// Einheitliche IDN (eindeutig für S IDN und P IDN)
    /// </summary>
    // SIDN = 0 for EIDN of Parameter >> not S-IDN !!!!!!
    // SE of S-IDN >0 for srv. IDNs

    public class EIDN
    {
        /// <summary>
        /// Each field has a fixed slot in Bin: uiIDN the low 12 bits, usParamSet bits 12 to 14,
        /// bPParameter bit 15, uiSE bits 16 to 23 and uiSI bits 24 to 31. bIsSIVariable has no
        /// slot, so Bin, Equals and GetHashCode all ignore it.
        /// </summary>
        public uint uiSI = 0;
        public uint uiIDN = 0;
        public uint uiSE = 0;
        public bool bPParameter = false;
        public ushort usParamSet = 0;
        // variable instance needed until instance taken

        public bool bIsSIVariable = false;

        public EIDN()
        {
            uiSI = 0;
            uiIDN = 0;
            uiSE = 0;
            usParamSet = 0;
            bPParameter = false;
            bIsSIVariable = false;
        }

        /// <summary>
        /// Packs the fields and masks each one to its slot, so values that are too large wrap: an
        /// IDN of 4097 is stored as 1, and a parameter set of 9 as 1. For example, S-0-1050.2.3
        /// gives 0x41A | 3 &lt;&lt; 16 | 2 &lt;&lt; 24 = 0x0203041A, and P-1-0010.0.0 gives 0x8000
        /// | 0x1000 | 0x00A = 0x900A.
        /// </summary>
        public uint Bin
        {
            get
            {
                return (uint)((((usParamSet & 0x07) << 12) |
                              (((int)uiIDN) & 0x0FFF) |
                              (((int)uiSI) & 0xFF) << 24 |
                              ((((int)uiSE) & 0xFF) << 16) |
                              (bPParameter ? 0x8000 : 0)));
            }
            // The inverse of the getter; it overwrites every field except bIsSIVariable.
            set
            {
                bPParameter = ((value & 0x8000) != 0);
                usParamSet = (ushort)((value >> 12) & 0x07);
                uiIDN = (value & 0x0FFF);
                uiSI = (value >> 24 & 0xFF);
                uiSE = (value >> 16 & 0xFF);
            }
        }

        /// <summary>
        /// Masks off the top byte, so two EIDNs match when their IDN, set, P flag and SE agree,
        /// whatever their SI. For example, 0x0203041A and 0x0503041A compare equal.
        /// </summary>
        public bool CompareWithoutSI(EIDN idncompare)
        {
            uint me = Bin;
            uint other = idncompare.Bin;
            if ((me & 0x00FFFFFF) == (other & 0x00FFFFFF))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the packed values, so objects that differ only in bits the masks drop, or only
        /// in bIsSIVariable, count as equal. A null or non-EIDN argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is EIDN))
                return false;
            return Bin == (obj as EIDN).Bin;
        }

        /// <summary>
        /// Hashes the same packed value that Equals compares, so EIDN works as a dictionary or set
        /// key. Changing a field after the EIDN has been inserted changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Bin.GetHashCode();
        }

        /// <summary>
        /// Accepts a five-part form such as P-1-0010.2.3, where 'x' in the SI position marks SI as
        /// variable. It also accepts a three-part form that is either P/S, set and IDN, or IDN, SI
        /// and SE, such as 1050.2.3. Malformed text does not throw: Parse adds an error message to
        /// the message storage and leaves the fields partly assigned.
        /// </summary>
        public void Parse(string stValue)
        {
            char[] delimiters = new char[] { '-', '.' };
            string[] parts;

            // Splitting on both '-' and '.' makes S-0-1050.2.3 yield five parts and S-0-1050 yield
            // three; any other count is reported as an error.
            parts = stValue.Trim().Split(delimiters);

            // bError stays true while every part parses. Each TryParse result is ANDed into it,
            // and a false value at the end triggers the message.
            bool bError = true;
            if (parts.Length == 5)
            {
                try
                {
                    if (parts[0].ToUpperInvariant() == "P" || parts[0].ToUpperInvariant() == "S")
                    {
                        if (parts[0].ToUpperInvariant() == "P")
                            bPParameter = true;
                        else
                            bPParameter = false;
                    }
                    else
                        bError = false;

                    // A failed TryParse also sets its field to 0.
                    bError &= ushort.TryParse(parts[1], out usParamSet);
                    bError &= uint.TryParse(parts[2], out uiIDN);
                    // 'x' or 'X' in the SI position sets bIsSIVariable and leaves uiSI at its
                    // previous value.
                    if (parts[3].ToLowerInvariant() != "x")
                    {
                        bError &= uint.TryParse(parts[3], out uiSI);
                    }
                    else
                    {
                        bIsSIVariable = true;
                    }
                    bError &= uint.TryParse(parts[4], out uiSE);
                }
                catch { }

            }
            else if (parts.Length == 3) // inclusive P/S + Setvalue
            {
                try
                {
                    if (parts[0].ToUpperInvariant() == "P" || parts[0].ToUpperInvariant() == "S")
                    {
                        if (parts[0].ToUpperInvariant() == "P")
                            bPParameter = true;
                        else
                            bPParameter = false;
                        bError &= ushort.TryParse(parts[1], out usParamSet);
                        bError &= uint.TryParse(parts[2], out uiIDN);
                    }
                    else
                    {
                        // Without a P or S prefix, the three parts are read as IDN, SI and SE, and
                        // bPParameter and usParamSet keep their previous values.
                        bError &= uint.TryParse(parts[0], out uiIDN);
                        if (parts[1].ToLowerInvariant() != "x")
                        {
                            bError &= uint.TryParse(parts[1], out uiSI);
                        }
                        else
                        {
                            bIsSIVariable = true;
                        }
                        bError &= uint.TryParse(parts[2], out uiSE);
                    }
                }
                catch { }
            }
            else
                bError = false;

            // bError is false after a wrong part count, an unknown prefix in the five-part form,
            // or any number that fails to parse.
            if (!bError)
            {
                Sercos3Message msg = new Sercos3Message(
                    String.Format(strings.ErrorEIDNWrong, stValue),
                    Severity.Error,
                    Guid.Empty, 0);
                // Posted under the shared sercos category with no object GUID and position 0.
                // Parse returns nothing, so such errors show only in the message storage.
                APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }

        }

        public override string ToString()
        {
            // Always prints the five-part form with the IDN padded to four digits, such as
            // P-1-0010.0.0, which Parse reads back to the same Bin value. bIsSIVariable is not
            // printed, so no 'x' ever appears.
            return String.Format(
                "{0:S}-{1:D}-{2:D04}.{3:D}.{4:D}",
                bPParameter ? "P" : "S",
                usParamSet,
                uiIDN,
                uiSI,
                uiSE);
        }
    }
    #endregion

    #region IDN-ITEMS

    // full functiongroup info as extracted from the interface
    public class FunctionGroupItem
    {
        public ushort uiFunctionGroupNumber;

        public ushort uiConfigWriteable;
        public ushort uiConfigFG;
        public EIDN EIDN;
        public bool bReplace;

        /// <summary>
        /// Each direction gets its own FunctionGroupData at construction, so these references are
        /// not null unless they are reassigned.
        /// </summary>
        public FunctionGroupData PDOut = new FunctionGroupData();
        public FunctionGroupData PDIn = new FunctionGroupData();
        public FunctionGroupData DiagOut = new FunctionGroupData();
        public FunctionGroupData DiagIn = new FunctionGroupData();
        public FunctionGroupIoMonitoring IoMonitoring = new FunctionGroupIoMonitoring();

        public string stName = string.Empty;
        public string stFGComment = string.Empty;

        public bool bRemovable = true;

        public FunctionGroupItem()
        {
            uiConfigFG = 0;
            EIDN = new EIDN();
            stName = string.Empty;
        }
    }

    /// <summary>
    /// bEnabled starts false, and both monitoring IDNs start as fresh EIDNs with all fields 0.
    /// </summary>
    public class FunctionGroupIoMonitoring
    {
        public bool bEnabled;
        public EIDN EIDN_IN;
        public EIDN EIDN_OUT;
        public bool bConfigurableOutsideContainer;

        public FunctionGroupIoMonitoring()
        {
            EIDN_IN = new EIDN();
            EIDN_OUT = new EIDN();
            bConfigurableOutsideContainer = false;
        }
    }

    // single channel or multiple channel data
    // extracted from the interface data
    public class FunctionGroupData
    {
        public EIDN EIDN;

        // current channel settings
        public ushort uiChannelNbr;
        public ushort uiChannelWidth;
        // default channel settings
        public ushort uiChannelNbrDefault;
        public ushort uiChannelWidthDefault;
        // quantity and width IDN and name
        public EIDN QuantityEIDN;
        public EIDN WidthEIDN;

        // channel names
        public string stPDComment = string.Empty;
        public string stDataType = string.Empty;

        // CC flags
        public bool bConfigurableAsCC;
        public bool bConfigurableOutsideContainer;

        /// <summary>
        /// A packed attribute word: ByteSize reads and writes bits 16 to 18, IsSigned reads and
        /// writes bits 20 to 22, and neither touches the other bits.
        /// </summary>
        public uint ulSercosAttribute;

        public List<MultipleChannel> liMultipleChannels = new List<MultipleChannel>();
        // channel names for single channel
        // channel name list for multiple channels
        public List<string> liChannelNames = new List<string>();

        public FunctionGroupData()
        {
            EIDN = new EIDN();
            bConfigurableAsCC = false;
            bConfigurableOutsideContainer = false;
            uiChannelNbr = 0;
            uiChannelWidth = 0;
            ulSercosAttribute = 0;
        }

        /// <summary>
        /// Maps the three-bit code in bits 16 to 18 to a byte count: code 1 gives 2, code 2 gives
        /// 4, code 3 gives 8, and anything else gives 0. For an attribute of 0x00220000 the code is
        /// 2, so ByteSize is 4.
        /// </summary>
        public int ByteSize
        {
            get
            {
                if ((ulSercosAttribute & 0x00070000) == 0x00010000)
                {// data length 2 bytes
                    return 2;
                }
                else if ((ulSercosAttribute & 0x00070000) == 0x00020000)
                {// data length 4 bytes
                    return 4;
                }
                else if ((ulSercosAttribute & 0x00070000) == 0x00030000)
                {// data length 8 bytes
                    return 8;
                }
                return 0;
            }
            // Clears the code bits first, so assigning any size other than 2, 4 or 8 leaves the
            // code at 0, and the getter then returns 0.
            set
            {
                ulSercosAttribute &= 0xfff8ffff;
                int myVal = value;
                switch (myVal)
                {
                    case 2: ulSercosAttribute |= 0x00010000; break;
                    case 4: ulSercosAttribute |= 0x00020000; break;
                    case 8: ulSercosAttribute |= 0x00030000; break;
                }
            }
        }

        /// <summary>
        /// Reads only bit 21; for 0x00220000 that bit is set, so the value counts as signed.
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return ((ulSercosAttribute & 0x00200000) != 0);
            }
            set
            {
                // Clears bits 20 to 22, then sets bit 21 for signed or bit 20 for unsigned. The
                // getter looks only at bit 21, so an unsigned setting reads back false.
                ulSercosAttribute &= 0xff8fffff;
                if (value)
                {
                    ulSercosAttribute |= 0x00200000;
                }
                else
                {
                    ulSercosAttribute |= 0x00100000;
                }
            }
        }
    }

    // multiple channel data
    // part of FunctionGroupData
    public class MultipleChannel
    {
        public ushort uiChannelNbr;
        public ushort uiChannelWidth;
        public List<string> liChannelNames = new List<string>();
        public string stUniqueName;
        public string stStructureName = string.Empty;
        // global conditions belonging to this multiple channel
        public List<string> liGlobalConditions = new List<string>();
    }
    #endregion

    #region misc helper classes
    internal class IDNITEM
    {
        // string variables that appear several times at XML are there to save memory instead of AppendChildsAdhoc()
        // when Elementstrings are needed, the string of the XML node is enough for output, so the String can be written
        // and just one time appended
        public uint uiLine;                 // Xml-Linenumber for an error msg during Dialog-Read

        public uint ulSize;
        public string stName;
        public string stMinimum;
        public string stMaximum;
        public string stDataType;
        public string stValue;
        public string stDefault;
        public string stFlags;
        public string stComment;
        public string stDimension;

        public bool bAbortWhenError;
        public bool bJumpLineWhenError;
        public uint uiJumpLine;

        public EIDN EIDN;

        public bool bIsReadable;
        public bool bIsMappable;
        public bool bIsWritable;
        public bool bPhase2Writeable;
        public bool bPhase3Writeable;
        public bool bPhase4Writeable;

        public uint ulSercosAttribute;
        public string stDataMask;

        public IDNCOMMAND command;
        public bool bAfterModuleParams;

        public uint uiExportLine;     // Line of this Param in the Exported XML-file at the PLC
        public uint uiEIDNOffset;     // address offset of communication input or output data at the PLC

        public bool bIsList;
        /// <summary>
        /// Copies from original into this object and gives it its own EIDN, built from original's
        /// Bin, so later changes to either EIDN stay separate. The command, stDataMask,
        /// bAfterModuleParams, uiExportLine, uiEIDNOffset, bIsList, stEIDNList and stListType
        /// fields are not copied and keep their current values. bIsSIVariable ends up false because
        /// Bin does not carry it.
        /// </summary>
        public void Clone(IDNITEM original)
        {
            uiLine = original.uiLine;
            ulSize = original.ulSize;
            stName = original.stName;
            stMinimum = original.stMinimum;
            stMaximum = original.stMaximum;
            stDataType = original.stDataType;
            stValue = original.stValue;
            stDefault = original.stDefault;
            stFlags = original.stFlags;
            stComment = original.stComment;
            stDimension = original.stDimension;
            bAbortWhenError = original.bAbortWhenError;
            bJumpLineWhenError = original.bJumpLineWhenError;
            uiJumpLine = original.uiJumpLine;
            bIsReadable = original.bIsReadable;
            bIsMappable = original.bIsMappable;
            bIsWritable = original.bIsWritable;
            bPhase2Writeable = original.bPhase2Writeable;
            bPhase3Writeable = original.bPhase3Writeable;
            bPhase4Writeable = original.bPhase4Writeable;
            ulSercosAttribute = original.ulSercosAttribute;
            EIDN = new EIDN();
            EIDN.Bin = original.EIDN.Bin;
        }

        public string stEIDNList = string.Empty;

        // for IDN lists
        public string stListType = string.Empty;

        /// <summary>
        /// Sets every string field to an empty string except stDataMask, which stays null.
        /// </summary>
        public IDNITEM()
        {
            uiLine = 0;
            ulSize = 0;
            stName = "";
            stMinimum = "";
            stMaximum = "";
            stDataType = "";
            stValue = "";
            stDefault = "";
            stFlags = "";
            stComment = "";
            stDimension = "";
            bAbortWhenError = false;
            bJumpLineWhenError = false;
            uiJumpLine = 0;
            bIsReadable = false;
            bIsMappable = false;
            bIsWritable = false;
            bPhase2Writeable = false;
            bPhase3Writeable = false;
            bPhase4Writeable = false;
            ulSercosAttribute = 0;
            EIDN = new EIDN();
        }

        /// <summary>
        /// Sets only the values passed in. stValue, stFlags, stComment and stDataMask stay null
        /// here, unlike after the parameterless constructor, and uiLine, ulSize and the error
        /// options stay 0 or false.
        /// </summary>
        public IDNITEM(
            string stIdn,
            string stNameValue,
            string stDefaultValue,
            string stMinimumValue,
            string stMaximumValue,
            bool bIsMappableValue,
            bool bIsWritableValue,
            bool bIsReadableValue,
            bool bPhase2WritableValue,
            bool bPhase3WritableValue,
            bool bPhase4WritableValue,
            string stDataTypeValue,
            string stDimensionValue,
            uint uiSercosAttributeValue)
        {
            EIDN = new EIDN();
            // A malformed stIdn does not stop construction: Parse reports it, and the item keeps
            // whatever fields were parsed.
            EIDN.Parse(stIdn);

            stName = stNameValue;
            stDefault = stDefaultValue;
            stMinimum = stMinimumValue;
            stMaximum = stMaximumValue;
            bIsMappable = bIsMappableValue;
            bIsWritable = bIsWritableValue;
            bIsReadable = bIsReadableValue;
            bPhase2Writeable = bPhase2WritableValue;
            bPhase3Writeable = bPhase3WritableValue;
            bPhase4Writeable = bPhase4WritableValue;
            stDataType = stDataTypeValue;
            stDimension = stDimensionValue;
            ulSercosAttribute = uiSercosAttributeValue;
        }
    }

    #region CCStructures
    // conditions belonging to a possible value
    public class Condition
    {
        public string stBitDescription = string.Empty;
        public string stAttribute = string.Empty;
        public string stAttributeValue = string.Empty;
        public string stConditionName = string.Empty;
    }

    /// <summary>
    /// The constructor gives IDN a fresh EIDN, while stName and stIDNName stay null until they are
    /// set.
    /// </summary>
    internal class CCSetting
    {
        public ushort usTopologicalAddress;
        public EIDN IDN;
        public bool bEnabled;
        public Guid ObjectGuid;
        public string stName;
        public string stIDNName;
        public long lPositionId;

        public CCSetting()
        {
            IDN = new EIDN();
        }
    }

    internal class CrossCommunication
    {
        public CCSetting Producer = new CCSetting();
        public List<CCSetting> Consumer = new List<CCSetting>();
        public uint uiCycleTime;

        /// <summary>
        /// Matches on ObjectGuid and the packed IDN only, so a consumer with the same object and
        /// IDN counts as contained even at another topological address or under another name. The
        /// SI byte takes part in this match, unlike in CompareWithoutSI.
        /// </summary>
        public bool ContainsConsumer(CCSetting consumer)
        {
            foreach (CCSetting cc in Consumer)
            {
                if (consumer.ObjectGuid == cc.ObjectGuid &&
                    consumer.IDN.Bin == cc.IDN.Bin)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the same rule as ContainsConsumer to the single producer.
        /// </summary>
        public bool ProducerEquals(CCSetting producer)
        {
            if (producer.ObjectGuid == Producer.ObjectGuid &&
                producer.IDN.Bin == Producer.IDN.Bin)
                return true;
            return false;
        }
    }
    #endregion
    #endregion

    #region SDP
    /// <summary>
    /// one possible value for the editor 
    /// </summary>
    public class PossibleValue
    {
        /// <summary>
        /// only one is active
        /// </summary>
        public long lEnumValue;
        /// <summary>
        /// stValue and abyValue start null, so code that reads them must handle that case.
        /// </summary>
        public bool bStringUsed;
        public string stValue = null;
        public byte[] abyValue = null;
        
        public string stEnumString = string.Empty;
        public bool bValueEditable;
        public bool bIsEIDN;
        public bool bIsBigEndian;

        /// <summary>
        /// if value only possible in bitdescriptions
        /// </summary>
        public List<Condition> conditionList = new List<Condition>();
        public List<string> liConditions = new List<string>();
        /// <summary>
        /// the list needed if the value is an eidn, because there might be more than one
        /// </summary>
        public List<PossibleValueAsEIDN> liEIDN = new List<PossibleValueAsEIDN>();

        public long lMinimum = long.MinValue;
        public long lMaximum = long.MaxValue;
    }

    /// <summary>
    /// To find all possible eidn's with all classes and instances
    /// </summary>
    public class PossibleValueAsEIDN
    {
        public bool bInstanceNeeded;
        public EIDN eidn = new EIDN();
    }

    /// <summary>
    /// section in interface file SDP
    /// </summary>
    public class SercosPropritarySection : SercosParameter
    {
        /// <summary>
        /// Copies recursively: each child is cloned as a parameter or, when its IsSection is true,
        /// as a nested section. The clones are appended to this section's existing Parameters,
        /// which are not cleared first.
        /// </summary>
        public void Clone(SercosPropritarySection original)
        {
            stSectionName = original.stSectionName;
            foreach (SercosParameter par in original.Parameters)
            {
                if (!par.IsSection)
                {
                    SercosPropritaryParameter param = new SercosPropritaryParameter();
                    param.Clone(par as SercosPropritaryParameter);
                    Parameters.Add(param);
                }
                else
                {
                    SercosPropritarySection section = new SercosPropritarySection();
                    section.Clone(par as SercosPropritarySection);
                    Parameters.Add(section);
                }
            }
        }

        // Section can not be readonly
        public bool IsSection
        {
            get
            {
                return true;
            }
        }

        public string stSectionName = string.Empty;
        public List<SercosParameter> Parameters = new List<SercosParameter>();
    }

    /// <summary>
    /// param of one section in sdp file
    /// </summary>
    public class SercosPropritaryParameter : SercosParameter
    {
        public bool bReadOnly;
        public uint uiOffset;
        public uint uiBitSize;
        public bool bIsBigEndian;
        public BitDescriptionType bitDescription;

        /// <summary>
        /// Copies plain values, but possibleValueList and bitDescription are assigned by reference.
        /// The clone therefore shares the same list and description object with the original, and a
        /// change through either shows in both.
        /// </summary>
        public void Clone(SercosPropritaryParameter original)
        {
            stParameterName = original.stParameterName;
            stDatatype = original.stDatatype;
            bReadOnly = original.bReadOnly;
            bVisible = original.bVisible;
            uiOffset = original.uiOffset;
            uiBitSize = original.uiBitSize;
            lMaximimum = original.lMaximimum;
            lMinimum = original.lMinimum;
            possibleValueList = original.possibleValueList;
            bitDescription = original.bitDescription;
            bIsBigEndian = original.bIsBigEndian;
        }

        public bool IsReadonly
        {
            get
            {
                return bReadOnly;
            }
        }

        public bool IsVisible
        {
            get
            {
                return bVisible;
            }
        }

        /// <summary>
        /// Builds the editor data type from offset and size, where bitOffset is the position inside
        /// its byte, uiOffset % 8. One-bit sizes, and sizes that are not whole bytes, become a bit
        /// range from bitOffset to bitOffset + size - 1; whole-byte sizes become a byte count with
        /// a sign flag.
        /// </summary>
        public DataType DataType
        {
            get
            {
                DataType dataType;
                byte bitOffset = (byte)(uiOffset % 8);
                // With an offset of 13, bitOffset is 5: a size of 1 gives the range 5 to 5, and a
                // size of 3 takes the last branch and gives 5 to 7.
                if (uiBitSize == 1)
                {
                    dataType = new DataType((int)bitOffset, bitOffset + (int)uiBitSize - 1);
                }
                else if (uiBitSize % 8 == 0)
                {
                    bool bSigned = false;
                    // Signedness comes from the bit description when there is one, otherwise from
                    // lMinimum. Since lMinimum defaults to long.MinValue, a whole-byte parameter
                    // without a bit description counts as signed until lMinimum is set to 0 or
                    // more.
                    if (bitDescription != null)
                    {
                        BitdescriptionDataType bitDescDataType = BitdescriptionDataType.@string;
                        if (bitDescription.DataTypeSpecified)
                        {
                            bitDescDataType = bitDescription.DataType;
                        }
                        // Datatype is read after DataType, so when both are specified Datatype
                        // wins. When neither is specified the type stays string, and the value is
                        // unsigned.
                        if (bitDescription.DatatypeSpecified)
                        {
                            bitDescDataType = bitDescription.Datatype;
                        }
                        if (bitDescDataType == BitdescriptionDataType.sint ||
                            bitDescDataType == BitdescriptionDataType.sint16int ||
                            bitDescDataType == BitdescriptionDataType.sint32int ||
                            bitDescDataType == BitdescriptionDataType.sint64int)
                        {
                            bSigned = true;
                        }
                    }
                    else if (lMinimum < 0)
                    {
                        bSigned = true;
                    }
                    // A size of 16 bits passes 2 as the byte count; a size of 0 also lands here
                    // and passes 0.
                    dataType = new DataType("", (int)(uiBitSize / 8), bSigned);
                }
                else
                {
                    dataType = new DataType((int)bitOffset, bitOffset + (int)uiBitSize - 1);
                }
                return dataType;
            }
        }

        // Section can not be readonly
        public bool IsSection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When a bit description is attached, its setting overrides bIsBigEndian.
        /// </summary>
        public bool IsBigEndian
        {
            get
            {
                if (bitDescription != null)
                {
                    return bitDescription.IsBigEndian;
                }
                return bIsBigEndian;
            }
        }

        public string stParameterName = string.Empty;
        public string stDatatype = string.Empty;
        public bool bVisible = true;
        public long lMaximimum = long.MaxValue;
        public long lMinimum = long.MinValue;
        public List<PossibleValue> possibleValueList = new List<PossibleValue>();
    }
    #endregion
}
