/*
 * Builds a logical safety device description for a Sercos3 logical device that carries a CSoS
 * application and writes it to a stream. Every external converter is asked to produce the safety
 * bytes, and optionally config bytes, along with SDD files named per assembly instance inside a
 * temp directory. Those results then go through a device description builder. GetTempPath creates
 * that directory once and caches it in _stTempPath, and it must run before any path is combined
 * with _stTempPath. The icon and image helpers register existing files with the builder under ids
 * built from the FILEID constants.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Utilities;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using IBuilder = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder;
    using IBuilder2 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2;
    using IBuilder5 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder5;
    using IBuilder6 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder6;
    using IBuilderAddConnector = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAddConnector;
    using IBuilderAdapter = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAdapter;
    using IBuilderAddParameter = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAddParameter;
    using IBuilderAddCustomType  = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderAddCustomType;
    using IBuilderConnector = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector;
    using IBuilderConnector2 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderConnector2;
    using IBuilderDevice2 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDevice2;
    using IBuilderDeviceIdentification = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification;
    using IBuilderDeviceInfo = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo;
    using IBuilderDeviceModuleElements = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceModuleElements;
    using IBuilderExtendedDriverInfo3 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderExtendedDriverInfo3;
    using IBuilderFileRef = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef;
    using IBuilderLib = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderLib;
    using IBuilderLib3 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderLib3;
    using IBuilderParameter = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter;
    using IBuilderParameter4 = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameter4;
    using IBuilderParameterSection = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameterSection;
    using IBuilderSetDescription  = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSetDescription;
    using IBuilderSetExtendedDriverInfo = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSetExtendedDriverInfo;
    using IBuilderSlotAdapter = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderSlotAdapter;
    using IBuilderStringRef = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef;
    using IBuilderValueType = _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType;
    using IExternalConverter2 = PELTELOR.ElreVia.DeviceEditorSercos3.ExternalConverter.IExternalConverter2;

    /// <summary>
    /// Converter for Sercos3 device descriptions.
    /// </summary>	
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4
    {
        #region private methods

        /// <summary>
        /// Nothing is written to the stream when dev.CSos is null or when no converter leaves
        /// arrSafety non-null; in those cases the method returns silently.
        /// </summary>
        internal void CreateLogicalDevice(Stream stream, Sercos3LogicalDevice dev)
        {
            if (dev.CSos != null)
            {
                // Both arrays are filled through out parameters by each converter call, so the
                // values seen after the loop come from the converters that ran last.
                byte[] arrSafety = null;
                byte[] arrConfig = null;
                // Called only for its side effect of setting _stTempPath; the return value is
                // ignored because the paths below read the field directly.
                this.GetTempPath();
                // For example, strFilename "C:\d\Drive.xml" with assembly instance 3 gives
                // "Drive-3.sdd.xml" in the temp directory; the other three paths differ only in
                // their suffix.
                string stSDDFile = Path.Combine(_stTempPath,
                                                Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-" 
                                                + dev.CSosApplication.CIPAssemblyInstanceNumber + ".sdd.xml");
                string stSDDCRCFile = Path.Combine(_stTempPath,
                                                Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-"
                                                + dev.CSosApplication.CIPAssemblyInstanceNumber + ".sdd.xml.crc");
                string stSDDFileIPar = Path.Combine(_stTempPath,
                                                Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-"
                                                + dev.CSosApplication.CIPAssemblyInstanceNumber + ".ipar.sdd.xml");
                string stSDDCRCFileIPar = Path.Combine(_stTempPath,
                                                Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-"
                                                + dev.CSosApplication.CIPAssemblyInstanceNumber + ".ipar.sdd.xml.crc");

                // Each converter is tried in turn; an exception from one is shown as an error
                // message and the loop moves on to the next converter.
                foreach (var converter in APEnvironment.CreateExternalConverters())
                {
                    try
                    {
                        if (converter != null)
                        {
                            // Only IExternalConverter2 receives the ipar file path and can return
                            // arrConfig; the older call leaves arrConfig untouched, so arrConfig
                            // may keep a value from an earlier converter.
                            if (converter is IExternalConverter2)
                            {
                                (converter as IExternalConverter2).GenerateDevice(dev.Device.strFilename, dev.Device.strDeviceName, stSDDFile, stSDDFileIPar, 
                                    dev.CSosApplication.Name, dev.CSosApplication.CIPAssemblyInstanceNumber, out arrSafety, out arrConfig);
                            }
                            else
                            {
                                // Legacy converters produce just the safety data and the main SDD
                                // file.
                                converter.GenerateDevice(dev.Device.strFilename, dev.Device.strDeviceName, stSDDFile,
                                dev.CSosApplication.Name, dev.CSosApplication.CIPAssemblyInstanceNumber, out arrSafety);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowMessage(ex.Message, DeviceDescriptionMessageSeverity.Error);
                    }
                }

                // A null arrSafety means no converter produced safety data, so no description is
                // built.
                if (arrSafety != null)
                {
                    IBuilder2 builder = APEnvironment.CreateDeviceDescriptionBuilder();

                    // The namespaces are set before any string, type or file reference is added,
                    // so all later entries land in the local namespaces.
                    builder.SetStringsNamespace(PREFIX_LOCAL);
                    builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
                    builder.SetFilesNamespace(PREFIX_LOCAL);

                    // The import plugin version is recorded only when the builder supports
                    // IBuilder5; otherwise it is skipped.
                    if(builder is IBuilder5)
                    {
                        (builder as IBuilder5).SetImportPluginVersion(SDDMLImportVersion);
                    }

                    // Likewise, the external converter version is recorded only on builders
                    // implementing IBuilder6.
                    if (builder is IBuilder6)
                    {
                        (builder as IBuilder6).SetExternalConverterPluginVersion(SDDMLExternalImportVersion);
                    }

                    // Hashing the safety bytes ties the identification to the data, so different
                    // safety content yields a different device identification.
                    string sDataCRC = Sercos3LogicalDevice.CreateMD5String(arrSafety);

                    // For a hash H and instance 3 this gives "0000 CSoS H - 3"; a product revision
                    // "2" gives the version "Revision=16#2".
                    string stDeviceIdentification = "0000 CSoS " + sDataCRC + " - " + dev.CSosApplication.CIPAssemblyInstanceNumber;
                    string stDeviceVersion = "Revision=16#";
                    stDeviceVersion += dev.Device.strProductRevisionNo;
					// Stored back on dev so callers can see the identification and version that
					// were written.
					dev.DeviceIdentification = stDeviceIdentification;
					dev.DeviceVersion = stDeviceVersion;

					// The icon is optional: any failure while saving or registering it leaves
					// iconRef null, and the device info is built without an icon.
					IBuilderFileRef iconRef = null;
					try
					{
                        string stFile = this.CreateDeviceIconFile(((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "_3S.ElreVia.DeviceEditorSercos3.Resources.Safety.ico"), "Safety.ico");                        
						iconRef = this.BuildDeviceIcon(builder, stFile, false, true);
					}
					catch{}

                    // Each profile whose comma-separated assembly list contains this instance
                    // number adds its name. With the list "1,3", instance 3 and profile "Safe",
                    // the result is "Dev App Safe". Entries that are not numbers are ignored, and
                    // several matching profiles each append their name.
                    String deviceName = dev.Device.strDeviceName + " " + dev.CSosApplication.Name;
                    if (dev.CSos != null && dev.CSos.Profile != null)
                    {
                        foreach (var profile in dev.CSos.Profile)
                        {
                            string[] cipAssemblyArr = profile.LIstOfCIPAssemblies.Split(',');
                            foreach (string item in cipAssemblyArr)
                            {
                                int nCIPAssemblyIndex;
                                if (int.TryParse(item, out nCIPAssemblyIndex))
                                {
                                    if (nCIPAssemblyIndex == dev.CSosApplication.CIPAssemblyInstanceNumber)
                                    {
                                        deviceName = deviceName + " " + profile.Name;
                                    }
                                }
                            }
                        }
                    }
                    IBuilderStringRef name = builder.AddStringRef(Sercos3Constants.LANG_EN, "devicename", deviceName);
                    IBuilderStringRef deviceDescription = CreateDeviceDescription(dev.Device, builder);
                    // The vendor string ref id is derived from the vendor name: spaces are
                    // removed, then any other non-alphanumeric character becomes 'a'. For example,
                    // "A&B Co." becomes "AaBCoa".
                    string stVendorID = dev.Device.strVendorName.Replace(" ", "");
                    stVendorID = Regex.Replace(stVendorID, "[^a-zA-Z0-9]", "a");
                    IBuilderStringRef vendor = builder.AddStringRef(Sercos3Constants.LANG_EN, stVendorID, dev.Device.strVendorName);
                    IBuilderDeviceIdentification deviceId = builder.CreateDeviceIdentification(Sercos3Constants.LOGICAL_TYPE, stDeviceIdentification, stDeviceVersion);
					// An empty string and null are passed for the remaining device info arguments,
					// and iconRef may be null.
					IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(name, deviceDescription, vendor, string.Empty, null, iconRef);

                    deviceInfo.AddCategory(101072);

                    IBuilderDevice2 device = builder.CreateDevice2(deviceId, deviceInfo);

					// One slot adapter is created and handed to the logical connector below.
					IBuilderSlotAdapter adapter = device.CreateSlotAdapter(1,false);

					// logical connection
					IBuilderConnector logicalConnector = device.AddConnector(Sercos3Constants.LOGICAL_TYPE, "Common.LogicalIO", adapter);
					// The connector is a parent with id 0 and host path -1, so it is not placed
					// under another connector of this device.
					logicalConnector.SetConnectorRole(ConnectorRole.Parent);
					logicalConnector.SetConnectorId(0);
                    logicalConnector.SetHostPath(-1);

					IBuilderStringRef interfaceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercosIIILogical", "SercosIIILogical");
					logicalConnector.SetInterfaceName(interfaceName);

					// The extended driver info is obtained through IBuilderConnector2 and cast to
					// IBuilderExtendedDriverInfo3, and the required library is added there. The FB
					// instance name uses the "$(DeviceName)" placeholder exactly as written.
					IBuilderLib lib = ((logicalConnector as IBuilderConnector2).SetExtendedDriverInfo(false) as IBuilderExtendedDriverInfo3).AddRequiredLib("SafetyCSos", "System", "*", "SafetyCSos", "SAFETYCSOS");
                    lib.AddFBInstance("CSosOriginator", "$(DeviceName)");
                    if (lib is IBuilderLib3)
                    {
                        (lib as IBuilderLib3).LoadAsSystemLibrary(false);
                    }

                    //Safety Header
                    IBuilderFileRef descriptionRef = builder.AddFileRef(null, "local", "SafetyDescription", stSDDFile);
                    // The CRC paths are only referenced here; nothing in this method writes them.
                    IBuilderFileRef descriptionCRCRef = builder.AddFileRef(null, "local", "SafetyDescriptionCRC", stSDDCRCFile);
                    // The same description and CRC references are registered under both the
                    // SafetyDescription and SafetyMapping keys.
                    deviceInfo.AddFileRef("Common.File.SafetyDescription", descriptionRef);
                    deviceInfo.AddFileRef("Common.File.SafetyDescriptionCRC", descriptionCRCRef);
                    deviceInfo.AddFileRef("Common.File.SafetyMapping", descriptionRef);
                    deviceInfo.AddFileRef("Common.File.SafetyMappingCRC", descriptionCRCRef);
                    // The ipar description references exist only when a converter returned config
                    // bytes.
                    if (arrConfig != null)
                    {
                        IBuilderFileRef iParRef = builder.AddFileRef(null, "local", "SafetyIParDescription", stSDDFileIPar);
                        IBuilderFileRef iParCRCRef = builder.AddFileRef(null, "local", "SafetyIPaDescriptionCRC", stSDDCRCFileIPar);
                        deviceInfo.AddFileRef("Common.File.SafetyIParDescription", iParRef);
                        deviceInfo.AddFileRef("Common.File.SafetyIParDescriptionCRC", iParCRCRef);
                    }

                    //Custom Type
                    IBuilderAddCustomType addCustomTypes = deviceInfo;

                    // addCustomTypes is deviceInfo itself, so this check only guards against a
                    // null deviceInfo.
                    if (addCustomTypes != null)
                    {
                        //Safety Header, Parameter
                        SafetyConfig sasc = new SafetyConfig();
                        // The input and output mapping ID ranges each span 0x64, which is 100 IDs,
                        // starting at their respective base values.
                        sasc.MappingParameter = new MappingParameter();
                        sasc.MappingParameter.Inputs.StartID = 0x02000001;
                        sasc.MappingParameter.Inputs.EndID = 0x02000064;
                        sasc.MappingParameter.Outputs.StartID = 0x01000001;
                        sasc.MappingParameter.Outputs.EndID = 0x01000064;
                        sasc.ConnectorID = 1;
                        SafetyConfigParameter p = new SafetyConfigParameter();
                        p.ParamID = Sercos3Constants.SERCOS_CSOS_SAFETYPARAM;
                        Component c = new Component();
                        c.Path = "-";
                        Section s = new Section();
                        // Section lengths are in bits; for example, 16 safety bytes give a length
                        // of 128 at offset 0, covering the whole array.
                        s.Length = (uint)arrSafety.Length * 8;
                        s.Offset = 0;
                        c.Sections.Add(s);
                        p.Components.Add(c);
                        sasc.AddProtocolParameter(p);
                        //Safety Header Config
                        if (arrConfig != null)
                        {
                            SafetyConfigParameter pDev = new SafetyConfigParameter();
                            pDev.ParamID = Sercos3Constants.SERCOS_CSOS_CONFIGPARAM;
                            c = new Component();
                            c.Path = "-";
                            s = new Section();
                            s.Length = (uint)arrConfig.Length * 8;
                            s.Offset = 0;
                            c.Sections.Add(s);
                            pDev.Components.Add(c);
                            sasc.AddDeviceParameter(pDev);
                        }

                        // The finished SafetyConfig is wrapped in an ObjectNode and stored as a
                        // custom type of the device info.
                        ObjectNode node = new ObjectNode(sasc);

                        addCustomTypes.AddCustomType(node);

                        //Parameter
                        IBuilderStringRef safety = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoS", "CSoS");
                        IBuilderParameterSection section = logicalConnector.AddParameterSection(safety);
                        IBuilderStringRef safety1 = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSSafetyParameters", "CSoSSafetyParameters");
                        // For example, 16 safety bytes give the type "std:ARRAY[0..15] OF BYTE",
                        // which is used both as the parameter type name and as the value type.
                        string stTypeName = string.Format("std:ARRAY[{0}..{1}] OF BYTE", 0, arrSafety.Length - 1);
                        IBuilderValueType safetyType = builder.CreateValueType(stTypeName);
                        // The default value is the safety bytes rendered in object representation,
                        // so the parameter starts with the converter's data.
                        string stDefaultValue = SercosPropritaryParameterSet.ConvertArrayToString(arrSafety, DisplayMode.ObjectRepresentation);
                        safetyType.SetDefaultValue(stDefaultValue);

                        // The parameter reuses SERCOS_CSOS_SAFETYPARAM, the same id used for the
                        // protocol parameter in the custom type above.
                        IBuilderParameter param = section.AddParameter(Sercos3Constants.SERCOS_CSOS_SAFETYPARAM, stTypeName, safety1, safetyType);
                        param.SetAttributeDownload(true);
                        param.SetAttributeChannel(ChannelType.None);
                        param.SetAttributeOnlineAccess(AccessRight.Read);
                        // The parameter is downloaded to the device; it is read-only online and
                        // read-write offline.
                        param.SetAttributeOfflineAccess(AccessRight.Read | AccessRight.Write);

                        IBuilderStringRef safety1Descr = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSSafetyParametersDescr", "CSoS safety parameters");
                        param.SetDescription(safety1Descr);

                        // On builders supporting IBuilderParameter4, the parameter is marked
                        // logical and mapped from offset 0 over the array size in bits.
                        if (param is IBuilderParameter4)
                        {
                            (param as IBuilderParameter4).SetLogicalParameter(true);
                            (param as IBuilderParameter4).SetMapOffset(0);
                            (param as IBuilderParameter4).SetMapSize((ulong)arrSafety.Length * 8);
                        }

                        // The config parameter mirrors the safety parameter, using
                        // SERCOS_CSOS_CONFIGPARAM and the config byte count.
                        if (arrConfig != null)
                        {
                            IBuilderStringRef config = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSDeviceParameters", "CSoSDeviceParameters");
                            stTypeName = string.Format("std:ARRAY[{0}..{1}] OF BYTE", 0, arrConfig.Length - 1);
                            IBuilderValueType configType = builder.CreateValueType(stTypeName);
                            stDefaultValue = SercosPropritaryParameterSet.ConvertArrayToString(arrConfig, DisplayMode.ObjectRepresentation);
                            configType.SetDefaultValue(stDefaultValue);

                            param = section.AddParameter(Sercos3Constants.SERCOS_CSOS_CONFIGPARAM, stTypeName, config, configType);
                            param.SetAttributeDownload(true);
                            param.SetAttributeChannel(ChannelType.None);
                            param.SetAttributeOnlineAccess(AccessRight.Read);
                            param.SetAttributeOfflineAccess(AccessRight.Read | AccessRight.Write);

                            IBuilderStringRef configDescr = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSDeviceParametersDescr", "CSoS device parameters");
                            param.SetDescription(configDescr);

                            if (param is IBuilderParameter4)
                            {
                                (param as IBuilderParameter4).SetLogicalParameter(true);
                                (param as IBuilderParameter4).SetMapOffset(0);
                                (param as IBuilderParameter4).SetMapSize((ulong)arrConfig.Length * 8);
                            }
                        }
                    }

					// Only the file name of the device XML is referenced, without its directory.
					string sdd = System.IO.Path.GetFileName(dev.Device.strFilename);
					IBuilderFileRef fRef = builder.AddFileRef(null, "local", "XMLFile", sdd);

					// The XML reference is attached under FILEKEY_COMMON_XML after all other file
					// references.
					deviceInfo.AddFileRef(Sercos3Constants.FILEKEY_COMMON_XML, fRef);

					// This is the only place the stream is written; it runs last, after every
					// string, type, file and parameter has been added.
					builder.BuildDeviceDescription(stream);
				}
			}
		}
		/// <summary>
		/// Saves the icon into the temp directory under stIcon and returns the full path, or null
		/// if the icon is null or saving fails. FileMode.Create overwrites any existing file, and
		/// the finally block closes the stream in both the success and failure cases.
		/// </summary>
		private string CreateDeviceIconFile(Icon icon, string stIcon)
		{
			string stFilename = null;

			if(icon != null)
			{
				GetTempPath();
				stFilename = Path.Combine(_stTempPath, stIcon);

				AuthFileStream stream = AuthFile.Open(stFilename, FileMode.Create, FileAccess.Write, FileShare.None);

				try
				{
					icon.Save(stream);
				}
				catch
				{
					stFilename = null;
				}
				finally
				{
					stream.Close();
				}
			}

			return stFilename;
		}

		/// <summary>
		/// Registers an existing icon file with the builder and returns null when stFile is null or
		/// missing. The id is FILEID_DEVICEICON with ".Module" appended if bModule is set and then
		/// ".Safety" if bSaftey is set, so both flags give FILEID_DEVICEICON + ".Module.Safety".
		/// </summary>
		private IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stFile, bool bModule, bool bSaftey)
		{
			IBuilderFileRef iconRef = null;

			if(stFile != null && AuthFile.Exists(stFile))
			{
				string id = FILEID_DEVICEICON;

				if(bModule)
				{
					id += ".Module";
				}

                if(bSaftey)
                {
                    id += ".Safety";
                }

                iconRef = builder.AddFileRef(string.Empty, "local", id, stFile);
			}

			return iconRef;
		}

        /// <summary>
        /// Creates a unique directory under the system temp path on the first call and reuses it on
        /// later calls for the same converter instance. The value ends with a backslash so file
        /// names can be appended. A failure to create the directory is swallowed, so the path is
        /// returned even if the directory does not exist.
        /// </summary>
        private string GetTempPath()
        {
            if (string.IsNullOrEmpty(_stTempPath))
            {
                StringBuilder strTempPath = new StringBuilder(Path.GetTempPath());
                strTempPath.Append(Guid.NewGuid().ToString());
                strTempPath.Append("\\");
                _stTempPath = strTempPath.ToString();
                try
                {
                    Directory.CreateDirectory(_stTempPath);
                }
                catch { }
            }
            return _stTempPath;
        }
        /// <summary>
        /// Registers an existing image file. Its id is FILEID_DEVICEIMAGE followed by
        /// BuildIecIdentifier applied to the file name without extension, so different images get
        /// different ids. Returns null if the file is missing.
        /// </summary>
        private IBuilderFileRef BuildDeviceImage(IBuilder builder, string stFile)
        {
            IBuilderFileRef imageRef = null;

            if (stFile != null && AuthFile.Exists(stFile))
            {
                string id = FILEID_DEVICEIMAGE + BuildIecIdentifier(Path.GetFileNameWithoutExtension(stFile));

                imageRef = builder.AddFileRef(string.Empty, "local", id, stFile);
            }

            return imageRef;
        }
        /// <summary>
        /// Unlike the flag-based overload, the icon id here is suffixed with BuildIecIdentifier of
        /// the file name without extension. Returns null when stFile is null or does not exist.
        /// </summary>
        private IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stFile)
        {
            IBuilderFileRef iconRef = null;
            if (stFile != null && AuthFile.Exists(stFile))
            {
                string id = FILEID_DEVICEICON + BuildIecIdentifier(Path.GetFileNameWithoutExtension(stFile));

                iconRef = builder.AddFileRef(string.Empty, "local", id, stFile);
            }
            return iconRef;
        }
        #endregion		

    }
}
