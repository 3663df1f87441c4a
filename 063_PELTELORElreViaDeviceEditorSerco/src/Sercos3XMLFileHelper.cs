using System;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using System.IO;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// One instance serves one device object. All read state lives in instance fields and is filled
    /// lazily, so results exist only after ReadPropritaryParameters has run, either directly or
    /// through ScpTypes, SCPType or Oversampling.
    /// </summary>
    internal class Sercos3XMLFileHelper
    {
        /// <summary>
        /// Built once on first use and shared by all instances, because an XmlSerializer
        /// constructed with attribute overrides generates serialization code each time and the
        /// framework does not cache serializers built that way. Lazy in its default mode also makes
        /// the first creation thread-safe.
        /// </summary>
        internal static readonly Lazy<XmlSerializer> S_DeviceSerializer = new Lazy<XmlSerializer>(() =>
        {
            //XmlAttributeOverrides are used to mark specific xml attributes to be ignored by the serializer.
            XmlAttributes attrs = new XmlAttributes { XmlIgnore = true };
            // Each entry marks one member of an SDDML type as ignored, so the deserializer does
            // not fill it from the XML and the member keeps whatever value its type gives it.
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            overrides.Add(typeof(IOFGType), "IO_type", attrs);
            overrides.Add(typeof(DataObject), "Quantity", attrs);
            overrides.Add(typeof(DataObject), "Width", attrs);
            overrides.Add(typeof(SubDeviceType), "SCP", attrs);
            // The same overrides object must be passed here, because XmlSerializer takes the
            // overrides into account only at construction.
            return new XmlSerializer(typeof(PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.Device), overrides);
        });

        /// <summary>
        /// Stream of the attached description file. OpenXMLFile sets it and CloseXMLFile closes it
        /// after one read pass.
        /// </summary>
        private System.IO.Stream _stream;
        private IDeviceObject _device;
        /// <summary>
        /// Shared result list that every public read method returns by reference. The same instance
        /// is cleared and refilled, so callers holding it see later changes.
        /// </summary>
        private List<SercosPropritaryParameterSet> _parameters = new List<SercosPropritaryParameterSet>();
        /// <summary>
        /// Named conditions from the file's GlobalCondition section. They are filled before
        /// parameter sets are read, so ReadBitDescription can attach them to possible values by
        /// name.
        /// </summary>
        private List<Condition> _globalConditions = new List<Condition>();
        /// <summary>
        /// Set once opening the file has failed, so later calls skip the open and the error is
        /// reported only once.
        /// </summary>
        private bool _bFileMissing;
        /// <summary>
        /// Deserialized document root. While it is non-null, ReadPropritaryParameters returns the
        /// cached results without reading again.
        /// </summary>
        private PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.Device _sercosdevice;
        /// <summary>
        /// SCP compatibility array of the last sub-device that declared one, filled by
        /// ReadScpTypes.
        /// </summary>
        private PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.SCPType[] _scpType;
        /// <summary>
        /// IOFG array of the last IO module scanned while matching the device, exposed through
        /// IoFG.
        /// </summary>
        private FSPTypeIOModulIOFG[] _ioFGs;
        /// <summary>
        /// Oversampling_Basic array from the SCP entry that first added the basic oversampling
        /// code.
        /// </summary>
        private SCP_OvSCap_StructureType[] _oversampling;

        /// <summary>
        /// Distinct SCP profile codes collected from class entries and from profile names combined
        /// with their revision number.
        /// </summary>
        private List<UInt32> _scpTypes = new List<UInt32>();

        /// <summary>
        /// Only stores the device. No file access happens until a read method or a reading property
        /// is used.
        /// </summary>
        public Sercos3XMLFileHelper(IDeviceObject device)
        {
            _device = device;
        }

        /// <summary>
        /// Opens the description file registered under the common XML key in the device's
        /// additional files. Nothing happens when the device, its info or the file reference is
        /// missing, so _stream keeps its previous value and the caller has to check it.
        /// </summary>
        void OpenXMLFile()
        {
            if (_device != null && _device.DeviceInfo != null)
            {
                IRepositoryFileReference fileRefXML = _device.DeviceInfo.AdditionalFiles[Sercos3Constants.FILEKEY_COMMON_XML];
                if (fileRefXML != null)
                {
                    try
                    {
                        // After one failed open, the flag prevents any further attempt for this
                        // helper.
                        if (!_bFileMissing)
                            _stream = fileRefXML.OpenFileStream();
                    }
                    catch
                    {
                        // Any exception from opening is reported as a missing file, and the flag
                        // ensures this message appears once per helper.
                        APEnvironment.MessageService.Error(strings.ErrorXMLFileNotFound, "ErrorXMLFileNotFound");
                        _bFileMissing = true;

                    }
                }
            }
        }

        void CloseXMLFile()
        {
            // Called from the finally block of ReadPropritaryParameters, so the stream is closed
            // whether deserialization succeeded or not.
            if (_stream != null)
                _stream.Close();
        }

        /// <summary>
        /// Converts the vendor recommendations of one sub-device into parameter sets, appends them
        /// to _parameters and returns that list. Only recommendations marked HastobeWritten are
        /// taken. Full recommendations go through ReadBitDescription with the IDN's own conditions,
        /// and simple ones are built here from their value descriptions via ReadSercosData. With
        /// bClear false the sets are appended to whatever the list already holds, which is how
        /// ReadPropritaryParameters adds them after the IO function group sets.
        /// </summary>
        public List<SercosPropritaryParameterSet> GetVendorRecommondation(SubDeviceType subdevice, bool bClear)
        {
            // Because && binds tighter than ||, this returns early when the sub-device is null, or
            // when it has neither Items nor a VendorRecommandation array. The list is then
            // returned without clearing, even if bClear is true.
            if (subdevice == null || (subdevice.Items == null || subdevice.Items.Length == 0) && subdevice.VendorRecommandation == null)
                return _parameters;

            if (bClear)
                _parameters.Clear();

            //Selecting only Vendor Recommendations with HastobeWritten==true 
            VendorRecommendationType[] VR_without_RP;

            // Items mixes both recommendation kinds, so it is split by runtime type into full and
            // simple recommendations.
            ArrayList al_VR = new ArrayList();
            ArrayList al_VRTS = new ArrayList();

            if (subdevice.Items != null)
            {
                foreach (object item in subdevice.Items)
                {
                    if (item is VendorRecommendationType)
                        al_VR.Add(item);
                    if (item is VendorRecommendationTypeSimple)
                        al_VRTS.Add(item);
                }

            }

            // Full recommendations found in Items take precedence. The separate
            // VendorRecommandation array is used only when there are none, so the two sources are
            // never combined.
            if (al_VR.Count > 0)
            {
                VR_without_RP = new VendorRecommendationType[al_VR.Count];
                al_VR.CopyTo(VR_without_RP);    // copy deprecated after V4.0 (now exists both lists; deprecated &
                // new, the one without any items inside)
            }
            else
                VR_without_RP = subdevice.VendorRecommandation;

            if (VR_without_RP != null)
            {
                foreach (VendorRecommendationType VR in VR_without_RP)
                {
                    VendorRecommendationTypeIDN VR_IDN_Type = VR.IDN;

                    //load only if this vendor parameter has to be written
                    if (VR_IDN_Type != null && VR_IDN_Type.IDN != null && VR_IDN_Type.HastobeWritten)
                    {
                        SercosPropritaryParameterSet item = new SercosPropritaryParameterSet();

                        UInt32 uiLength = 0;

                        bool bCreateLengthFromBit = false;

                        // Recommendations carry no declared total length, so the buffer size is
                        // always derived from the bit descriptions.
                        bCreateLengthFromBit = true;

                        item.EIDN = new EIDN();
                        // EIDN.Parse turns the IDN text into the set's identifier. Simple
                        // recommendations use it the same way.
                        item.EIDN.Parse(VR_IDN_Type.IDN);

                        item.bEditable = VR_IDN_Type.Editable;
                        // Here visibility follows editability, whereas proprietary sets carry
                        // their own visible flag.
                        item.bVisible = item.bEditable; //visibility should be the same than the Editability of the parameter;  

                        item.bIsProcedureCommand = VR_IDN_Type.ProcedureCommand;

                        // The phase is taken only when the XML specified it; otherwise the set
                        // keeps its default phase.
                        if (VR_IDN_Type.RecommendedMinimumPhaseSpecified)
                            item.uiPhase = (UInt32)VR_IDN_Type.RecommendedMinimumPhase;

                        // Procedure commands get no bit parameters and no data buffers. Only their
                        // IDN, flags and phase are recorded.
                        if (!item.bIsProcedureCommand && VR_IDN_Type.Items != null)
                        {
                            foreach (object bitItem in VR_IDN_Type.Items)
                            {
                                // Top-level bit items belong to no section, so passing null makes
                                // ReadBitDescription add their parameters directly to the set.
                                ReadBitDescription(bitItem, null, ref item, ref uiLength, ref bCreateLengthFromBit, VR_IDN_Type.Condition);
                            }
                        }
                        // Every recommendation that has to be written is added, including a
                        // procedure command with no parameters.
                        _parameters.Add(item);
                    }
                }
            }

            //reading simple vendor recommendations
            foreach (VendorRecommendationTypeSimple VR_Simple in al_VRTS)
            {
                if (VR_Simple.HastobeWritten)
                {
                    SercosPropritaryParameterSet item = new SercosPropritaryParameterSet();
                    bool bCreateLengthFromBit = true;
                    item.EIDN = new EIDN();
                    item.EIDN.Parse(VR_Simple.IDN);

                    // Simple recommendations are stored hidden and read-only, for the set and for
                    // each of its parameters.
                    item.bEditable = false;
                    item.bVisible = false;

                    item.bIsProcedureCommand = VR_Simple.ProcedureCommand;
                    // Unlike full recommendations, the phase of a simple recommendation is taken
                    // unconditionally.
                    item.uiPhase = (UInt32)VR_Simple.Phase;
                    //only simple Vendor Recommendations with Value Description are readed
                    if (!item.bIsProcedureCommand)
                    {
                        UInt32 uiLength = 0;
                        // A non-command simple recommendation without value descriptions is still
                        // added, with no parameters and no data buffers.
                        if (VR_Simple.ValueDescription != null)
                        {
                            foreach (BitDescriptionTypeSimple VR_SimpleBitDescription in VR_Simple.ValueDescription)
                            {
                                SercosPropritaryParameter parameter = new SercosPropritaryParameter();
                                if (!string.IsNullOrEmpty(VR_SimpleBitDescription.Name))
                                    parameter.stParameterName = VR_SimpleBitDescription.Name;
                                else
                                    parameter.stParameterName = "Value";

                                // The bit offset is counted from the start of the parameter data.
                                // Byte offset 2 and bit offset 3 give 2*8+3 = 19.
                                parameter.uiOffset = (UInt32)(VR_SimpleBitDescription.ByteOffset * 8);
                                parameter.uiOffset += (UInt32)VR_SimpleBitDescription.BitOffset;
                                parameter.bIsBigEndian = VR_SimpleBitDescription.IsBigEndian;
                                parameter.bVisible = false;

                                bool bStringUsed = false;
                                bool bArrayUsed = false;
                                bool bIsEIDN = false;

                                PossibleValue possibleValue = new PossibleValue();
                                // The endianness flag must be set before ReadSercosData, which
                                // reverses the parsed bytes when it is true.
                                possibleValue.bIsBigEndian = VR_SimpleBitDescription.IsBigEndian;

                                // No bit description is passed, so no minimum or maximum is read.
                                // ReadSercosData fills possibleValue and sets the flags, and when
                                // uiBitSize is zero it derives the size from the parsed value.
                                ReadSercosData(VR_SimpleBitDescription.Value, VR_SimpleBitDescription.SERCOSDataLength,
                                       VR_SimpleBitDescription.SERCOSDataFormat, null, possibleValue,
                                       parameter, out bArrayUsed, out bStringUsed, out bIsEIDN);

                                //create length

                                if (bCreateLengthFromBit)
                                {
                                    // This runs after ReadSercosData so that a bit size derived
                                    // there is included. The set length only grows: offset 16 with
                                    // 32 bits ends at bit 48, which gives (48+7)/8 = 6 bytes.
                                    if (parameter.uiOffset + parameter.uiBitSize > uiLength)
                                        uiLength = parameter.uiOffset + parameter.uiBitSize;
                                    UInt32 bytes = (uiLength + 7) / 8;

                                    // uiByteLength always matches the current buffer size.
                                    item.uiByteLength = bytes;

                                    // The first value allocates both buffers. Each later value
                                    // reallocates them at the current size and copies the existing
                                    // bytes to the same positions, so defaults written for earlier
                                    // values survive.
                                    if (item.byConfigData == null)
                                    {
                                        item.byConfigData = new byte[bytes];
                                        item.byDefData = new byte[bytes];
                                    }
                                    else
                                    {
                                        byte[] byNewConfigData = new byte[bytes];
                                        byte[] byNewDefData = new byte[bytes];
                                        item.byConfigData.CopyTo(byNewConfigData, 0);
                                        item.byDefData.CopyTo(byNewDefData, 0);
                                        item.byConfigData = byNewConfigData;
                                        item.byDefData = byNewDefData;
                                    }
                                }


                                //set values
                                DataType type = parameter.DataType;

                                // Simple values only distinguish a full byte from other widths.
                                // The string and EIDN branches below override this label.
                                if (parameter.uiBitSize == 8)
                                    parameter.stDatatype = "Byte";
                                else
                                    parameter.stDatatype = "BitArea";

                                // Exactly one writer is used, chosen in the order string, array,
                                // EIDN, scalar. Integer division turns the bit offset into a start
                                // byte, so 19 becomes byte 2.
                                if (bStringUsed)
                                {
                                    PrmDataUtil.SetValueAsString(item.byDefData, parameter.uiOffset / 8, type, possibleValue.stEnumString);

                                    parameter.stDatatype = "String";
                                }
                                else if (bArrayUsed)
                                {
                                    PrmDataUtil.SetValueAsArray(item.byDefData, parameter.uiOffset / 8, type, possibleValue.abyValue);
                                }
                                else if (bIsEIDN)
                                {
                                    parameter.stDatatype = "EIDN";
                                    // The raw list text and its byte position are stored on the
                                    // set itself, so a later EIDN value in the same set replaces
                                    // them.
                                    item.stEIDNList = VR_SimpleBitDescription.Value;
                                    item.uiEIDNOffset = parameter.uiOffset / 8;
                                    // Each EIDN takes four bytes, written as a DWORD at
                                    // consecutive positions. Three entries starting at byte 4 fill
                                    // bytes 4 to 15.
                                    for (int j = 0; j < possibleValue.liEIDN.Count; j++)
                                    {
                                        type = new DataType("DWORD", 4, false);
                                        PrmDataUtil.SetValue(item.byDefData, parameter.uiOffset / 8 + j * 4, type, possibleValue.liEIDN[j].eidn.Bin);
                                    }
                                }
                                else
                                {
                                    // This path is taken when ReadSercosData produced no bytes, no
                                    // string and no EIDN list, for example after an unsupported
                                    // length and format pair. lEnumValue is then written as it
                                    // stands.
                                    PrmDataUtil.SetValue(item.byDefData, parameter.uiOffset / 8, type,
                                               possibleValue.lEnumValue, VR_SimpleBitDescription.IsBigEndian);
                                }

                                item.Parameters.Add(parameter);
                            }
                        }
                    }
                    _parameters.Add(item);
                }
            }

            return _parameters;

        }

        /// <summary>
        /// Parses one Sercos-typed value string into possibleValue according to its data length and
        /// format, and the out flags report which kind of default was produced: bytes, text or an
        /// EIDN list. When a bit description is given, its Minimum and Maximum are parsed with the
        /// same length and format and stored as longs sized by the parameter's bit width. An
        /// unsupported length and format pair posts an error message and leaves possibleValue
        /// without a value.
        /// </summary>
        static void ReadSercosData(string stValue, SERCOSDataLength dataLength, SERCOSDataFormat dataFormat, BitDescriptionType bitDescription, PossibleValue possibleValue, SercosPropritaryParameter item, out bool bArrayUsed, out bool bStringUsed, out bool bIsEIDN)
        {
            bArrayUsed = false;
            bStringUsed = false;
            bIsEIDN = false;

            byte[] byValue = null;
            bool bErr = false;

            // Minimum and maximum exist only on full bit descriptions. The simple recommendation
            // path passes null and skips this block.
            if (bitDescription != null)
            {

                byte[] byMin = null;
                byte[] byMax = null;
                // Limits are read only for numeric formats, so Binary, Hex, Text and IDN limits
                // are ignored here, and one-octet lists accept only unsigned decimal limits.
                switch (dataLength)
                {
                    case SERCOSDataLength.Octet2:
                    case SERCOSDataLength.Octet2List:
                        {
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.SignedDecimal:
                                case SERCOSDataFormat.UnsignedDecimal:
                                    {
                                        if (bitDescription.Minimum != null)
                                            byMin = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                                        if (bitDescription.Maximum != null)
                                            byMax = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                                        break;
                                    }
                            }
                            break;
                        }
                    case SERCOSDataLength.Octet4:
                    case SERCOSDataLength.Octet4List:
                        {
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.SignedDecimal:
                                case SERCOSDataFormat.UnsignedDecimal:
                                case SERCOSDataFormat.Float:
                                    {
                                        if (bitDescription.Minimum != null)
                                            byMin = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                                        if (bitDescription.Maximum != null)
                                            byMax = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                                        break;
                                    }
                            }
                            break;
                        }
                    case SERCOSDataLength.Octet8:
                    case SERCOSDataLength.Octet8List:
                        {
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.SignedDecimal:
                                case SERCOSDataFormat.UnsignedDecimal:
                                case SERCOSDataFormat.Float:
                                    {
                                        if (bitDescription.Minimum != null)
                                            byMin = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                                        if (bitDescription.Maximum != null)
                                            byMax = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                                        break;
                                    }
                            }
                            break;
                        }
                    case SERCOSDataLength.Octet1List:
                        {
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.UnsignedDecimal:
                                    {
                                        if (bitDescription.Minimum != null)
                                            byMin = ReadSercosDataFormat(bitDescription.Minimum, dataLength == SERCOSDataLength.Octet1List, 1, dataFormat);
                                        if (bitDescription.Maximum != null)
                                            byMax = ReadSercosDataFormat(bitDescription.Maximum, dataLength == SERCOSDataLength.Octet1List, 1, dataFormat);
                                        break;
                                    }
                            }
                            break;
                        }
                }

                // Limits are converted using the parameter's width rounded up to whole bytes. For
                // example, 12 bits give (12+7)/8 = 2 bytes read from the start of the parsed
                // array.
                if (byMin != null)
                    possibleValue.lMinimum = PrmDataUtil.GetValue(byMin, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false));
                if (byMax != null)
                    possibleValue.lMaximum = PrmDataUtil.GetValue(byMax, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false));
            }

            // The list variant of each length shares the branch of the single value. The bIsList
            // argument tells ReadSercosDataFormat to split the string on commas.
            switch (dataLength)
            {
                case SERCOSDataLength.Octet2:
                case SERCOSDataLength.Octet2List:
                    {
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.Binary:
                            case SERCOSDataFormat.Hex:
                            case SERCOSDataFormat.SignedDecimal:
                            case SERCOSDataFormat.UnsignedDecimal:
                                byValue = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet2List, 2, dataFormat);
                                break;
                            default:
                                bErr = true;
                                break;
                        }
                        break;
                    }
                case SERCOSDataLength.Octet4:
                case SERCOSDataLength.Octet4List:
                    {
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.Binary:
                            case SERCOSDataFormat.Hex:
                            case SERCOSDataFormat.SignedDecimal:
                            case SERCOSDataFormat.UnsignedDecimal:
                            case SERCOSDataFormat.Float:
                                byValue = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet4List, 4, dataFormat);
                                break;
                            // An IDN value is a comma-separated EIDN list rather than bytes. Its
                            // first entry becomes the scalar value, and when no width is declared
                            // the size is 32 bits per entry, so three entries give 96 bits.
                            case SERCOSDataFormat.IDN:
                                {
                                    possibleValue.liEIDN = GetEIDNList(stValue, 0);
                                    possibleValue.bIsEIDN = true;
                                    bIsEIDN = true;
                                    if (possibleValue.liEIDN.Count > 0)
                                        possibleValue.lEnumValue = possibleValue.liEIDN[0].eidn.Bin;
                                    if (item.uiBitSize == 0)
                                        item.uiBitSize = (uint)(possibleValue.liEIDN.Count * 4 * 8);
                                    break;
                                }
                            default:
                                bErr = true;
                                break;
                        }
                        break;
                    }
                case SERCOSDataLength.Octet8:
                case SERCOSDataLength.Octet8List:
                    {
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.Binary:
                            case SERCOSDataFormat.Hex:
                            case SERCOSDataFormat.SignedDecimal:
                            case SERCOSDataFormat.UnsignedDecimal:
                            case SERCOSDataFormat.Float:
                                byValue = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet8List, 8, dataFormat);
                                break;
                            default:
                                bErr = true;
                                break;
                        }
                        break;
                    }
                case SERCOSDataLength.Octet1List:
                    {
                        switch (dataFormat)
                        {
                            case SERCOSDataFormat.UnsignedDecimal:
                            case SERCOSDataFormat.Hex:
                                byValue = ReadSercosDataFormat(stValue, dataLength == SERCOSDataLength.Octet1List, 1, dataFormat);
                                break;
                            // Text is accepted only with the one-octet list length. It is kept as
                            // a string default and is not converted to bytes.
                            case SERCOSDataFormat.Text:
                                {
                                    bStringUsed = true;
                                    possibleValue.bStringUsed = true;
                                    possibleValue.stEnumString = stValue;
                                    break;
                                }
                            default:
                                bErr = true;
                                break;
                        }
                        break;
                    }
            }

            if (bErr)
            {
                Sercos3Message msg = new Sercos3Message(
                    string.Format(strings.ErrorXMLNotAllowedSercosFormatLength, dataLength, dataFormat), Severity.Error);
                APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }

            // Any parsed byte array, even an empty one, marks the value as an array default. With
            // no declared width the size follows the parsed bytes: a two-value Octet2 list gives 4
            // bytes, so 32 bits.
            if (byValue != null)
            {
                if (item.uiBitSize == 0)
                    item.uiBitSize = (uint)(byValue.Length * 8);

                // The parsed bytes are in BitConverter's machine order. For big-endian
                // descriptions the whole array is reversed, which for a list also reverses the
                // order of its elements.
                if (possibleValue.bIsBigEndian == true)
                    Array.Reverse(byValue);

                possibleValue.abyValue = byValue;
                bArrayUsed = true;
                // The scalar view reads only the first (bitSize+7)/8 bytes of the array.
                possibleValue.lEnumValue = PrmDataUtil.GetValue(possibleValue.abyValue, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false), possibleValue.bIsBigEndian);

            }
        }


        /// <summary>
        /// Converts a value string into a byte array with uiByteSize bytes per value; lists are
        /// split on commas after all spaces are removed. If any element fails, one error message
        /// naming the whole string is posted and an empty array is returned instead of partial
        /// data.
        /// </summary>
        static byte[] ReadSercosDataFormat(string stPosValue, bool bIsList, uint uiByteSize, SERCOSDataFormat dataFormat)
        {
            string[] posValues = null;
            // Example: the list "1, 2" becomes "1,2" and then the elements 1 and 2, which gives a
            // 4-byte result for size 2.
            if (bIsList == true)
                posValues = stPosValue.Replace(" ", "").Split(','); else
            {
                posValues = new string[1];
                posValues[0] = stPosValue.Replace(" ", "");
            }
            byte[] byPosValue = new byte[posValues.Length * uiByteSize];

            // bError stays true only while every element parses. TryParse results are AND-ed into
            // it and the binary branches clear it on an exception, so one bad element fails the
            // whole call.
            bool bError = true;

            for (int i = 0; i < posValues.Length; i++)
            {
                switch (uiByteSize)
                {
                    // Single bytes support only unsigned decimal and hex. Any other format leaves
                    // the element zero without clearing the flag.
                    case 1:
                        {
                            byte byValue = 0;
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.UnsignedDecimal:
                                    {
                                        bError &= Byte.TryParse(posValues[i], out byValue);
                                        break;
                                    }
                                case SERCOSDataFormat.Hex:
                                    {
                                        bError &= Byte.TryParse(posValues[i], System.Globalization.NumberStyles.HexNumber, null, out byValue);
                                        break;
                                    }
                            }
                            if (bError == true)
                                byPosValue[i] = byValue;
                            break;
                        }
                    case 2:
                        {
                            UInt16 uiValue = 0;
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.Binary:
                                    {
                                        try
                                        {
                                            uiValue = Convert.ToUInt16(posValues[i], 2);
                                        }
                                        catch
                                        {

                                            bError = false;
                                        }
                                        break;
                                    }
                                case SERCOSDataFormat.Hex:
                                    {
                                        bError &= UInt16.TryParse(posValues[i], System.Globalization.NumberStyles.HexNumber, null, out uiValue);
                                        break;
                                    }
                                case SERCOSDataFormat.SignedDecimal:
                                    {
                                        // Signed values are parsed at their own width and then
                                        // cast, which keeps the two's complement bits: -1 becomes
                                        // 0xFFFF.
                                        Int16 iValue = 0;
                                        bError &= Int16.TryParse(posValues[i], out iValue);
                                        uiValue = (UInt16)iValue;
                                        break;
                                    }
                                case SERCOSDataFormat.UnsignedDecimal:
                                    {
                                        bError &= UInt16.TryParse(posValues[i], out uiValue);
                                        break;
                                    }
                            }
                            // BitConverter writes in the machine's byte order, usually
                            // little-endian, so 0x1234 is stored as 0x34 0x12. ReadSercosData
                            // reverses the array later for big-endian descriptions.
                            if (bError == true)
                                BitConverter.GetBytes(uiValue).CopyTo(byPosValue, i * 2);
                            break;
                        }
                    case 4:
                        {
                            UInt32 uiValue = 0;
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.Binary:
                                    {
                                        try
                                        {
                                            uiValue = Convert.ToUInt32(posValues[i], 2);
                                        }
                                        catch
                                        {

                                            bError = false;
                                        }
                                        break;
                                    }
                                case SERCOSDataFormat.Hex:
                                    {
                                        bError &= UInt32.TryParse(posValues[i], System.Globalization.NumberStyles.HexNumber, null, out uiValue);
                                        break;
                                    }
                                case SERCOSDataFormat.SignedDecimal:
                                    {
                                        int iValue = 0;
                                        bError &= Int32.TryParse(posValues[i], out iValue);
                                        uiValue = (UInt32)iValue;
                                        break;
                                    }
                                case SERCOSDataFormat.UnsignedDecimal:
                                    {
                                        bError &= UInt32.TryParse(posValues[i], out uiValue);
                                        break;

                                    }
                                case SERCOSDataFormat.Float:
                                    {
                                        float fValue = 0.0F;
                                        // Floats are parsed with the en-US culture, so the decimal
                                        // separator is always a point whatever the current culture
                                        // is. The float's IEEE 754 bit pattern is stored as the
                                        // value.
                                        var cultureEnUS = CultureInfo.CreateSpecificCulture("en-US");
                                        bError &= float.TryParse(posValues[i], System.Globalization.NumberStyles.Float, cultureEnUS, out fValue);
                                        uiValue = BitConverter.ToUInt32(BitConverter.GetBytes(fValue), 0);
                                        break;
                                    }

                            }
                            if (bError == true)
                                BitConverter.GetBytes(uiValue).CopyTo(byPosValue, i * 4);
                            break;
                        }
                    case 8:
                        {
                            UInt64 uiValue = 0;
                            switch (dataFormat)
                            {
                                case SERCOSDataFormat.Binary:
                                    {
                                        try
                                        {
                                            uiValue = Convert.ToUInt64(posValues[i], 2);
                                        }
                                        catch
                                        {

                                            bError = false;
                                        }
                                        break;
                                    }
                                case SERCOSDataFormat.Hex:
                                    {
                                        bError &= UInt64.TryParse(posValues[i], System.Globalization.NumberStyles.HexNumber, null, out uiValue);
                                        break;
                                    }
                                case SERCOSDataFormat.SignedDecimal:
                                    {
                                        Int64 iValue = 0;
                                        bError &= Int64.TryParse(posValues[i], out iValue);
                                        uiValue = (UInt64)iValue;
                                        break;
                                    }
                                case SERCOSDataFormat.UnsignedDecimal:
                                    {
                                        bError &= UInt64.TryParse(posValues[i], out uiValue);
                                        break;
                                    }
                                case SERCOSDataFormat.Float:
                                    {
                                        double fValue = 0.0;
                                        var cultureEnUS = CultureInfo.CreateSpecificCulture("en-US");
                                        bError &= double.TryParse(posValues[i], System.Globalization.NumberStyles.Float, cultureEnUS, out fValue);
                                        // The double's 64-bit pattern is stored, so 1.0 is kept as
                                        // 0x3FF0000000000000.
                                        uiValue = BitConverter.ToUInt64(BitConverter.GetBytes(fValue), 0);
                                        break;
                                    }

                            }
                            if (bError == true)
                                BitConverter.GetBytes(uiValue).CopyTo(byPosValue, i * 8);
                            break;
                        }
                }

            }
            if (bError == true)
                return byPosValue;
            Sercos3Message msg2 = new Sercos3Message(
               string.Format(strings.ErrorConvertDatatype, stPosValue, dataFormat), Severity.Error);
            APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg2);
            return new byte[0];
        }

        /// <summary>
        /// Turns a hex string into bytes two digits at a time, and a final odd digit is converted
        /// on its own: "1A2" gives 0x1A, 0x02. On a non-hex character it posts an error and returns
        /// the array as filled so far, with the remaining bytes left zero.
        /// </summary>
        internal static byte[] HexStringToBytes(string hex)
        {
            // (Length+1)/2 rounds up, so an odd length gets room for its last single digit: length
            // 3 gives 2 bytes.
            byte[] bytes = new byte[(hex.Length + 1) / 2];
            try
            {
                int j = 0;
                for (int i = 0; i < hex.Length; i += 2)
                {
                    if (i < hex.Length - 1)
                        bytes[j] = Convert.ToByte(hex.Substring(i, 2), 16);
                    else
                        bytes[j] = Convert.ToByte(hex.Substring(i), 16);
                    j++;
                }
            }
            catch
            {
                Sercos3Message msg = new Sercos3Message(
                    string.Format(strings.ErrorHexbinary, hex), Severity.Error);
                APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }

            return bytes;
        }

        /// <summary>
        /// Recursively turns one bit-level XML item into parameters of paramset. A named section
        /// becomes a SercosPropritarySection whose children are read into it. A bit description
        /// becomes a SercosPropritaryParameter with its possible values, limits and conditions, and
        /// its default is written into paramset.byDefData. uiLength tracks, in bits, the highest
        /// end over the whole set, and when bCreateLengthFromBit is true the set's buffers are
        /// grown to match.
        /// </summary>
        private void ReadBitDescription(object bitItem, SercosPropritarySection section, ref SercosPropritaryParameterSet paramset, ref UInt32 uiLength, ref bool bCreateLengthFromBit, ConditionType[] bitConditions)
        {
            // A bit section is added to the enclosing section. Sections without a name are skipped
            // together with their contents.
            if (bitItem is BitSectionTypeBitSection)
            {
                BitSectionTypeBitSection bitSectionTypeItem = bitItem as BitSectionTypeBitSection;

                if (bitSectionTypeItem.Name != null)
                {
                    SercosPropritarySection newSection = new SercosPropritarySection();
                    newSection.stSectionName = bitSectionTypeItem.Name;
                    section.Parameters.Add(newSection);
                    foreach (object subitem in bitSectionTypeItem.Items)
                    {
                        ReadBitDescription(subitem, newSection, ref paramset, ref uiLength, ref bCreateLengthFromBit, bitConditions);
                    }
                }
            }
            // A parameter-level section is added to the set itself, and its children go into the
            // new section.
            if (bitItem is ParameterDataTypeBitSection)
            {

                ParameterDataTypeBitSection parameterSectionTypeItem = bitItem as ParameterDataTypeBitSection;
                if (parameterSectionTypeItem.Name != null)
                {
                    SercosPropritarySection newSection = new SercosPropritarySection();
                    newSection.stSectionName = parameterSectionTypeItem.Name;
                    paramset.Parameters.Add(newSection);
                    foreach (object subitem in parameterSectionTypeItem.Items)
                    {
                        ReadBitDescription(subitem, newSection, ref paramset, ref uiLength, ref bCreateLengthFromBit, bitConditions);
                    }
                }
            }
            if (bitItem is BitDescriptionType)
            {
                BitDescriptionType bitSectionTypeItem = bitItem as BitDescriptionType;
                SercosPropritaryParameter item = new SercosPropritaryParameter();
                item.bitDescription = bitItem as BitDescriptionType;
                item.bReadOnly = !bitSectionTypeItem.Editable;

                item.bVisible = bitSectionTypeItem.Visible;

                if (bitSectionTypeItem.Name != null)
                    item.stParameterName = bitSectionTypeItem.Name;
                else
                    item.stParameterName = "Value";

                // A description with a non-positive length or a negative offset is dropped before
                // anything is added, and uiLength is left unchanged.
                if (bitSectionTypeItem.Length > 0)
                    item.uiBitSize = (uint)bitSectionTypeItem.Length;
                else return; //  we can't have the description without a valid Length

                UInt32 uiByteOffset = 0;
                if (bitSectionTypeItem.ByteOffset >= 0)
                    uiByteOffset = (uint)bitSectionTypeItem.ByteOffset;
                else return; // description not usable without a valid ByteOffset!

                UInt32 uiBitOffset = 0;
                if (bitSectionTypeItem.BitOffset >= 0)
                    uiBitOffset = (uint)bitSectionTypeItem.BitOffset;
                else return; //description not usable without a valid BitOffset!

                item.uiOffset = uiByteOffset * 8 + uiBitOffset;

                // uiLength is in bits and only grows: offset 19 with length 4 raises it to 23 if
                // it was smaller.
                if (item.uiOffset + item.uiBitSize > uiLength)
                    uiLength = item.uiOffset + item.uiBitSize;

                // This type is used when the description names none, and values then parse as
                // decimal integers in GetValue.
                string stDataType = "xs:int";

                //had to apply some workarounds (!!)
                //sometimes there was a 'Datatype' attribute, sometimes a 'DataType' attribute

                if (bitSectionTypeItem.DataTypeSpecified)
                {
                    if (!string.IsNullOrEmpty(bitSectionTypeItem.DataType.ToString()))
                        stDataType = bitSectionTypeItem.DataType.ToString().ToLowerInvariant();
                }
                // Both attribute spellings occur. When both are specified, the Datatype spelling
                // is checked last and wins. Names are lower-cased, so the comparisons below ignore
                // case.
                if (bitSectionTypeItem.DatatypeSpecified)
                {
                    if (!string.IsNullOrEmpty(bitSectionTypeItem.Datatype.ToString()))
                        stDataType = bitSectionTypeItem.Datatype.ToString().ToLowerInvariant();
                }
                // Limits are parsed with the resolved data type through GetValue. Missing or empty
                // limits leave the item's values as they are.
                if (bitSectionTypeItem.Maximum != null && bitSectionTypeItem.Maximum != String.Empty)
                    item.lMaximimum = GetValue(bitSectionTypeItem.Maximum, stDataType);

                if (bitSectionTypeItem.Minimum != null && bitSectionTypeItem.Minimum != String.Empty)
                    item.lMinimum = GetValue(bitSectionTypeItem.Minimum, stDataType);


                // bFirst records that the first possible value has set the standard default. A
                // later value flagged Default replaces it, and when several are flagged the last
                // one wins.
                bool bFirst = false;
                long lValue = 0;
                string stValue = string.Empty;
                bool bStringUsed = false;
                bool bArrayUsed = false;
                byte[] byValue = new byte[0];

                bool bIsEIDN = false;
                List<PossibleValueAsEIDN> listEIDN = new List<PossibleValueAsEIDN>();

                if (bitSectionTypeItem != null && bitSectionTypeItem.PossibleValue != null)
                {
                    foreach (BitDescriptionTypePossibleValue value in bitSectionTypeItem.PossibleValue)
                    {
                        PossibleValue possibleValue = new PossibleValue();
                        // Endianness is copied only when specified; otherwise possibleValue keeps
                        // its default.
                        if (bitSectionTypeItem.IsBigEndianSpecified)
                            possibleValue.bIsBigEndian = bitSectionTypeItem.IsBigEndian;
                        if (value.Description != null)
                            possibleValue.stEnumString = value.Description;
                        else
                            possibleValue.stEnumString = string.Empty;

                        // A Sercos data length takes precedence over the data type. Otherwise the
                        // type name selects string, hex-binary, IDN-list or integer parsing, and
                        // each type is accepted in three spellings.
                        if (bitSectionTypeItem.SERCOSDataLengthSpecified)
                            ReadSercosData(value.Value, bitSectionTypeItem.SERCOSDataLength, value.SERCOSDataFormat, bitSectionTypeItem, possibleValue,
                                item, out bArrayUsed, out bStringUsed, out bIsEIDN);
                        else if (stDataType == "xs:string" || stDataType == "string" || stDataType == "xsstring")
                        {
                            bStringUsed = true;
                            possibleValue.bStringUsed = true;
                            possibleValue.stEnumString = value.Value;
                        }
                        else if (stDataType == "xs:hexbinary" || stDataType == "hexbinary" || stDataType == "xshexbinary")
                        {
                            // Hex binary keeps the bytes as given and reads the scalar from the
                            // first (bitSize+7)/8 of them.
                            possibleValue.abyValue = HexStringToBytes(value.Value);
                            bArrayUsed = true;
                            possibleValue.lEnumValue = PrmDataUtil.GetValue(possibleValue.abyValue, 0, new DataType("", (int)(item.uiBitSize + 7) / 8, false));
                        }
                        else if (stDataType == "idnlisttype")
                        {
                            possibleValue.liEIDN = GetEIDNList(value.Value, 0);
                            possibleValue.bIsEIDN = true;
                            bIsEIDN = true;
                            if (possibleValue.liEIDN.Count > 0)
                                possibleValue.lEnumValue = possibleValue.liEIDN[0].eidn.Bin;
                        }
                        else
                            possibleValue.lEnumValue = GetValue(value.Value, stDataType);

                        // Condition names are comma-separated, and each one is recorded as text
                        // and then resolved twice. Against the IDN's own conditions it builds new
                        // Condition objects, and against the file's global conditions it reuses
                        // those shared objects. A name with no match stays only in liConditions.
                        if (value.Condition != null && value.Condition != string.Empty)
                        {
                            string[] conditions = value.Condition.Split(',');
                            foreach (string cond in conditions)
                            {
                                possibleValue.liConditions.Add(cond);
                                if (bitConditions != null)
                                {
                                    foreach (ConditionType condType in bitConditions)
                                    {
                                        if (condType.Name == cond)
                                        {
                                            Condition myCondition = new Condition();
                                            if (condType.BitDescription != null && condType.BitDescription != string.Empty)
                                                myCondition.stBitDescription = condType.BitDescription;

                                            if (condType.Attribute != null && condType.Attribute != string.Empty)
                                                myCondition.stAttribute = condType.Attribute;
                                            if (condType.AttributeValue != null && condType.AttributeValue != string.Empty)
                                                myCondition.stAttributeValue = condType.AttributeValue;

                                            possibleValue.conditionList.Add(myCondition);
                                        }
                                    }
                                }
                                // Global conditions are filled only after ReadPropritaryParameters
                                // has found a matching device, so calls made before that see none.
                                if (_globalConditions.Count > 0)
                                {
                                    foreach (Condition myCondition in _globalConditions)
                                    {
                                        if (myCondition.stConditionName == cond)
                                        {
                                            possibleValue.conditionList.Add(myCondition);
                                        }
                                    }
                                }
                            }
                        }

                        possibleValue.bValueEditable = value.ValueEditable;

                        //set standard value
                        if (!bFirst)
                        {
                            // Only the first possible value sets the standard default, in the same
                            // string, array, EIDN, scalar order used for writing.
                            bFirst = true;
                            if (bStringUsed)
                                stValue = possibleValue.stEnumString;
                            else if (bArrayUsed)
                                byValue = possibleValue.abyValue;
                            else if (bIsEIDN)
                            {
                                listEIDN = possibleValue.liEIDN;
                                // The EIDN list text and byte offset are stored on the set, so a
                                // later EIDN parameter in the same set replaces them.
                                paramset.stEIDNList = value.Value;
                                paramset.uiEIDNOffset = item.uiOffset / 8;
                            }
                            else
                                lValue = possibleValue.lEnumValue;
                        }

                        //set default value
                        if (value.DefaultSpecified && value.Default == true)
                        {
                            // A value flagged Default replaces the standard default taken from the
                            // first value.
                            if (bStringUsed)
                                stValue = possibleValue.stEnumString;
                            else if (bArrayUsed)
                                byValue = possibleValue.abyValue;
                            else if (bIsEIDN)
                            {
                                listEIDN = possibleValue.liEIDN;
                                paramset.stEIDNList = value.Value;
                                paramset.uiEIDNOffset = item.uiOffset / 8;
                            }
                            else
                                lValue = possibleValue.lEnumValue;
                        }

                        item.possibleValueList.Add(possibleValue);
                    }
                }
                // This runs for every bit description, even one without possible values, so the
                // buffers always cover the highest bit end seen so far: 23 bits give (23+7)/8 = 3
                // bytes. Reallocation copies the existing bytes, so earlier defaults survive.
                if (bCreateLengthFromBit)
                {
                    UInt32 bytes = (uiLength + 7) / 8;

                    paramset.uiByteLength = bytes;

                    if (paramset.byConfigData == null)
                    {
                        paramset.byConfigData = new byte[bytes];
                        paramset.byDefData = new byte[bytes];
                    }
                    else
                    {
                        byte[] byNewConfigData = new byte[bytes];
                        byte[] byNewDefData = new byte[bytes];
                        paramset.byConfigData.CopyTo(byNewConfigData, 0);
                        paramset.byDefData.CopyTo(byNewDefData, 0);
                        paramset.byConfigData = byNewConfigData;
                        paramset.byDefData = byNewDefData;
                    }
                }

                //set values
                DataType type = item.DataType;

                // The display type follows the width first, and then string and EIDN override it.
                if (item.uiBitSize == 1)
                    item.stDatatype = "Bit";
                else if (item.uiBitSize == 8)
                    item.stDatatype = "Byte";
                else
                    item.stDatatype = "BitArea";

                if (bStringUsed)
                    item.stDatatype = "String";
                if (bIsEIDN)
                    item.stDatatype = "EIDN";

                // The flags as left after the last possible value choose the writer. The position
                // is the parameter's start byte, uiOffset/8.
                if (bStringUsed)
                {
                    PrmDataUtil.SetValueAsString(paramset.byDefData, item.uiOffset / 8, type, stValue);
                }
                else if (bArrayUsed)
                {
                    PrmDataUtil.SetValueAsArray(paramset.byDefData, item.uiOffset / 8, type, byValue);
                }
                else if (bIsEIDN == true)
                {
                    // Each EIDN is written as a 4-byte DWORD at consecutive positions from the
                    // parameter's start byte.
                    for (int i = 0; i < listEIDN.Count; i++)
                    {
                        type = new DataType("DWORD", 4, false);
                        PrmDataUtil.SetValue(paramset.byDefData, item.uiOffset / 8 + i * 4, type, listEIDN[i].eidn.Bin);
                    }
                }
                else
                {
                    // Scalar default. This is also used when there were no possible values, in
                    // which case lValue is still 0.
                    PrmDataUtil.SetValue(paramset.byDefData, item.uiOffset / 8, type,
                        lValue, bitSectionTypeItem.IsBigEndian);
                }
                // Top-level items go to the set and items inside a section go to that section,
                // which keeps the XML nesting.
                if (section == null)
                    paramset.Parameters.Add(item);
                else
                    section.Parameters.Add(item);
            }
        }

        /// <summary>
        /// Folds the bytes from HexStringToBytes into a long, most significant byte first: "1A2"
        /// gives 0x1A, 0x02 and so 0x1A02 = 6658. With more than 16 digits, the leading bytes are
        /// shifted out.
        /// </summary>
        internal static long HexStringToLong(string hex)
        {
            long lValue = 0;
            byte[] bytes = HexStringToBytes(hex);
            for (int i = 0; i < bytes.Length; i++)
            {
                lValue = lValue << 8;
                lValue |= bytes[i];
            }
            return lValue;
        }

        /// <summary>
        /// Parses a comma-separated EIDN list. An entry whose text contains an x in either case
        /// gets its uiSI replaced by byInstance and is marked as needing an instance. On any parse
        /// exception an error is posted and the entries parsed before it are returned.
        /// </summary>
        internal static List<PossibleValueAsEIDN> GetEIDNList(string stXmlString, byte byInstance)
        {
            List<PossibleValueAsEIDN> listEIDN = new List<PossibleValueAsEIDN>();
            string[] split = stXmlString.Split(',');
            try
            {
                if (split != null)
                {
                    //compatibility mode
                    foreach (string idn in split)
                    {
                        PossibleValueAsEIDN eidn = new PossibleValueAsEIDN();
                        eidn.eidn.Parse(idn);
                        if (idn.ToLowerInvariant().Contains("x"))
                        {
                            eidn.eidn.uiSI = byInstance;
                            eidn.bInstanceNeeded = true;
                        }
                        listEIDN.Add(eidn);
                    }
                }

            }
            catch
            {
                Sercos3Message msg = new Sercos3Message(
                    string.Format(strings.ErrorIdnListType, stXmlString), Severity.Error);
                APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }
            return listEIDN;
        }

        /// <summary>
        /// Converts one XML value to a long according to its data type. Hex binary parses as
        /// hexadecimal, boolean gives 1 for true and 0 for false, and anything else parses as a
        /// decimal integer, so "FF" is 255 as hex binary but fails as an integer. A failure posts
        /// an error and returns 0.
        /// </summary>
        internal static long GetValue(string stXmlString, string stDataType)
        {
            // A null or empty type falls back to decimal integer parsing.
            if (stDataType == null || stDataType == string.Empty)
                stDataType = "xs:integer";
            stDataType = stDataType.ToLowerInvariant();
            long lValue = 0;
            bool bSuccess = false;

            if (stDataType == "xs:hexbinary" || stDataType == "hexbinary" || stDataType == "xshexbinary")
            {
                // HexNumber accepts neither a 0x prefix nor a sign, so "0x10" fails.
                bSuccess = Int64.TryParse(stXmlString, System.Globalization.NumberStyles.HexNumber, null, out lValue);
            }
            else if (stDataType == "xs:boolean" || stDataType == "boolean" || stDataType == "xsboolean")
            {
                bool bValue;
                // bool.TryParse accepts only true or false in any letter case, not 1 or 0.
                bSuccess = bool.TryParse(stXmlString, out bValue);
                if (bSuccess && bValue == true)
                    lValue = 1;
            }
            else
            {
                // Decimal parsing uses the current culture and rejects fractions, so "1.5" fails
                // and gives 0.
                bSuccess = Int64.TryParse(stXmlString, out lValue);
            }
            if (!bSuccess)
            {
                Sercos3Message msg = new Sercos3Message(
                   string.Format(strings.ErrorConvertDatatype, stXmlString, stDataType), Severity.Error);
                APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
            }

            return lValue;
        }


        /// <summary>
        /// Appends one parameter set to _parameters for each proprietary parameter set of an IO
        /// function group and returns the list. A declared IDN length fixes the buffer size up
        /// front; otherwise the size grows from the bit descriptions. The set's own conditions are
        /// passed to ReadBitDescription for resolving condition names.
        /// </summary>
        public List<SercosPropritaryParameterSet> GetPropritaryParameters(FSPTypeIOModulIOFG iofg, bool bClear)
        {
            if (bClear)
                _parameters.Clear();

            foreach (FSPTypeIOModulIOFGPropritaryParameterSet set in iofg.PropritaryParameterSet)
            {
                SercosPropritaryParameterSet item = new SercosPropritaryParameterSet();

                UInt32 uiLength = 0;

                bool bCreateLengthFromBit = false;

                // The declared length is in bits: 20 bits give (20+7)/8 = 3 bytes. With this fixed
                // size, ReadBitDescription does not resize the buffers.
                if (set.Data != null && set.Data.IDN != null && set.Data.IDN.lengthSpecified)
                {
                    uiLength = (UInt32)set.Data.IDN.length;
                    uiLength = (uiLength + 7) / 8;

                    item.uiByteLength = uiLength;
                    item.byConfigData = new byte[uiLength];
                    item.byDefData = new byte[uiLength];
                }
                else
                {
                    bCreateLengthFromBit = true;
                }

                item.EIDN = new EIDN();
                item.EIDN.Parse(set.Data.IDN.Value);

                item.bEditable = set.editable;
                item.bVisible = set.visible;
                item.bIsProcedureCommand = set.Data.IDN.ProcedureCommand;
                if (set.Data != null && set.Data.IDN != null)
                {
                    // The phase is copied whether or not the XML specified it.
                    item.uiPhase = (UInt32)set.Data.IDN.phase;
                }
                if (!item.bIsProcedureCommand && set.Data != null && set.Data.Items != null)
                {
                    foreach (object bitItem in set.Data.Items)
                    {
                        ReadBitDescription(bitItem, null, ref item, ref uiLength, ref bCreateLengthFromBit, set.Data.Condition);
                    }
                }
                _parameters.Add(item);
            }
            return _parameters;
        }

        /// <summary>
        /// Reads the description file once and fills the cached results, and later calls return
        /// _parameters without touching the file. A sub-device is taken when the interface label, a
        /// user name, its GDP label, an IO module name or an IOFG IO type string equals the device
        /// name. For each matching sub-device the global conditions are rebuilt, and _parameters is
        /// cleared and refilled from its IO function groups and then its vendor recommendations, so
        /// a later match replaces an earlier one.
        /// </summary>
        public List<SercosPropritaryParameterSet> ReadPropritaryParameters()
        {
            if (_sercosdevice == null)
            {
                try
                {
                    OpenXMLFile();
                    if (_stream != null)
                    {
                        XmlTextReader reader = new XmlTextReader(_stream);
                        // With no XmlResolver, the reader does not fetch external resources
                        // referenced from the document.
                        reader.XmlResolver = null;

                        var serializer = S_DeviceSerializer.Value;

                        // CanDeserialize checks the root element. If it does not match,
                        // _sercosdevice stays null and the next call tries to read again.
                        if (serializer.CanDeserialize(reader))
                            _sercosdevice = serializer.Deserialize(reader) as PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.Device;
                        if (_sercosdevice != null)
                        {
                            foreach (DeviceStructureType deviceStructure in _sercosdevice.DeviceStructure)
                            {
                                // The match flag is reset for each device structure, and it is
                                // checked once per sub-device below.
                                bool bfound = false;
                                if (deviceStructure.SERCOSIII_Interface != null)
                                {
                                    // A match on the interface label or on a user name is found
                                    // before the sub-device loop, so it applies to every
                                    // sub-device of this structure.
                                    if (deviceStructure.SERCOSIII_Interface.ElectronicLabel != null && deviceStructure.SERCOSIII_Interface.ElectronicLabel.DeviceName == _device.DeviceInfo.Name)
                                        bfound = true;
                                    if (_sercosdevice.DeviceInfo != null && _sercosdevice.DeviceInfo.UserName != null)
                                    {
                                        foreach (DeviceInfoTypeUserName deviceName in _sercosdevice.DeviceInfo.UserName)
                                        {
                                            if (deviceName.Value == _device.DeviceInfo.Name)
                                                bfound = true;
                                        }
                                    }
                                    // SCP types are collected from every sub-device that has SCP
                                    // data, whether or not it matches the device.
                                    foreach (SubDeviceType subDevice in deviceStructure.SERCOSIII_Interface.SubDevice)
                                    {

                                        if (subDevice.SCPCompatibilty != null)
                                        {
                                            ReadScpTypes(subDevice);
                                        }

                                        if (subDevice.GDP != null && subDevice.GDP.ElectronicLabel != null)
                                        {
                                            foreach (ElectronicLabelType electronicLabel in subDevice.GDP.ElectronicLabel)
                                            {
                                                // GDP device names are trimmed before comparison;
                                                // the other names are compared as they are.
                                                if (electronicLabel.DeviceName.Trim() == _device.DeviceInfo.Name)
                                                {
                                                    bfound = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (subDevice.FSP != null)
                                        {
                                            foreach (SubDeviceTypeFSP subDeviceFSP in subDevice.FSP)
                                            {
                                                if (subDeviceFSP != null && subDeviceFSP.Items != null)
                                                {
                                                    foreach (object item in subDeviceFSP.Items)
                                                    {
                                                        if (item is FSPTypeIOModul)
                                                        {
                                                            FSPTypeIOModul module = item as FSPTypeIOModul;
                                                            // This is stored before the name check, so _ioFGs
                                                            // ends up as the IOFG array of the last module
                                                            // scanned.
                                                            _ioFGs = module.IOFG;
                                                            //match by module name (IO-Link device)
                                                            if (module.Name == _device.DeviceInfo.Name)
                                                            {
                                                                bfound = true;
                                                                break;
                                                            }

                                                            foreach (FSPTypeIOModulIOFG ioFG in module.IOFG)
                                                            {
                                                                //match by IO type (from GSDML for device with only one FSP?)
                                                                if (ioFG.IO_type_String == _device.DeviceInfo.Name)
                                                                {
                                                                    bfound = true;
                                                                    // This break leaves only the IOFG loop, and scanning
                                                                    // continues with the following items.
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (bfound)
                                        {
                                            // Global conditions are rebuilt before any parameter
                                            // set is read, because ReadBitDescription resolves
                                            // condition names against them.
                                            _globalConditions.Clear();
                                            if (_sercosdevice.GlobalCondition != null)
                                            {
                                                foreach (ConditionType conditionType in _sercosdevice.GlobalCondition)
                                                {
                                                    Condition myCondition = new Condition();
                                                    if (!string.IsNullOrEmpty(conditionType.BitDescription))
                                                        myCondition.stBitDescription = conditionType.BitDescription;
                                                    if (!string.IsNullOrEmpty(conditionType.Attribute))
                                                        myCondition.stAttribute = conditionType.Attribute;
                                                    if (!string.IsNullOrEmpty(conditionType.AttributeValue))
                                                        myCondition.stAttributeValue = conditionType.AttributeValue;
                                                    if (!string.IsNullOrEmpty(conditionType.Name))
                                                        myCondition.stConditionName = conditionType.Name;
                                                    _globalConditions.Add(myCondition);
                                                }
                                            }
                                            // Clearing here and passing bClear false below lets
                                            // all function groups and recommendations of this
                                            // sub-device collect in one list.
                                            _parameters.Clear();
                                            if (subDevice.FSP != null)
                                            foreach (SubDeviceTypeFSP subDeviceFSP in subDevice.FSP)
                                            {
                                                // The module count decides the filtering. With
                                                // exactly one module every IOFG is read; with none
                                                // or several, an IOFG is read only when its IO type
                                                // or its module name equals the device name.
                                                int iNumberOfModules = 0;
                                                if (subDeviceFSP.Items != null)
                                                {
                                                    foreach (object item in subDeviceFSP.Items)
                                                    {
                                                        if (item is FSPTypeIOModul)
                                                        {
                                                            ++iNumberOfModules;
                                                        }
                                                    }
                                                    //try to find a module/IOFG
                                                    foreach (object item in subDeviceFSP.Items)
                                                    {
                                                        if (item is FSPTypeIOModul)
                                                        {
                                                            FSPTypeIOModul module = item as FSPTypeIOModul;
                                                            foreach (FSPTypeIOModulIOFG ioFG in module.IOFG)
                                                            {
                                                                //if there are more than one module (IO-Link?)
                                                                //the device name must match
                                                                if (
                                                                    iNumberOfModules != 1 &&
                                                                    ioFG.IO_type.ToString() != _device.DeviceInfo.Name &&
                                                                    module.Name != _device.DeviceInfo.Name)
                                                                    continue;

                                                                // Function groups without proprietary sets add
                                                                // nothing.
                                                                if (ioFG.PropritaryParameterSet != null)
                                                                {
                                                                    GetPropritaryParameters(ioFG, false);
                                                                }

                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Vendor recommendations are appended after the
                                            // proprietary sets of the same sub-device.
                                            GetVendorRecommondation(subDevice, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
                finally
                {
                    // Closes the stream whether the read succeeded or an exception was caught.
                    CloseXMLFile();
                }
            }
            return _parameters;
        }

        /// <summary>
        /// Not read lazily: this holds data only after ReadPropritaryParameters has found a
        /// matching device.
        /// </summary>
        public List<Condition> GlobalConditions
        {
            get { return _globalConditions; }
        }

        /// <summary>
        /// Triggers the one-time read so the list is filled before it is returned. Later reads come
        /// from the cache.
        /// </summary>
        public List<UInt32> ScpTypes
        {
            get
            {
                ReadPropritaryParameters();
                return _scpTypes;

            }
        }
        /// <summary>
        /// Triggers the same one-time read and returns the compatibility array of the last
        /// sub-device that declared one.
        /// </summary>
        public PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.SCPType[] SCPType
        {
            get
            {
                ReadPropritaryParameters();
                return _scpType;
            }
        }
        /// <summary>
        /// Adds profile codes for the SCP classes present and for the named profile of each
        /// compatibility entry, and skips codes already listed. The array itself is kept in
        /// _scpType and replaces any array from an earlier sub-device.
        /// </summary>
        void ReadScpTypes(SubDeviceType subdevice)
        {
            SubDeviceTypeSCP[] scpTypes = subdevice.SCPCompatibilty;
            if (scpTypes != null)
            {
                _scpType = scpTypes;
                foreach (SubDeviceTypeSCP scpType in scpTypes)
                {
                    if (scpType.Classes != null)
                    {
                        if (scpType.Classes.VariableConfigurationOfConnections != null && !_scpTypes.Contains(Sercos3Constants.SCP_VARCFG))
                            _scpTypes.Add(Sercos3Constants.SCP_VARCFG);
                        if (scpType.Classes.Synchronization != null && !_scpTypes.Contains(Sercos3Constants.SCP_SYNC))
                            _scpTypes.Add(Sercos3Constants.SCP_SYNC);
                        if (scpType.Classes.WatchdogOfConnection != null && !_scpTypes.Contains(Sercos3Constants.SCP_WD))
                            _scpTypes.Add(Sercos3Constants.SCP_WD);
                        if (scpType.Classes.Hotplug != null && !_scpTypes.Contains(Sercos3Constants.SCP_HP))
                            _scpTypes.Add(Sercos3Constants.SCP_HP);
                        if (scpType.Classes.NRTchannel != null && !_scpTypes.Contains(Sercos3Constants.SCP_NRT))
                            _scpTypes.Add(Sercos3Constants.SCP_NRT);
                        // The oversampling array is stored only when the basic oversampling code
                        // is first added; later entries leave it unchanged.
                        if (scpType.Classes.Oversampling_Basic != null && !_scpTypes.Contains(Sercos3Constants.SCP_OvSBasic))
                        {
                            _scpTypes.Add(Sercos3Constants.SCP_OvSBasic);
                            _oversampling = scpType.Classes.Oversampling_Basic;
                        }

                    }
                    if (scpType.ProfileName != null)
                    {
                        UInt32 ui = 0;
                        // Profile names are compared upper-cased. An unrecognised name leaves ui
                        // at 0, so only the revision number is recorded.
                        switch (scpType.ProfileName.ToUpperInvariant())
                        {
                            case "SCP_FIXCFG":
                                ui = Sercos3Constants.SCP_FIXCFG;
                                break;
                            case "SCP_VARCFG":
                                ui = Sercos3Constants.SCP_VARCFG;
                                break;
                            case "SCP_SYNC":
                                ui = Sercos3Constants.SCP_SYNC;
                                break;
                            case "SCP_WD":
                                ui = Sercos3Constants.SCP_WD;
                                break;
                            case "SCP_DIAG":
                                ui = Sercos3Constants.SCP_DIAG;
                                break;
                            case "SCP_RTB":
                                ui = Sercos3Constants.SCP_RTB;
                                break;
                            case "SCP_HP":
                                ui = Sercos3Constants.SCP_HP;
                                break;
                            case "SCP_SMP":
                                ui = Sercos3Constants.SCP_SMP;
                                break;
                            case "SCP_MUX":
                                ui = Sercos3Constants.SCP_MUX;
                                break;
                            case "SCP_NRT":
                                ui = Sercos3Constants.SCP_NRT;
                                break;
                            case "SCP_SIG":
                                ui = Sercos3Constants.SCP_SIG;
                                break;
                        }
                        // The revision number is OR-ed into the profile code before the duplicate
                        // check.
                        ui |= scpType.SERCOSIIIProfileRevisionNumber;

                        if (!_scpTypes.Contains(ui))
                            _scpTypes.Add(ui);
                    }
                }

            }
        }

        /// <summary>
        /// Filled only as a side effect of ReadPropritaryParameters; this getter does not trigger
        /// the read.
        /// </summary>
        public PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.FSPTypeIOModulIOFG[] IoFG
        {
            get { return _ioFGs; }
        }

        /// <summary>
        /// Reads only while the array is null. The file is parsed once, so a device without basic
        /// oversampling keeps returning null after the first read.
        /// </summary>
        public PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.SCP_OvSCap_StructureType[] Oversampling
        {
            get
            {
                if (_oversampling == null)
                {
                    ReadPropritaryParameters();
                }
                return _oversampling;
            }
        }

    }
}
