/*
 * Implements the device-description converter interfaces for the Sercos slave, module and logical
 * device types, deciding through version comparisons whether a stored description must be imported
 * again or handed to an external converter. ReImport and the handler overload of Import both
 * forward to the two-argument Import of this partial class, ignoring their extra arguments.
 * StartReImport and EndReImport bracket a reimport by setting and clearing the shared
 * _bReImportInProgress flag. AddParametersSlaveOrModule turns one module's phase 2, 3 and 4
 * parameter lists and its available-parameter dictionary into four builder parameter sections.
 * CleanUp removes the temporary directory named by _stTempPath.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;

using ArgumentException = System.ArgumentException;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{4847EC7B-9354-4187-A77C-C5E839BC8F38}")]
	public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverterMessages
	{
		protected System.Version SDDMLImportVersion = new System.Version("3.5.4.0");
		/// <summary>
		/// Threshold used by both external-converter members: GetExternalConverterPluginVersion
		/// returns it, and CheckUpdateExternalConverterFile compares installed versions against it.
		/// </summary>
		protected System.Version SDDMLExternalImportVersion = new System.Version("3.5.2.0");

        private ArrayList _devdescbuilders = new ArrayList();
        private System.Collections.Generic.List<ConverterMessage> _messages = new System.Collections.Generic.List<ConverterMessage>();

        #region IDeviceDescriptionConverter Members

        #region Import
        /// <summary>
        /// Each read builds a new three-element array, so callers may change it without affecting
        /// later reads.
        /// </summary>
        public uint[] ResponsibleDeviceTypes
        {
            get 
            {
					return new uint[3]{(uint)Sercos3Constants.SERCOSSLAVE_TYPE, (uint)Sercos3Constants.SERCOSMODUL_TYPE, (uint)Sercos3Constants.LOGICAL_TYPE};
            }
        }

		public Version GetImportPluginVersion(IDeviceDescription devdesc)
		{
			return SDDMLImportVersion;
		}

		/// <summary>
		/// Returns true when a stored description should be imported again. It is checked in order:
		/// revision format, logical-device rules, matching logical devices without dependents, then
		/// a plain version comparison.
		/// </summary>
		public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc) 
		{
            // A non-null description whose identification version lacks the "Revision=16#" prefix
            // is never reimported, whatever the installed version.
            if (devdesc != null && devdesc.DeviceIdentification != null && !devdesc.DeviceIdentification.Version.StartsWith("Revision=16#"))
                return false;

			// Logical devices qualify only when their Id contains "CSoS"; such a device with an
			// older plugin version returns true here, otherwise it falls through to the later
			// checks.
			if (devdesc.DeviceIdentification.Type == Sercos3Constants.LOGICAL_TYPE)
			{
				if (!devdesc.DeviceIdentification.Id.Contains("CSoS"))
					return false;

                if (PluginVersionInstalled < SDDMLImportVersion)
					return true;
			}
            // overall logical device 
            if (devdesc is IDeviceDescription8)
                if (((IDeviceDescription8)devdesc).MatchingLogicalDevices.Length > 0 && ((IDeviceDescription8)devdesc).DependentDevices.Length == 0)
                    return true;	            

            if (PluginVersionInstalled < SDDMLImportVersion)
				return true; 

			return false;
		}

		/// <summary>
		/// Sets the shared flag that the import code can test to tell a reimport from a first
		/// import; EndReImport must follow to clear it.
		/// </summary>
		public void StartReImport()
		{
			_bReImportInProgress = true;
		}

		public void EndReImport()
		{
			_bReImportInProgress = false;
		}

		/// <summary>
		/// The existing description is not consulted; the stream is parsed exactly as for a first
		/// import.
		/// </summary>
		public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
		{
			return Import(stream, stStreamName);
		}

		/// <summary>
		/// The notification handler is dropped, so no progress is reported through it.
		/// </summary>
		public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
		{
			return Import(stream, stStreamName);
		}

        /// <summary>
        /// Adds four parameter sections to the connector: phases 2, 3 and 4, each headed by a DWORD
        /// count parameter that is downloaded, and the available parameters, whose count and
        /// entries are read-only and not downloaded. Parameter IDs are derived from per-section
        /// base constants, so the order of items in the module's lists fixes the IDs.
        /// </summary>
        private void AddParametersSlaveOrModule(IBuilder builder, IBuilderConnector2 connector, Sercos3Module module)
        {
            // The name becomes part of every string-ref key, keeping labels of different modules
            // apart; a module without a name uses "slave".
            string name;
            if (module.strModuleName != null)
                name = BuildIecIdentifier(module.strModuleName);
            else
                name = "slave";
            IBuilderParameterSection section = connector.AddParameterSection(_bsrSectionPhase2);
            IBuilderValueType type = builder.CreateValueType(PREFIX_STD_DWORD);
            type.SetDefaultValue(module.NumberParamsPhase2.ToString());
            IBuilderParameter2 parameter = (IBuilderParameter2)section.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2, PREFIX_STD_DWORD, _bsrPhase2Number, type);         
            parameter.SetAttributeOfflineAccess(AccessRight.Read);
            parameter.SetAttributeDownload(true);
            parameter.SetAttributeFunctional(false);
            parameter.SetDescription(_bsrPhase2Number);

            // Within a phase, item i gets a struct parameter at base + 2i + 1 and, for Normal
            // commands, a value parameter at base + 2i + 2; for i = 3 these are base + 7 and base
            // + 8. The loop is bounded by NumberParamsPhase2, and each list entry is expected to
            // be an IDNITEM.
            for (int i = 0; i < module.NumberParamsPhase2; ++i)
            {
                IDNITEM item = module._ParamsPhase2[i] as IDNITEM;
                IBuilderStringRef strRef = null;
                strRef = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramPhase2_" + name + "_" + i.ToString(), item.stName);
                type = builder.CreateValueType(STRUCTSERCOSPARAMETER);
                // The IDN is written as an IEC hexadecimal literal in lowercase, so a Bin value of
                // 0x802F becomes "16#802f"; the Sercos attribute uses the same form.
                type.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + item.EIDN.Bin.ToString("x"));
                type.AddElementValue(SERCOS_PARAMETER_SIZE, item.ulSize.ToString());
                type.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + item.ulSercosAttribute.ToString("x"));
                parameter = (IBuilderParameter2)section.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2 + i * 2 + 1, STRUCTSERCOSPARAMETER, strRef, type);
                parameter.SetAttributeOfflineAccess(AccessRight.Read);
                parameter.SetAttributeDownload(true);
                //add custom type Idnlist
                if (!string.IsNullOrEmpty(item.stEIDNList))
                {
                    string customType = String.Format("IDNLIST Offset=\"{0}\" List=\"{1}\"", item.uiEIDNOffset.ToString(), item.stEIDNList);
                    parameter.AddCustomType(customType);
                }
                // CreateInOutType builds the value type from the item's data type text and
                // returns, through stType, the type name the new parameter is declared with.
                if (item.command == IDNCOMMAND.Normal)
                {
                    string stType;
                    type = Sercos3DeviceDescriptionConverter.InOutType.CreateInOutType(item.stDataType, builder, out stType);
                    type.SetDefaultValue(item.stDefault);
                    parameter = (IBuilderParameter2)section.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2 + i * 2 + 2, stType, strRef, type);
                    parameter.SetAttributeOfflineAccess(AccessRight.Read);
                    parameter.SetAttributeDownload(true);
                }

                // Execute commands get no value parameter; instead a USINT holding the command's
                // numeric value is placed at the struct parameter's ID shifted by
                // NUMBERPARAMSDATAMASKOFFSET.
                if (item.command == IDNCOMMAND.Execute)
                {
                    byte ccd = (byte)item.command;
                    type = builder.CreateValueType(PREFIX_STD_USINT);
                    type.SetDefaultValue(ccd.ToString());
                    parameter = (IBuilderParameter2)section.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2 + i * 2 + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET, PREFIX_STD_USINT, strRef, type);
                    parameter.SetAttributeOfflineAccess(AccessRight.Read);
                    parameter.SetAttributeDownload(true);

                }
            }

            // Phase 3 repeats the phase 2 layout with its own base ID, count and "paramPhase3_"
            // string-ref prefix.
            IBuilderParameterSection p3 = connector.AddParameterSection(_bsrSectionPhase3);
            type = builder.CreateValueType(PREFIX_STD_DWORD);
            type.SetDefaultValue(module.NumberParamsPhase3.ToString());
            parameter = (IBuilderParameter2)p3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3, PREFIX_STD_DWORD, _bsrPhase3Number, type);
            parameter.SetAttributeOfflineAccess(AccessRight.Read);
            parameter.SetAttributeDownload(true);
            parameter.SetAttributeFunctional(false);
            parameter.SetDescription(_bsrPhase3Number);
            for (int i = 0; i < module.NumberParamsPhase3; ++i)
            {
                IDNITEM item = module._ParamsPhase3[i] as IDNITEM;
                IBuilderStringRef strRef = null;
                strRef = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramPhase3_" + name + "_" + i.ToString(), item.stName);
                type = builder.CreateValueType(STRUCTSERCOSPARAMETER);
                type.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + item.EIDN.Bin.ToString("x"));
                type.AddElementValue(SERCOS_PARAMETER_SIZE, item.ulSize.ToString());
                type.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + item.ulSercosAttribute.ToString("x"));
                parameter = (IBuilderParameter2)p3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3 + i * 2 + 1, STRUCTSERCOSPARAMETER, strRef, type);
                parameter.SetAttributeOfflineAccess(AccessRight.Read);
                parameter.SetAttributeDownload(true);
                //add custom type Idnlist
                if (!string.IsNullOrEmpty(item.stEIDNList))
                {
                    string customType = String.Format("IDNLIST Offset=\"{0}\" List=\"{1}\"", item.uiEIDNOffset.ToString(), item.stEIDNList);
                    parameter.AddCustomType(customType);
                }
                if (item.command == IDNCOMMAND.Normal)
                {
                    string stType;
                    type = Sercos3DeviceDescriptionConverter.InOutType.CreateInOutType(item.stDataType, builder, out stType);
                    type.SetDefaultValue(item.stDefault);
                    parameter = (IBuilderParameter2)p3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3 + i * 2 + 2, stType, strRef, type);
                    parameter.SetAttributeOfflineAccess(AccessRight.Read);
                    parameter.SetAttributeDownload(true);
                }
                if (item.command == IDNCOMMAND.Execute)
                {
                    byte ccd = (byte)item.command;
                    type = builder.CreateValueType(PREFIX_STD_USINT);
                    type.SetDefaultValue(ccd.ToString());
                    parameter = (IBuilderParameter2)p3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3 + i * 2 + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET, PREFIX_STD_USINT, strRef, type);
                    parameter.SetAttributeOfflineAccess(AccessRight.Read);
                    parameter.SetAttributeDownload(true);

                }
            }

            // Phase 4 repeats the same layout with its own base ID, count and "paramPhase4_"
            // prefix.
            IBuilderParameterSection p4 = connector.AddParameterSection(_bsrSectionPhase4);
            type = builder.CreateValueType(PREFIX_STD_DWORD);
            type.SetDefaultValue(module.NumberParamsPhase4.ToString());
            parameter = (IBuilderParameter2)p4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4, PREFIX_STD_DWORD, _bsrPhase4Number, type);
            parameter.SetAttributeOfflineAccess(AccessRight.Read);
            parameter.SetAttributeDownload(true);
            parameter.SetAttributeFunctional(false);
            parameter.SetDescription(_bsrPhase4Number);
            for (int i = 0; i < module.NumberParamsPhase4; ++i)
            {
                IDNITEM item = module._ParamsPhase4[i] as IDNITEM;
                IBuilderStringRef strRef = null;
                strRef = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramPhase4_" + name + "_" + i.ToString(), item.stName);
                type = builder.CreateValueType(STRUCTSERCOSPARAMETER);
                type.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + item.EIDN.Bin.ToString("x"));
                type.AddElementValue(SERCOS_PARAMETER_SIZE, item.ulSize.ToString());
                type.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + item.ulSercosAttribute.ToString("x"));
                parameter = (IBuilderParameter2)p4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4 + i * 2 + 1, STRUCTSERCOSPARAMETER, strRef, type);
                parameter.SetAttributeOfflineAccess(AccessRight.Read);
                parameter.SetAttributeDownload(true);
                //add custom type Idnlist
                if (!string.IsNullOrEmpty(item.stEIDNList))
                {
                    string customType = String.Format("IDNLIST Offset=\"{0}\" List=\"{1}\"", item.uiEIDNOffset.ToString(), item.stEIDNList);
                    parameter.AddCustomType(customType);
                }
                if (item.command == IDNCOMMAND.Normal)
                {
                    string stType;
                    type = Sercos3DeviceDescriptionConverter.InOutType.CreateInOutType(item.stDataType, builder, out stType);
                    type.SetDefaultValue(item.stDefault);
                    parameter = (IBuilderParameter2)p4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4 + i * 2 + 2, stType, strRef, type);
                    parameter.SetAttributeOfflineAccess(AccessRight.Read);
                    parameter.SetAttributeDownload(true);
                }
                if (item.command == IDNCOMMAND.Execute)
                {
                    byte ccd = (byte)item.command;
                    type = builder.CreateValueType(PREFIX_STD_USINT);
                    type.SetDefaultValue(ccd.ToString());
                    parameter = (IBuilderParameter2)p4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4 + i * 2 + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET, PREFIX_STD_USINT, strRef, type);
                    parameter.SetAttributeOfflineAccess(AccessRight.Read);
                    parameter.SetAttributeDownload(true);
                }
                
            }

            //avail params
            IBuilderParameterSection avail = connector.AddParameterSection(_bsrSectionAvailParams);
            // The count comes from NumberAvailableParams, while the loop below walks the
            // dictionary keys, so the two can differ if they are not kept in step.
            type = builder.CreateValueType(PREFIX_STD_DWORD);
            type.SetDefaultValue(module.NumberAvailableParams.ToString());
            parameter = (IBuilderParameter2)avail.AddParameter(Sercos3Constants.NUMBEROFAVAILABLEPARAMS, PREFIX_STD_DWORD, _bsrAvailParamsNumber, type);
            parameter.SetAttributeOfflineAccess(AccessRight.Read);
            parameter.SetAttributeDownload(false);
            parameter.SetAttributeFunctional(false);
            parameter.SetDescription(_bsrAvailParamsNumber);

            // Available parameters are numbered consecutively from base + 1 in the dictionary's
            // key enumeration order, one ID per item with no value slot.
            int count = 0;
            foreach (IDNITEM item in module._AvailableParams.Keys)
            {
                IBuilderStringRef strRef = null;
                // An item without a name is labelled with its EIDN text instead, so every entry
                // has a readable label.
                if (!string.IsNullOrEmpty(item.stName))
                    strRef = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramAvail_" + name + "_" + (count).ToString(), item.stName);
                else
                    strRef = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramAvail_" + name + "_" + (count).ToString(), item.EIDN.ToString());
                type = builder.CreateValueType(STRUCTAVAILABLEPARAMS);
                // Text fields are wrapped in single quotes as string literals, while the flags are
                // written with bool.ToString(), giving "True" or "False".
                type.AddElementValue(SERCOS_PARAMETER_IDN, "'" + item.EIDN.ToString() + "'");
                type.AddElementValue(SERCOS_PARAMETER_DEFAULTVALUE, "'" + item.stDefault + "'");
                type.AddElementValue(SERCOS_PARAMETER_MINVALUE, "'" + item.stMinimum + "'");
                type.AddElementValue(SERCOS_PARAMETER_MAXVALUE, "'" + item.stMaximum + "'");
                type.AddElementValue(SERCOS_PARAMETER_REALTIME, item.bIsMappable.ToString());
                type.AddElementValue(SERCOS_PARAMETER_WRITABLE, item.bIsWritable.ToString());
                type.AddElementValue(SERCOS_PARAMETER_READABLE, item.bIsReadable.ToString());
                type.AddElementValue(SERCOS_PARAMETER_PHASE2WRITEABLE, item.bPhase2Writeable.ToString());
                type.AddElementValue(SERCOS_PARAMETER_PHASE3WRITEABLE, item.bPhase3Writeable.ToString());
                type.AddElementValue(SERCOS_PARAMETER_PHASE4WRITEABLE, item.bPhase4Writeable.ToString());
                type.AddElementValue(SERCOS_PARAMETER_DATATYPE, "'" + item.stDataType + "'");
                type.AddElementValue(SERCOS_PARAMETER_DIMENSION, "'" + item.stDimension + "'");
                // Only the Sercos attribute is stored as a hexadecimal literal; the IDN in this
                // struct stays as quoted text.
                type.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + item.ulSercosAttribute.ToString("x"));
                parameter = (IBuilderParameter2)avail.AddParameter(Sercos3Constants.NUMBEROFAVAILABLEPARAMS + count + 1, STRUCTAVAILABLEPARAMS, strRef, type);
                parameter.SetAttributeOfflineAccess(AccessRight.Read);
                parameter.SetAttributeDownload(false);
                ++count;
            }

        }

        /// <summary>
        /// Deletes the temporary directory and everything in it; any exception, such as a file
        /// still in use, is swallowed so that cleanup never fails the caller.
        /// </summary>
        public void CleanUp()
        {
			if (!String.IsNullOrEmpty(_stTempPath))
				try
				{
					System.IO.Directory.Delete(_stTempPath, true);
				}
				catch
				{}
        }

		#endregion
	
		#region ExternalConverter
		public bool CheckUpdateExternalConverterFile(Version PluginVersionInstalled, IDeviceDescription devdesc) 
		{
			if (PluginVersionInstalled.Major == 0)
			{
				if (!devdesc.DeviceIdentification.Id.Contains("CSoS"))
					return false;

				if (APEnvironment.ExistsAnyExternalConverter())
					return true; 
				else
					return false;
			}

            if (devdesc != null && devdesc.DeviceIdentification != null && devdesc.DeviceIdentification.Type == Sercos3Constants.LOGICAL_TYPE)
			{
				if (!devdesc.DeviceIdentification.Id.Contains("CSoS"))
					return false;

				if (PluginVersionInstalled < SDDMLExternalImportVersion)
					return true; 
			}		
			return false;
		}

		/// <summary>
		/// Gets the minimum version of the external converter program. 
		/// </summary>
		/// <param name="devdesc">Device description to check</param>
		/// <returns>minimum version</returns>
		public Version GetExternalConverterPluginVersion(IDeviceDescription devdesc)
		{
			// The same version is returned for every description; devdesc is not examined.
			return SDDMLExternalImportVersion;
		}
		#endregion
        #endregion
    }
}
