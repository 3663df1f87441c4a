/*
 * A view model that keeps one J1939 controller's settings, which are the preferred address, the
 * local-device flag, the 64-bit NAME and the supervision flag and lifetime, in step with the host
 * parameters of its connector. LoadData parses each parameter that exists through the IEC
 * converter and also sets whether its control is editable from the parameter's write access.
 * SaveData formats the current values back into the same parameters and updates the IO channel
 * mappings for the local-device choice. Every setter raises a change only when the value differs,
 * so loading unchanged values stays silent. CheckReload filters parameter-change events before the
 * base class sees them.
 */
using _3S.ElreVia.DeviceEditor.Util;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// View model for one controller's settings, read from and written back to the connector's host
    /// parameters.
    /// </summary>
    class ECUConfigModel : AbstractViewModel
    {
        /// <summary>
        /// The preferred address as loaded or edited; LoadData's Convert.ToByte limits it to 0..255
        /// before it gets here.
        /// </summary>
        private byte _byAddress;
        private bool _bLocalDevice;

        /// <summary>
        /// _bECUSupervisionSupported backs bECUSupervisionCheckboxEnabled, and together with
        /// _bECUSupervisionEnabled it decides bECULifeTimeEnabled.
        /// </summary>
        private bool _bECUSupervisionEnabled;
        private bool _bECUSupervisionSupported;
        private uint _uiLifeTime;

        /// <summary>
        /// The control flags start true, which is why a parameter missing from the connector leaves
        /// its control editable.
        /// </summary>
        private bool _bAddressCtrlEnabled = true;
        private bool _bLocalDeviceCtrlEnabled = true;
        /// <summary>
        /// One EcuName object is kept for the model's whole life, so assigning ulName in LoadData
        /// rewrites what every NAME field property reads.
        /// </summary>
        private EcuName _ecuName = new EcuName();
        private bool _bNameCtrlEnabled = true;

        /// <summary>
        /// Built lazily on first access and then reused.
        /// </summary>
        private List<KeyValuePair<byte, String>> _IndustryGroupList = null;

        public byte byAddress
        {
            get
            {
                return _byAddress;
            }
            set
            {
                // The equality check keeps a reload of identical values from raising notifications
                // and stops two-way bindings from looping.
                if (_byAddress != value)
                {
                    _byAddress = value;
                    NotifyPropertyChanged("byAddress");
                }
            }
        }

        public bool bAddressCtrlEnabled
        {
            get
            {
                return _bAddressCtrlEnabled;
            }
            // Private, so editability changes only through LoadData and not through the view.
            private set
            {
                if (_bAddressCtrlEnabled != value)
                {
                    _bAddressCtrlEnabled = value;
                    NotifyPropertyChanged("bAddressCtrlEnabled");
                }
            }
        }

        public bool bLocalDevice
        {
            get
            {
                return _bLocalDevice;
            }
            set
            {
                if (_bLocalDevice != value)
                {
                    _bLocalDevice = value;
                    NotifyPropertyChanged("bLocalDevice");
                }
            }
        }

        public bool bLocalDeviceCtrlEnabled
        {
            get
            {
                return _bLocalDeviceCtrlEnabled;
            }
            private set
            {
                if (_bLocalDeviceCtrlEnabled != value)
                {
                    _bLocalDeviceCtrlEnabled = value;
                    NotifyPropertyChanged("bLocalDeviceCtrlEnabled");
                }
            }
        }

        public bool bECUSupervisionEnabled
        {
            get
            {
                return _bECUSupervisionEnabled;
            }
            set
            {
                if (_bECUSupervisionEnabled != value)
                {
                    _bECUSupervisionEnabled = value;
                    NotifyPropertyChanged("bECUSupervisionEnabled");
                    // The lifetime control's enabled state derives from this value, so its binding
                    // must be told too; for example, enabled true with support false keeps the
                    // lifetime control disabled.
                    NotifyPropertyChanged("bECULifeTimeEnabled");
                }
            }
        }

        public bool bECUSupervisionCheckboxEnabled
        {
            get
            {
                return _bECUSupervisionSupported;
            }
            private set
            {
                if (_bECUSupervisionSupported != value)
                {
                    _bECUSupervisionSupported = value;
                    NotifyPropertyChanged("bECUSupervisionCheckboxEnabled");
                    // Raised for the same reason as in the supervision setter: bECULifeTimeEnabled
                    // reads this flag as well.
                    NotifyPropertyChanged("bECULifeTimeEnabled");
                }
            }
        }

        /// <summary>
        /// The getter combines the supervision value and its support flag, but the setter writes
        /// only the supervision value.
        /// </summary>
        public bool bECULifeTimeEnabled
        {
            get
            {
                // Both must hold: supervision on with the checkbox disabled, for example when the
                // lifetime parameter is missing, still yields false.
                return _bECUSupervisionEnabled && _bECUSupervisionSupported;
            }
            // Not called in the shown code.
            private set
            {
                _bECUSupervisionEnabled = value;
                NotifyPropertyChanged("bECULifeTimeEnabled");
            }
        }

        public uint uiLifeTime
        {
            get
            {
                return _uiLifeTime;
            }
            set
            {
                if (_uiLifeTime != value)
                {
                    _uiLifeTime = value;
                    NotifyPropertyChanged("uiLifeTime");
                }
            }
        }

        /// <summary>
        /// The NAME fields below all read and write the same _ecuName, yet a change raises only the
        /// property that was set, so bindings to ulName or to the other fields are not notified.
        /// </summary>
        public ulong ulName
        {
            get
            {
                return _ecuName.Name;
            }
            set
            {
                // Writing the whole 64-bit value replaces every NAME field at once through the
                // shared _ecuName.
                if (_ecuName.Name != value)
                {
                    _ecuName.Name = value;
                    NotifyPropertyChanged("ulName");
                }
            }
        }

        public bool bNameCtrlEnabled
        {
            get
            {
                return _bNameCtrlEnabled;
            }
            private set
            {
                if (_bNameCtrlEnabled != value)
                {
                    _bNameCtrlEnabled = value;
                    NotifyPropertyChanged("bNameCtrlEnabled");
                }
            }
        }

        public bool bArbitraryAddress
        {
            get
            {
                return _ecuName.IsArbitraryAddressCapable;
            }
            set
            {
                // Like the other NAME fields, the comparison reads the shared EcuName, so a value
                // already set through ulName raises nothing here.
                if (_ecuName.IsArbitraryAddressCapable != value)
                {
                    _ecuName.IsArbitraryAddressCapable = value;
                    NotifyPropertyChanged("bArbitraryAddress");
                }
            }
        }

        public byte byIndustryGroup
        {
            get
            {
                return _ecuName.IndustryGroup;
            }
            set
            {
                if (_ecuName.IndustryGroup != value)
                {
                    _ecuName.IndustryGroup = value;
                    NotifyPropertyChanged("byIndustryGroup");
                }
            }
        }

        public byte byVehicleSystemInstance
        {
            get
            {
                return _ecuName.VehicleSystemInstance;
            }
            set
            {
                if (_ecuName.VehicleSystemInstance != value)
                {
                    _ecuName.VehicleSystemInstance = value;
                    NotifyPropertyChanged("byVehicleSystemInstance");
                }
            }
        }

        public byte byVehicleSystem
        {
            get
            {
                return _ecuName.VehicleSystem;
            }
            set
            {
                if (_ecuName.VehicleSystem != value)
                {
                    _ecuName.VehicleSystem = value;
                    NotifyPropertyChanged("byVehicleSystem");
                }
            }
        }

        public bool bReserved
        {
            get
            {
                return _ecuName.Reserved;
            }
            set
            {
                if (_ecuName.Reserved != value)
                {
                    _ecuName.Reserved = value;
                    NotifyPropertyChanged("bReserved");
                }
            }
        }

        public byte byFunction
        {
            get
            {
                return _ecuName.Function;
            }
            set
            {
                if (_ecuName.Function != value)
                {
                    _ecuName.Function = value;
                    NotifyPropertyChanged("byFunction");
                }
            }
        }

        public byte byFunctionInstance
        {
            get
            {
                return _ecuName.FunctionInstance;
            }
            set
            {
                if (_ecuName.FunctionInstance != value)
                {
                    _ecuName.FunctionInstance = value;
                    NotifyPropertyChanged("byFunctionInstance");
                }
            }
        }

        public byte byECUInstance
        {
            get
            {
                return _ecuName.EcuInstance;
            }
            set
            {
                if (_ecuName.EcuInstance != value)
                {
                    _ecuName.EcuInstance = value;
                    NotifyPropertyChanged("byECUInstance");
                }
            }
        }

        public ushort usManufacturerCode
        {
            get
            {
                return _ecuName.ManufacturerCode;
            }
            set
            {
                if (_ecuName.ManufacturerCode != value)
                {
                    _ecuName.ManufacturerCode = value;
                    NotifyPropertyChanged("usManufacturerCode");
                }
            }
        }

        public uint uiIdentityNumber
        {
            get
            {
                return _ecuName.IdentityNumber;
            }
            set
            {
                if (_ecuName.IdentityNumber != value)
                {
                    _ecuName.IdentityNumber = value;
                    NotifyPropertyChanged("uiIdentityNumber");
                }
            }
        }

        /// <summary>
        /// Feeds the industry group selection: each entry pairs a byte key with a label that starts
        /// with that key, for example key 3 with "3: " plus its text.
        /// </summary>
        public List<KeyValuePair<byte, String>> IndustryGroupList { 
            get 
            {
                // The labels are built once at first read; later reads return the same list
                // instance.
                if (_IndustryGroupList == null)
                {
                    _IndustryGroupList = new List<KeyValuePair<byte, string>>();

                    // Keys 0 to 7 are added in order, so each key equals its position in the list.
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(0, "0: " + Strings.IndustryGroup0));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(1, "1: " + Strings.IndustryGroup1));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(2, "2: " + Strings.IndustryGroup2));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(3, "3: " + Strings.IndustryGroup3));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(4, "4: " + Strings.IndustryGroup4));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(5, "5: " + Strings.IndustryGroup5));
                    // Groups 6 and 7 share one description text.
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(6, "6: " + Strings.IndustryGroup67));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(7, "7: " + Strings.IndustryGroup67));
                }

                return _IndustryGroupList;
            }
        }

        /// <summary>
        /// Each parameter is optional; one that is missing keeps its current value and leaves its
        /// control enabled.
        /// </summary>
        public override void LoadData(IConnector con)
        {
            // Any exception ends loading silently; parameters handled before it keep the values
            // already set, and the ones after it keep their old values.
            try
            {
                // These locals are reused by every parameter block; val receives the parsed
                // integer object that each Convert call then narrows.
                AccessRight iAccessRight = 0;
                IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                object val = null;
                TypeClass tc = TypeClass.None;

                // A null connector or parameter set leaves every property as it was.
                if (con?.HostParameterSet != null)
                {
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_PREFERRED_ADDRESS))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(J1939Constants.ECU_PREFERRED_ADDRESS);
                        // The IEC parser returns an object; Convert.ToByte throws for values
                        // outside 0..255, which ends the load at this point.
                        converter.GetInteger(param.Value, out val, out tc);
                        // Preferred address ranges are not checked beyond the byte conversion, so
                        // 254 or 255 pass through unchanged.
                        byAddress = Convert.ToByte(val);
                        iAccessRight = param.GetAccessRight(false);
                        // The control is editable only when the parameter grants write access.
                        bAddressCtrlEnabled = (iAccessRight & AccessRight.Write) != 0;
                    }

                    if (con.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE);
                        String tmp = param.Value;
                        // The parameter text is parsed as an IEC boolean literal.
                        bLocalDevice = converter.GetBoolean(tmp);
                        iAccessRight = param.GetAccessRight(false);
                        bLocalDeviceCtrlEnabled = (iAccessRight & AccessRight.Write) != 0;
                    }

                    if (con.HostParameterSet.Contains(J1939Constants.ECU_NAME))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(J1939Constants.ECU_NAME);
                        converter.GetInteger(param.Value, out val, out tc);
                        // Convert.ToUInt64 throws for a negative value, which ends the load before
                        // the supervision parameters are read.
                        ulName = Convert.ToUInt64(val);
                        iAccessRight = param.GetAccessRight(false);
                        bNameCtrlEnabled = (iAccessRight & AccessRight.Write) != 0;
                    }

                    // Starts out true, so the checkbox is enabled only when the supervision
                    // parameter exists and grants write access.
                    bECUSupervisionCheckboxEnabled = true;
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_ENABLED))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_ENABLED);
                        // Assigning through the property also notifies bECULifeTimeEnabled.
                        bECUSupervisionEnabled = converter.GetBoolean(param.Value);
                        iAccessRight = param.GetAccessRight(false);
                        bECUSupervisionCheckboxEnabled = (iAccessRight & AccessRight.Write) != 0;
                    }
                    else
                    {
                        // With no supervision parameter the checkbox is disabled, but
                        // bECUSupervisionEnabled keeps its previous value.
                        bECUSupervisionCheckboxEnabled = false;
                    }

                    // The lifetime's access right is read but not used. A missing lifetime also
                    // disables the supervision checkbox, even when the supervision parameter
                    // itself is writable.
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_LIFETIME))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_LIFETIME);
                        converter.GetInteger(param.Value, out val, out tc);
                        // Convert.ToUInt32 throws for negative values or values above 4294967295,
                        // ending the load with the checkbox state already decided by the
                        // supervision block.
                        uiLifeTime = Convert.ToUInt32(val);
                        iAccessRight = param.GetAccessRight(false);
                    }
                    else
                    {
                        // This runs after the supervision block, so a missing lifetime overrides a
                        // write-enabled supervision parameter.
                        bECUSupervisionCheckboxEnabled = false;
                    }

                }
            }
            catch
            { }
        }

        /// <summary>
        /// Writes each value back only where the connector defines the parameter.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            // Values are formatted as decimal IEC literals.
            var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            // Unlike LoadData, this method has no catch, so a failing converter or parameter write
            // reaches the caller.
            if (con?.HostParameterSet != null)
            {
                if (con.HostParameterSet.Contains(J1939Constants.ECU_PREFERRED_ADDRESS))
                    con.HostParameterSet.GetParameter(J1939Constants.ECU_PREFERRED_ADDRESS).Value = converter.GetInteger(byAddress, TypeClass.Byte);

                // The local-device value is also passed to J1939Helper.SetFBInstance below, which
                // assigns the device name as IO channel instance when true and clears it when
                // false.
                if (con.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                    con.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE).Value = converter.GetBoolean(bLocalDevice);

                // Runs whether or not the local-device parameter exists.
                J1939Helper.SetFBInstance(con.GetDeviceObject(), bLocalDevice);

                if (con.HostParameterSet.Contains(J1939Constants.ECU_NAME))
                    con.HostParameterSet.GetParameter(J1939Constants.ECU_NAME).Value = converter.GetInteger(ulName, TypeClass.LWord);

                if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_ENABLED))
                    con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_ENABLED).Value = converter.GetBoolean(bECUSupervisionEnabled);

                // The lifetime is written even when supervision is off; whether it is downloaded
                // is decided separately below.
                if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_LIFETIME))
                {
                    IParameter param = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_LIFETIME);

                    // TypeClass.UInt is used for the 32-bit lifetime held in uiLifeTime.
                    param.Value = converter.GetInteger(uiLifeTime, TypeClass.UInt);

                    (param as IParameter4)?.SetDownload(bECUSupervisionEnabled);
                }
            }
        }

        /// <summary>
        /// For example, a change to a parameter with Id 0x1000005 returns false at once, while Id
        /// 100 is left to the base class.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            // Changes to parameters with Id at or above 16777216 (0x1000000) never trigger a
            // reload of this model.
            if (e.Parameter.Id >= 16777216L)
                return false;
            return base.CheckReload(sender, e);
        }
    }
}
