using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>A module (or the slave itself) read from an SDDML file: its function groups and startup parameters.</summary>
    public class Sercos3Module
    {
        public string strModuleName;
        public string ModuleRefId;
        public ulong uiModulTypeCodeSoll;
        public bool Passive;
        public bool Removable;
        /// <summary>The connector's interface name.</summary>
        public IBuilderStringRef strInterface;
        /// <summary>The SDDML module it was read from.</summary>
        public FSPTypeIOModul Modul;
        public ArrayList _FunctionsGroups = new ArrayList();
        public ArrayList _ParamsPhase2 = new ArrayList();
        public ArrayList _ParamsPhase3 = new ArrayList();
        public ArrayList _ParamsPhase4 = new ArrayList();
        /// <summary>The parameters the module offers, in the order they were read (a set: the values stay null).</summary>
        internal Dictionary<IDNITEM, object> _AvailableParams = new Dictionary<IDNITEM, object>();

        public int NbrOfFunctionGroups => _FunctionsGroups.Count;
        public int NumberParamsPhase2 => _ParamsPhase2.Count;
        public int NumberParamsPhase3 => _ParamsPhase3.Count;
        public int NumberParamsPhase4 => _ParamsPhase4.Count;
        public int NumberAvailableParams => _AvailableParams.Count;
    }

    /// <summary>A device read from an SDDML file, as the converter builds its description.</summary>
    public class Sercos3Device : Sercos3Module
    {
        public Device sercosdevice;
        public string strFilename;
        public string strDeviceName = string.Empty;
        public string strDeviceDescription;
        public string strVendorName = string.Empty;
        public string strVendorCode = string.Empty;
        public string strProductCode = string.Empty;
        public string strProductRevisionNo = "0";
        public string strOrderNumber;
        public string strVendorDeviceIDSoll;
        /// <summary>The index of a sub device among several of one description; empty for the only one.</summary>
        public string strModulIndex;
        public ushort ulVendorCodeSoll;
        public uint ulLabelCheck;
        public ushort usRevision;
        public bool bRevisionAvailable;
        public uint usFspTypeSoll;
        public ushort usSercAddrLog;
        public ushort usSercAddrSoll;
        public ushort usSercAddrTop;
        public uint uiMajorRevision;
        public uint uiMinorRevision;
        public int iDialogSwitch;
        public bool bIsSlave;
        public bool bIsModule;
        public bool bHide;
        public bool bHasModuleDiagnosis;
        public bool bMissingLogical;
        public ArrayList _modules = new ArrayList();
        public List<uint> liScpTypes = new List<uint>();
        public List<Sercos3SubDevice> liSubDevices = new List<Sercos3SubDevice>();
        public List<Sercos3Device> liDependentDevices = new List<Sercos3Device>();
        public List<Sercos3LogicalDevice> LogicalDevices = new List<Sercos3LogicalDevice>();

        /// <summary>The device id of the description: vendor code and product code (and the sub device's index).</summary>
        public string GetDeviceIdString()
        {
            string stId = strVendorCode + " " + strProductCode;
            return string.IsNullOrEmpty(strModulIndex) ? stId : stId + " " + strModulIndex;
        }
    }

    /// <summary>A sub device of a device read from an SDDML file: the modules that plug into it and its further interfaces.</summary>
    public class Sercos3SubDevice
    {
        public List<PluggableModule> _listPluggableModules = new List<PluggableModule>();
        public List<string> _listAdditionalInterfaces = new List<string>();
    }

    /// <summary>A module type that can be plugged into a sub device, with its slots.</summary>
    public class PluggableModule
    {
        public ulong _uiModuleTypeCode;
        public string stModuleRefId;
        public int iVendorCode;
        public bool bVendorCodeSpecified;
        /// <summary>The module is itself a slave of a sub bus.</summary>
        public bool bIsSubModule;
        public List<int> _listAllowedSlots = new List<int>();
        public List<int> _listFixedSlots = new List<int>();
        public List<int> _listUsedSlots = new List<int>();
    }

    /// <summary>A logical (CIP safety) device of a device read from an SDDML file.</summary>
    public class Sercos3LogicalDevice
    {
        public Sercos3Device Device;
        public CIPSafetyDevType CSos;
        public SafetyApplicationType CSosApplication;
        public string DeviceIdentification;
        public string DeviceVersion;

        /// <summary>The MD5 hash of the data as hex digits.</summary>
        public static string CreateMD5String(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(data))
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }

    /// <summary>A parameter of a function group that another function group replaces.</summary>
    public class ReplaceFgParam
    {
        public uint uiEidn;
        public uint uiParam;
    }
}
