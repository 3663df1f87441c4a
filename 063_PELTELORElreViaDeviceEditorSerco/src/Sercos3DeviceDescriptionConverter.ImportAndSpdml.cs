/*
 * Imports Sercos III device descriptions and turns the imported devices into device descriptions,
 * and reads parameter profile (SPDML) files and IO function-group data for the import. Import
 * first clears the Sercos3 message category and the builder list, then reads the stream with
 * ReadSercos3XMLFile. It returns false if any error is stored in that category; otherwise it keeps
 * the returned devices, which DeviceDescriptionCount and GetDeviceDescription then serve by index.
 * Messages go to the caller's _messages list when it exists; otherwise they go to the
 * environment's message storage, or to an error dialog. Parameter attributes from SPDML files are
 * packed into a Sercos attribute word, which GetSercosAttributes then decodes into per-phase
 * writability, a data type and a bit size.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorSercos3.SPDML;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter2,
                                                     IDeviceDescriptionConverter3,
                                                     IDeviceDescriptionConverter4,
                                                     IDeviceDescriptionConverter,
                                                     IDeviceDescriptionConverterMessages
    {
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrSectionPhase2;
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrSectionPhase3;
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrSectionPhase4;
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrSectionAvailParams;
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrAvailParamsNumber;
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrPhase2Number;
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrPhase3Number;
        private _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef _bsrPhase4Number;
        private string _stTempPath;
        /// <summary>
        /// When set, ShowError shows no error dialog if _messages is null, so those errors are
        /// dropped. Import also skips its second clear of the message category while this flag is
        /// set.
        /// </summary>
        public bool _bReImportInProgress = false;

        /// <summary>
        /// Returns the same list that ShowMessage and ShowError append to. While it is null, both
        /// methods report through the environment instead.
        /// </summary>
        public List<ConverterMessage> Messages
        {
            get { return _messages; }
        }

        /// <summary>
        /// With a list present, the message is added with its original severity. Without one, it is
        /// stored in the Sercos3 category, and Import checks that category for errors.
        /// </summary>
        internal void ShowMessage(string stMessage, DeviceDescriptionMessageSeverity severity)
        {
            if (_messages == null)
            {
                // Error maps to Error and Info maps to Information; every other severity falls
                // through the switch and stays Warning.
                Severity the_severity = Severity.Warning;
                switch (severity)
                {
                    case DeviceDescriptionMessageSeverity.Error:
                        the_severity = Severity.Error;
                        break;
                    case DeviceDescriptionMessageSeverity.Info:
                        the_severity = Severity.Information;
                        break;
                }
                Sercos3Message message = new Sercos3Message(stMessage, the_severity, Guid.Empty, 0);
                APEnvironment.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, message);
            }
            else
                _messages.Add(new ConverterMessage(severity, stMessage, string.Empty));
        }

        /// <summary>
        /// Unlike ShowMessage, this never writes to the message storage, so an error reported here
        /// is not seen by Import's error check.
        /// </summary>
        internal void ShowError(string stError)
        {
            if (_messages == null)
            {
                if (_bReImportInProgress == false)
                {
                    APEnvironment.MessageService.Error(stError, stError);
                }
            }
            else
                _messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
        }

        #region IDeviceDescriptionConverter Members

        public bool Import(Stream stream, string stStreamName)
        {
            // The Sercos3 category is emptied on every call, so the error check after reading sees
            // only messages from this import.
            APEnvironment.MessageStorage.ClearMessages(Sercos3MessageCategory.Instance);

            if (_messages == null)
            {
                if (_bReImportInProgress == false)
                {
                    APEnvironment.MessageStorage.ClearMessages(Sercos3MessageCategory.Instance);
                }
                var stMessage = string.Format(strings.InformationImporting, stStreamName);
                ShowMessage(stMessage, DeviceDescriptionMessageSeverity.Info);
            }

            // Clearing the builders before reading means a failed import leaves
            // DeviceDescriptionCount at zero rather than keeping the results of an earlier import.
            _devdescbuilders.Clear();

            var devices = ReadSercos3XMLFile(
                stream,
                stStreamName
            );

            // Only error entries in the storage category count here. When _messages is set,
            // ShowMessage writes to the list instead, so those errors do not make the import fail.
            var errors = APEnvironment.MessageStorage.GetMessages(Sercos3MessageCategory.Instance, Severity.Error);
            if (errors != null && errors.Length > 0)
            {
                ShowError(strings.ErrorImportingFiles);
                return false;
            }

            // nothing more to do if no devices are returned (e.g. a logical device has been imported)
            if (devices != null && devices.Count > 0)
            {
                _devdescbuilders.AddRange(devices);
            }
            return true;
        }

        public int DeviceDescriptionCount
        {
            get { return _devdescbuilders.Count; }
        }
        
        /// <summary>
        /// Each builder is written in one of two ways. A Sercos3LogicalDevice goes to
        /// CreateLogicalDevice, and any other entry is cast to Sercos3Device, which throws
        /// InvalidCastException if it is neither type. Both paths return an empty string.
        /// </summary>
        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            if (nIndex < 0 || nIndex >= _devdescbuilders.Count)
                throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");

            var device = _devdescbuilders[nIndex] as Sercos3LogicalDevice;
            if (device != null)
            {
                CreateLogicalDevice(stream, device);
                return string.Empty;
            }

            CreateSlaveDevice(stream, (Sercos3Device)_devdescbuilders[nIndex]);
            return "";
        }

        /// <summary>
        /// Builds a zero-based array type from the length. For example, nLength 4 and "INT" give
        /// "std:ARRAY[0..3] OF INT", since the upper bound is nLength - 1. A negative length
        /// throws.
        /// </summary>
        public static string BuildArrayType(String stBaseType, int nLength)
        {
            if (nLength < 0)
                throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");

            return $"std:ARRAY[0..{nLength - 1}] OF {stBaseType}";
        }

        /// <summary>
        /// Decodes ulSercosAttribute in place. Bits 30, 29 and 28 are write-protect flags for
        /// phases 4, 3 and 2. Bits 16–18 hold a length code and bits 20–22 hold a type code, and
        /// together they select stDataType and ulSize. For example, 0x00220000 has length 2 and
        /// type 2, so it gives DINT with 32 bits, and all three phases are writable because no
        /// protect bit is set.
        /// </summary>
        private void GetSercosAttributes(IDNITEM item)
        {
            uint sercosAttr = item.ulSercosAttribute;

            // A cleared protect bit makes that phase writable and also sets bIsWritable. A set bit
            // only clears the phase flag and never resets bIsWritable to false.
            if ((sercosAttr & 0x40000000u) != 0)
                item.bPhase4Writeable = false;
            else
            {
                item.bPhase4Writeable = true;
                item.bIsWritable = true;
            }

            if ((sercosAttr & 0x20000000u) != 0)
                item.bPhase3Writeable = false;
            else
            {
                item.bPhase3Writeable = true;
                item.bIsWritable = true;
            }

            if ((sercosAttr & 0x10000000u) != 0)
                item.bPhase2Writeable = false;
            else
            {
                item.bPhase2Writeable = true;
                item.bIsWritable = true;
            }

            // determine datatype
            byte byLength = (byte)((sercosAttr >> 16) & 7u);
            byte byType   = (byte)((sercosAttr >> 20) & 7u);

            // Length codes 1–3 are single values of 16, 32 or 64 bits. Codes 4–7 are ten-element
            // arrays or strings. Code 0 and any combination not listed leave stDataType and ulSize
            // unchanged.
            switch (byLength)
            {
                default:
                    break;

                case 1:
                    item.ulSize = 16u;
                    switch (byType)
                    {
                        default:
                            break;
                        // Type code 0 gives WORD, codes 1 and 3 give UINT, and code 2 gives signed
                        // INT. The same pattern holds for the wider lengths, with code 6 selecting
                        // a floating-point type.
                        case 0:
                            item.stDataType = "WORD";
                            break;
                        case 1:
                        case 3:
                            item.stDataType = "UINT";
                            break;
                        case 2:
                            item.stDataType = "INT";
                            break;
                    }
                    break;

                case 2:
                    item.ulSize = 32u; 
                    switch (byType)
                    {
                        default:
                            break;
                        case 0:
                        case 1:
                        case 3:
                            item.stDataType = "UDINT";
                            break;
                        case 2:
                            item.stDataType = "DINT";
                            break;
                        case 6:
                            item.stDataType = "REAL";
                            break;
                    }
                    break;

                case 3:
                    item.ulSize = 64u;
                    switch (byType)
                    {
                        default:
                            break;
                        case 0:
                        case 1:
                        case 3:
                            item.stDataType = "ULINT";
                            break;
                        case 2:
                            item.stDataType = "LINT";
                            break;
                        case 6:
                            item.stDataType = "LREAL";
                            break;
                    }
                    break;

                case 4:
                    switch (byType)
                    {
                        default:
                            break;
                        case 0:
                        case 1:
                        case 3:
                            item.stDataType = "ARRAY [0..9] OF BYTE";
                            item.ulSize = 80u;
                            break;
                        case 2:
                            item.stDataType = "ARRAY [0..9] OF SINT";
                            item.ulSize = 80u;
                            break;
                        // The STRING case sets only the data type; ulSize keeps whatever value the
                        // item already had.
                        case 4:
                            item.stDataType = "STRING";
                            break;
                    }
                    break;

                case 5:
                    switch (byType)
                    {
                    default:
                        break;
                    case 0:
                    case 1:
                    case 3:
                            item.stDataType = "ARRAY [0..9] OF WORD";
                            item.ulSize = 160u;
                            break;
                    case 2:
                            item.stDataType = "ARRAY [0..9] OF INT";
                            item.ulSize = 160u;
                            break;
                    // Like STRING, the WSTRING case leaves ulSize unchanged.
                    case 4:
                            item.stDataType = "WSTRING";
                            break;
                    }
                    break;

                case 6:
                    switch (byType)
                    {
                        default:
                            break;
                        case 0:
                        case 1:
                        case 3:
                            item.stDataType = "ARRAY [0..9] OF DWORD";
                            item.ulSize = 320u;
                            break;
                        case 2:
                            item.stDataType = "ARRAY [0..9] OF DINT";
                            item.ulSize = 320u;
                            break;
                        case 6:
                            item.stDataType = "ARRAY [0..9] OF LREAL";
                            break;
                    }
                    break;

                case 7:
                    switch (byType)
                    {
                        default:
                            break;
                        case 0:
                        case 1:
                        case 3:
                            item.stDataType = "ARRAY [0..9] OF LWORD";
                            item.ulSize = 640u;
                            break;
                        case 2:
                            item.stDataType = "ARRAY [0..9] OF LINT";
                            item.ulSize = 640u;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds one IDNITEM from an SPDML parameter and appends it to availableParams. A null
        /// parameter adds nothing. The write protection, display format and length are encoded into
        /// the attribute word before GetSercosAttributes decodes it. If Attributes is null, that
        /// decoding never runs, and the item stays readable with only the protect bits set in its
        /// attribute word.
        /// </summary>
        private void ReadParameter(FunctionGroupTypeParameter param, LList<IDNITEM> availableParams)
        {
            if (param != null)
            {
                IDNITEM newItem = new IDNITEM();
                newItem.bIsReadable = true;
                // All three write-protect bits are set first, so GetSercosAttributes reports every
                // phase read-only unless a phase is cleared later. The WriteProtection switch below
                // clears them for the writable phases.
                newItem.ulSercosAttribute |= 0x70000000u;
                
                if(param.Attributes != null)
                {
                    // These per-phase flags are set from WriteProtection, and the matching protect
                    // bits are cleared so GetSercosAttributes, which runs afterwards, derives the
                    // same flags from the attribute bits.
                    switch (param.Attributes.WriteProtection)
                    {
                        case AttributesTypeWriteProtection.never:
                        case AttributesTypeWriteProtection.variable:
                            newItem.bPhase2Writeable = true;
                            newItem.bPhase3Writeable = true;
                            newItem.bPhase4Writeable = true;
                            newItem.ulSercosAttribute &= ~0x70000000u;
                            break;
                        case AttributesTypeWriteProtection.CP2:
                            newItem.bPhase2Writeable = true;
                            newItem.bPhase3Writeable = false;
                            newItem.bPhase4Writeable = false;
                            newItem.ulSercosAttribute &= ~0x10000000u;
                            break;
                        case AttributesTypeWriteProtection.CP3CP4:
                            newItem.bPhase2Writeable = true;
                            newItem.bPhase3Writeable = false;
                            newItem.bPhase4Writeable = false;
                            newItem.ulSercosAttribute &= ~0x10000000u;
                            break;
                        case AttributesTypeWriteProtection.CP3CP4OL:
                            newItem.bPhase2Writeable = true;
                            newItem.bPhase3Writeable = false;
                            newItem.bPhase4Writeable = false;
                            newItem.ulSercosAttribute &= ~0x10000000u;
                            break;
                        case AttributesTypeWriteProtection.CP4:
                            newItem.bPhase2Writeable = true;
                            newItem.bPhase3Writeable = true;
                            newItem.bPhase4Writeable = false;
                            newItem.ulSercosAttribute &= ~0x30000000u;
                            break;
                        // No bits are cleared here, so GetSercosAttributes keeps every phase
                        // read-only and leaves bIsWritable untouched.
                        case AttributesTypeWriteProtection.always:
                            newItem.bPhase2Writeable = false;
                            newItem.bPhase3Writeable = false;
                            newItem.bPhase4Writeable = false;
                            break;
                    }
        
                    // The display format sets the type code in bits 20–22: binary 0, unsigned
                    // decimal 1, signed decimal 2, hexadecimal 3 and text 4. The remaining formats
                    // add nothing, which leaves type code 0.
                    switch (param.Attributes.DisplayFormat)
                    {
                        case AttributesTypeDisplayFormat.binary:
                            newItem.ulSercosAttribute |= 0x00000000u;
                            break;
                        case AttributesTypeDisplayFormat.unsigneddecimal:
                            newItem.ulSercosAttribute |= 0x00100000u;
                            break;
                        case AttributesTypeDisplayFormat.signeddecimal:
                            newItem.ulSercosAttribute |= 0x00200000u;
                            break;
                        case AttributesTypeDisplayFormat.hexadecimal:
                            newItem.ulSercosAttribute |= 0x00300000u;
                            break;
                        case AttributesTypeDisplayFormat.text:
                            newItem.ulSercosAttribute |= 0x00400000u;
                            break;
                        case AttributesTypeDisplayFormat.IDN:
                            break;
                        case AttributesTypeDisplayFormat.signeddecimalwithexponentfloat:
                            break;
                        case AttributesTypeDisplayFormat.sercostime:
                            break;
                        case AttributesTypeDisplayFormat.manufacturerspecific:
                            break;
                        case AttributesTypeDisplayFormat.variable:
                            break;
                    }

                    // Sets the length code in bits 16–18. Item2 gives 1, Item4 gives 2 and Item8
                    // gives 3. Item1variable and the unlisted lengths leave code 0, so
                    // GetSercosAttributes assigns no data type. For example, Item4 with
                    // signeddecimal yields 0x00220000, which decodes to DINT with 32 bits, and
                    // Item2 with hexadecimal decodes to UINT with 16 bits.
                    switch (param.Attributes.Length)
                    {
                        case AttributesTypeLength.Item1variable:
                            newItem.ulSercosAttribute |= 0x00000000u;
                            break;
                        case AttributesTypeLength.Item2:
                        case AttributesTypeLength.Item2variable:
                            newItem.ulSercosAttribute |= 0x00010000u;
                            break;
                        case AttributesTypeLength.Item4:
                        case AttributesTypeLength.Item4variable:
                            newItem.ulSercosAttribute |= 0x00020000u;
                            break;
                        case AttributesTypeLength.Item8:
                        case AttributesTypeLength.Item8variable:
                            newItem.ulSercosAttribute |= 0x00030000u;
                            break;
                        case AttributesTypeLength.manufacturerspecific:
                            break;
                        case AttributesTypeLength.variable:
                            break;
                    }
                    GetSercosAttributes(newItem);
                }

                // parse the IDN and build the name
                if (param.IDN is XmlNode[])
                {
                    XmlNode[] arrayNodes = (XmlNode[])param.IDN;
                    if (arrayNodes.Length > 0)
                    {
                        newItem.EIDN.Parse(arrayNodes[0].InnerText);
                        if (string.IsNullOrEmpty(param.Name))
                        {
                            // Without a Name in the file, the item is named after its parsed IDN
                            // text.
                            newItem.stName = newItem.EIDN.ToString();

                        }
                        else
                        {
                            newItem.stName = param.Name;
                        }
                    }
                }

                // Default, unit, maximum and minimum are copied only when non-empty, so empty
                // strings never overwrite the item's initial values.
                if (!string.IsNullOrEmpty(param.Default))
                    newItem.stDefault = param.Default;

                if (!string.IsNullOrEmpty(param.Unit))
                    newItem.stDimension = param.Unit;

                if (!string.IsNullOrEmpty(param.Maximum))
                    newItem.stMaximum = param.Maximum;

                if (!string.IsNullOrEmpty(param.Minimum))
                    newItem.stMinimum = param.Minimum;

                // The item is appended even when no IDN could be parsed.
                availableParams.Add(newItem);
            }
        }

        /// <summary>
        /// Adds one IDNITEM per parameter of the group, in file order. A null group or null
        /// parameter list adds nothing.
        /// </summary>
        private void ReadParameters(FunctionGroupType functionGroup, LList<IDNITEM> availableParams)
        {
            // read all parameters from all device function groups
            if (functionGroup != null && functionGroup.Parameter != null)
            {
                foreach (FunctionGroupTypeParameter aux in functionGroup.Parameter)
                {
                    ReadParameter(aux, availableParams);
                }
            }
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits. For example, {0x0A, 0xFF} becomes "0aff",
        /// and an empty array gives an empty string.
        /// </summary>
        private string ByteArrayToString(byte[] byData)
        {
            string st = string.Empty;
            for (int i = 0; i < byData.Length; i++)
            {
                st = st + byData[i].ToString("x").PadLeft(2, '0');
            }
            return st;
        }

        /// <summary>
        /// reads the SPDML-file
        /// </summary>
        /// <param name="fsName">name of the SPDML-file</param>
        /// <param name="availableParams">the parameters list where we should store the parameters from the SPDML</param>
        private void ReadSercosSPDMLFile(string fsName, LList<IDNITEM> availableParams)
        {
            Stream m_stream = null;
            try
            {
                // The check looks for ".xml" anywhere in the lowercased name. "Profile" becomes
                // "Profile.xml", while "a.XML.bak" is left unchanged.
                if (!fsName.ToLowerInvariant().Contains(".xml"))
                    fsName += ".xml";

                // If the file does not exist, no stream is opened and the method returns without
                // adding parameters or reporting anything.
                if (AuthFile.Exists(fsName))
                    m_stream = AuthFile.OpenRead(fsName);

                if (m_stream != null)
                {
                    var xmltr = new XmlTextReader(m_stream);
                    // Setting the resolver to null stops the reader from loading external
                    // resources such as DTDs referenced by the file.
                    xmltr.XmlResolver = null;
                    var m_xmlSerializer = new XmlSerializer(typeof(SERCOSIIIProfileType));
                    SERCOSIIIProfileType m_spdmlFile = null;
                    
                    // CanDeserialize checks the root element against SERCOSIIIProfileType. A file
                    // with another root is skipped silently, while a matching file that fails to
                    // deserialize is reported through ShowError.
                    if (m_xmlSerializer.CanDeserialize(xmltr))
                    {
                        // look for an existing *.spdml file that we can read
                        try
                        {
                            m_spdmlFile = (SERCOSIIIProfileType)m_xmlSerializer.Deserialize(xmltr);
                        }
                        catch
                        {
                            // we don't abort the whole process of importing a *.sddml-file because of this
                            ShowError(fsName + ":" + strings.NotSercos3XML);
                        }
                    }
                    
                    if (m_spdmlFile != null)
                    {
                        // Each function group is read in its own try block, so one failing group
                        // does not stop the others. Parameters a failing group added before the
                        // exception stay in the list.
                        foreach (var aux in m_spdmlFile.FunctionGroups)
                        {
                            try
                            {
                                // read the parameters of the SPDML-file
                                ReadParameters(aux, availableParams);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
                // we don't abort the whole process of importing a *.sddml-file because of this
            }
            
            // The stream is closed after the outer try, so it is closed whether reading succeeded
            // or an exception was swallowed.
            if (m_stream != null)
                // close the *.xml-file
                m_stream.Close();
        }


        /// <summary>
        /// Reads the data of an IO function group.
        /// </summary>
        /// <param name="uiFSPType">Type of the functiongroup.</param>
        /// <param name="iofgdata">The datastructure read out of a sddml.</param>
        /// <param name="fgroupItem">The item which contains all informations of functiongroup.</param>
        /// <param name="fdata">The functiongroup data.</param>
        private void ReadIoFg(uint uiFSPType,
                              DataObject iofgdata, 
                              FunctionGroupItem fgroupItem, 
                              FunctionGroupData fdata)
        {
            // Records whether fgroupItem.EIDN has been set. The group IDN takes precedence, then
            // the quantity IDN, then the width IDN, and the first one present wins.
            bool managedEIDNset = false; 
            if (iofgdata != null)
            {
                // read data of the opened sddml
                if(!string.IsNullOrEmpty(iofgdata.IDN))
                {
                    fgroupItem.EIDN = new EIDN();
                    fgroupItem.EIDN.Parse(iofgdata.IDN);
                    // Only the managed item's copy has its SE zeroed; fdata.EIDN below is parsed
                    // from the same text and keeps its SE.
                    if ((uiFSPType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                    {
                        fgroupItem.EIDN.uiSE = 0;   // normaly an IO-functiongroup haven't supportslots/attachments; if there is an SE in 
                                                    // the IDN of the functiongroup, so it belongs to the SE and should only displayed and used with SE
                    }
                    fdata.EIDN.Parse(iofgdata.IDN);
                    managedEIDNset = true;
                }

                if (iofgdata.QuantityCompatibility != null)
                {
                    // Only the first quantity entry sets the channel count and QuantityEIDN. The
                    // remaining entries are used only in the multiple-channel loop below.
                    DataObjectQuantity quantity = iofgdata.QuantityCompatibility[0];
                    fdata.uiChannelNbr = (ushort)quantity.Value;
                    if (!string.IsNullOrEmpty(quantity.IDN))
                    {
                        fdata.QuantityEIDN = new EIDN();
                        fdata.QuantityEIDN.Parse(quantity.IDN);
                        // The SI of the quantity IDN is cleared, and the width IDN below gets the
                        // same treatment.
                        fdata.QuantityEIDN.uiSI = 0;
                    }
                    if (!managedEIDNset && !string.IsNullOrEmpty(quantity.IDN))
                    {
                        fgroupItem.EIDN = new EIDN();
                        fgroupItem.EIDN.Parse(quantity.IDN);
                        fgroupItem.EIDN.uiSE = 0;
                        managedEIDNset = true;
                    }
                }
                if (iofgdata.WidthCompatibility != null)
                {
                    // As with quantity, only the first width entry sets the channel width and
                    // WidthEIDN.
                    DataObjectWidth width = iofgdata.WidthCompatibility[0];
                    fdata.uiChannelWidth = (ushort)width.Value;
                    if (!string.IsNullOrEmpty(width.IDN))
                    {
                        fdata.WidthEIDN = new EIDN();
                        fdata.WidthEIDN.Parse(width.IDN);
                        fdata.WidthEIDN.uiSI = 0;
                    }
                    if (!managedEIDNset && !string.IsNullOrEmpty(width.IDN))
                    {
                        fgroupItem.EIDN = new EIDN();
                        fgroupItem.EIDN.Parse(width.IDN);
                        fgroupItem.EIDN.uiSE = 0;
                        managedEIDNset = true;
                    }
                }
                if (iofgdata.ChannelName != null)
                {
                    // No more names than channels are copied. For example, with 4 channels and 6
                    // names only the first 4 are taken, while with 3 names all 3 are taken.
                    if (iofgdata.ChannelName.Length > fdata.uiChannelNbr)
                    {
                        for (int i = 0; i < fdata.uiChannelNbr; i++)
                        {
                            fdata.liChannelNames.Add(iofgdata.ChannelName[i]);
                        }
                    }
                    else
                    {
                        fdata.liChannelNames.AddRange(iofgdata.ChannelName);
                    }
                }
                // Both flags receive the file value, and only when the file specifies it;
                // otherwise both keep their defaults.
                if (iofgdata.ConfigurableOutsideContainerSpecified)
                {
                    fdata.bConfigurableAsCC = iofgdata.ConfigurableOutsideContainer;
                    fdata.bConfigurableOutsideContainer = iofgdata.ConfigurableOutsideContainer;
                }
                if (iofgdata.WidthCompatibility != null && iofgdata.QuantityCompatibility != null)
                {
                    // do multiple channels exist
                    int iMax = iofgdata.WidthCompatibility.Length > iofgdata.QuantityCompatibility.Length ? iofgdata.WidthCompatibility.Length : iofgdata.QuantityCompatibility.Length;
                    for (int i = 0; i < iMax; i++)
                    {
                        // The counter restarts at zero for every entry, so each entry takes names
                        // from the start of ChannelName. It copies up to its channel count and
                        // stops early when the names run out.
                        int iChannelNameIndex = 0;  // couner for channel names
                        if (iofgdata.WidthCompatibility.Length > i && iofgdata.QuantityCompatibility.Length > i)
                        {
                            // build items
                            MultipleChannel itemChoiceItem = new MultipleChannel();
                            itemChoiceItem.uiChannelNbr = (ushort)iofgdata.QuantityCompatibility[i].Value;
                            itemChoiceItem.uiChannelWidth = (ushort)iofgdata.WidthCompatibility[i].Value;

                            if (iofgdata.ChannelName != null)
                            {
                                for (int j = 0; j < itemChoiceItem.uiChannelNbr; j++)
                                {
                                    if (iofgdata.ChannelName.Length > iChannelNameIndex)
                                    {
                                        itemChoiceItem.liChannelNames.Add(iofgdata.ChannelName[iChannelNameIndex]);
                                        iChannelNameIndex++;
                                    }
                                }
                            }
                            // Every entry receives the same unique name from the data object. Its
                            // global conditions are split at commas and trimmed, so "A, B" becomes
                            // "A" and "B".
                            if (iofgdata.UniqueName != null && string.IsNullOrEmpty(iofgdata.UniqueName.Value) == false)
                            {
                                itemChoiceItem.stUniqueName = iofgdata.UniqueName.Value;
                                if (string.IsNullOrEmpty(iofgdata.UniqueName.GlobalCondition) == false)
                                {
                                    foreach (string global in iofgdata.UniqueName.GlobalCondition.Split(','))
                                    {
                                        itemChoiceItem.liGlobalConditions.Add(global.Trim());
                                    }
                                }
                            }
                            fdata.liMultipleChannels.Add(itemChoiceItem);
                        }
                    }
                }
                // Multiplicity entries are added after the compatibility entries in the same list.
                // An entry needs both a Quantity and a Width, and unlike above, all of its channel
                // names are copied without limiting them to the channel count.
                if (iofgdata.Multiplicity != null)
                {
                    foreach (DataObjectMultiplicity multiplicity in iofgdata.Multiplicity)
                    {
                        if(multiplicity.Quantity != null && multiplicity.Width != null)
                        {
                            // build items
                            MultipleChannel itemChoiceItem = new MultipleChannel();
                            itemChoiceItem.uiChannelNbr = (ushort)multiplicity.Quantity.Value;
                            itemChoiceItem.uiChannelWidth = (ushort)multiplicity.Width.Value;

                            if (multiplicity.ChannelName != null)
                            {
                                itemChoiceItem.liChannelNames.AddRange(multiplicity.ChannelName);
                            }
                            if (multiplicity.UniqueName != null && string.IsNullOrEmpty(multiplicity.UniqueName.Value) == false)
                            {
                                itemChoiceItem.stUniqueName = multiplicity.UniqueName.Value;
                                if (string.IsNullOrEmpty(multiplicity.UniqueName.GlobalCondition) == false)
                                {
                                    foreach (string global in multiplicity.UniqueName.GlobalCondition.Split(','))
                                    {
                                        itemChoiceItem.liGlobalConditions.Add(global.Trim());
                                    }
                                }
                            }
                            fdata.liMultipleChannels.Add(itemChoiceItem);
                        }

                    }
                }
            }
        }

        #endregion
    }
}
