/*
 * Reads a Sercos III device description XML stream into a list of Sercos3Device objects, one for
 * each sub-device of each slave or module entry, except sub-devices whose device name ends up
 * empty. The XML is first deserialized into the generated Device type. Each sub-device then has
 * its electronic label, SCP and FSP profiles, function groups, pluggable modules, connectors and
 * parameter sets copied into a new device object. Profile and parameter files named in the XML are
 * resolved against the folder of fsName and passed to ReadSercosSPDMLFile. Safety applications
 * also become Sercos3LogicalDevice entries in the converter's _devdescbuilders list when an
 * external converter exists. Problems are reported through ShowMessage or ShowError: a non-Sercos
 * III file, a bad GDP electronic label or any exception returns null, while an unsupported device
 * type returns the devices collected so far.
 */
using System;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia;
using _3S.ElreVia.Controls;
using System.IO;
using _3S.ElreVia.UndoManager;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using Microsoft.Win32;

using _3S.ElreVia.Utilities;
using _3S.ElreVia.DeviceObject;
using System.Globalization;
using System.Resources;
using System.Reflection;

using System.Xml;
using System.Xml.Serialization;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Device;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4
    {
        /// <summary>
        /// Returns the parsed devices, or null when the stream is not a Sercos III description,
        /// when a GDP electronic label lacks a vendor code or DeviceID, or when anything throws.
        /// fsName is used in messages, is stored as each device's file name, and is the base folder
        /// for every referenced profile or parameter file. Logical devices added to
        /// _devdescbuilders stay there even if the method later returns null.
        /// </summary>
        private List<Sercos3Device> ReadSercos3XMLFile(Stream fsSource, string fsName)
        {
            // Collects the finished devices. Later sub-devices are linked against the devices in
            // this list, and it is the value returned when an unsupported device type stops the
            // read early.
            List<Sercos3Device> lstDevices = new List<Sercos3Device>();
            try
            {
                XmlTextReader xmlreader = new XmlTextReader(fsSource);
                // With no resolver, the reader does not fetch external DTDs or entities referenced
                // by the file, so parsing depends only on the stream's own content.
                xmlreader.XmlResolver = null;

                // A shared serializer for the generated Device root type is taken from
                // S_DeviceSerializer instead of being built on each call.
                XmlSerializer serializer = S_DeviceSerializer.Value;
                Device sercosdescription = null;

                // CanDeserialize checks that the reader sits on a root element this serializer
                // accepts. Otherwise sercosdescription stays null, and the final else branch
                // reports the file as not Sercos III and returns null.
                if (serializer.CanDeserialize(xmlreader))
                {
                    // Deserialize reads the whole document into the generated Device object graph
                    // that all later steps walk.
                    sercosdescription = (Device)serializer.Deserialize(xmlreader);
                }
                // uiFspType and uiScpType are declared once for the whole file, not once per
                // sub-device. A recognized profile name overwrites them, and the profile revision
                // number is then ORed into the chosen constant.
                uint uiFspType = 0;
                uint uiScpType = 0;
                // IsModule and IsSlave record which DeviceType variant the entry carried and are
                // copied into every device built from it. They are declared outside the entry loop
                // and are only ever set to true.
                bool IsModule = false;
                bool IsSlave = false;
                if (sercosdescription != null)
                {
                    // Each DeviceStructure entry describes one slave or module. All of its
                    // sub-devices are turned into devices inside this loop, in the order they
                    // appear in the XML.
                    foreach (DeviceStructureType serSlave in sercosdescription.DeviceStructure)
                    {
                        if (serSlave.SERCOSIII_Interface != null)
                        {
                            // exitWithError is raised when DeviceType is missing or its item is
                            // neither the Module nor the Slave variant. The read then stops and
                            // returns only the devices built from earlier entries, not null.
                            bool exitWithError = false;
                            if (serSlave.SERCOSIII_Interface.DeviceType != null)
                            {
                                if (serSlave.SERCOSIII_Interface.DeviceType.Item is DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeModule)
                                {
                                    IsModule = true;
                                }
                                if (serSlave.SERCOSIII_Interface.DeviceType.Item is DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSlave)
                                {
                                    IsSlave = true;
                                }
                                if (!IsModule && !IsSlave)
                                {
                                    exitWithError = true;
                                }
                            }
                            else
                            {
                                exitWithError = true;
                            }
                            if (exitWithError)
                            {
                                ShowMessage(strings.DeviceTypeNotSlave, DeviceDescriptionMessageSeverity.Error);
                                return lstDevices;
                            }
                        }
                        // bModuleDeviceFound turns true once the interface-level electronic label
                        // yields identity data, and the GDP labels read further down are then
                        // skipped. iSubCounter numbers the sub-devices of this entry for
                        // strModulIndex and for hiding the later ones.
                        bool bModuleDeviceFound = false;
                        uint iSubCounter = 0;
                        foreach (SubDeviceType subdevice in serSlave.SERCOSIII_Interface.SubDevice)
                        {
                            // A fresh device object is made for each sub-device. It keeps a
                            // reference to the whole deserialized description and takes its dialog
                            // switch from SercosIIIAdaption.
                            Sercos3Device dev = new Sercos3Device();
                            dev.sercosdevice = sercosdescription;
                            dev.iDialogSwitch = SercosIIIAdaption.ParamDialogSwitch;
                            dev.bIsModule = IsModule;
                            dev.bIsSlave = IsSlave;
                            // When logical addresses are shown, the three Sercos address fields of
                            // the new device are set to 0.
                            if (SercosIIIAdaption.ShowLogicalAddress)
                            {
                                dev.usSercAddrLog = 0;
                                dev.usSercAddrSoll = 0;
                                dev.usSercAddrTop = 0;
                            }

                            // The SDDML version is cast to unsigned major and minor revisions.
                            // Without a version element, both keep their default values.
                            if (sercosdescription.SDDML_Version != null)
                            {
                                dev.uiMajorRevision = (uint)sercosdescription.SDDML_Version.MajorRevision;
                                dev.uiMinorRevision = (uint)sercosdescription.SDDML_Version.MinorRevision;
                            }
                            if (serSlave.SERCOSIII_Interface.ElectronicLabel != null)
                            {
                                ElectronicLabelType elOld = serSlave.SERCOSIII_Interface.ElectronicLabel;
                                // The interface-level label is used only if it has a vendor code
                                // and a non-empty DeviceID. Otherwise the identity fields are left
                                // for the GDP labels further down.
                                if (elOld.VendorCodeSpecified && !string.IsNullOrEmpty(elOld.DeviceID))
                                {
                                    bModuleDeviceFound = true;

                                    // The display name is the trimmed DeviceName, or else the
                                    // vendor code in decimal, a space and the DeviceID. For
                                    // example, vendor code 42 and DeviceID "A1" give "42 A1".
                                    if (!string.IsNullOrEmpty(elOld.DeviceName))
                                    {
                                        dev.strDeviceName = elOld.DeviceName.Trim();
                                    }
                                    else
                                    {
                                        dev.strDeviceName = elOld.VendorCode.ToString() + " " + elOld.DeviceID;
                                    }

                                    // The description falls back to the device name only when
                                    // ComponentName is null. An empty ComponentName is kept as an
                                    // empty description.
                                    if (elOld.ComponentName != null)
                                    {
                                        dev.strDeviceDescription = elOld.ComponentName.Trim();
                                    }
                                    else
                                    {
                                        dev.strDeviceDescription = dev.strDeviceName;
                                    }

                                    if (elOld.VendorName != null)
                                    {
                                        dev.strVendorName = elOld.VendorName;
                                    }

                                    // The product code is the trimmed DeviceID, and value 2 ORed
                                    // into ulLabelCheck marks the device ID as known. The same
                                    // text becomes strVendorDeviceIDSoll further down and is
                                    // compared when sub-devices are linked.
                                    if (elOld.DeviceID != null)
                                    {
                                        dev.strProductCode = elOld.DeviceID.Trim();
                                        dev.ulLabelCheck |= 2;
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(elOld.OrderNumber))
                                        {
                                            dev.strProductCode = elOld.OrderNumber;
                                        }
                                        else
                                        {
                                            dev.strProductCode = dev.strDeviceName;
                                        }
                                    }
                                    if (elOld.OrderNumber != null)
                                    {
                                        dev.strOrderNumber = elOld.OrderNumber;
                                    }

                                    // Without a Revision element, the revision text is "0".
                                    // bRevisionAvailable below is then false and usRevision keeps
                                    // its default.
                                    if (!elOld.RevisionSpecified)
                                    {
                                        dev.strProductRevisionNo = "0";
                                    }
                                    else
                                    {
                                        dev.strProductRevisionNo = elOld.Revision.ToString();
                                    }
                                    // The vendor code is stored as a number and as lower-case hex
                                    // text without a prefix; for example, 42 becomes "2a". Value 1
                                    // ORed into ulLabelCheck marks the vendor code as known.
                                    if (elOld.VendorCodeSpecified)
                                    {
                                        dev.ulVendorCodeSoll = elOld.VendorCode;
                                        dev.strVendorCode = dev.ulVendorCodeSoll.ToString("x");
                                        dev.ulLabelCheck |= 1;
                                    }

                                    // strFilename keeps the description path exactly as the caller
                                    // passed it.
                                    dev.strFilename = fsName;
                                    dev.strVendorDeviceIDSoll = dev.strProductCode;
                                    dev.bRevisionAvailable = elOld.RevisionSpecified;
                                    if (elOld.RevisionSpecified)
                                    {
                                        dev.usRevision = elOld.Revision;
                                    }
                                }
                            }

                            // add standard Sercos SubDevice
                            Sercos3SubDevice subDev1 = new Sercos3SubDevice();
                            // Each device gets one standard sub-device here. Pluggable modules and
                            // additional connector interfaces found in the FSP items are attached
                            // to it later.
                            dev.liSubDevices.Add(subDev1);

                            // The safety loop runs only when the GDP classes carry CIP Safety
                            // applications. Each application is handled on its own, so a device
                            // can get several logical devices.
                            if (subdevice.GDP != null && subdevice.GDP.Classes != null && subdevice.GDP.Classes.CIPSafetyDev != null && subdevice.GDP.Classes.CIPSafetyDev.SafetyApplication != null)
                            {
                                foreach (var safetLogical in subdevice.GDP.Classes.CIPSafetyDev.SafetyApplication)
                                {
                                    // With an external converter available, each application
                                    // becomes a Sercos3LogicalDevice tied to this device, the
                                    // CIPSafetyDev class and the application. It is registered
                                    // both in the converter's _devdescbuilders and in the device's
                                    // LogicalDevices; without a converter, the device is only
                                    // flagged with bMissingLogical.
                                    if (APEnvironment.ExistsAnyExternalConverter())
                                    {
                                        var serLogisDev = new Sercos3LogicalDevice();
                                        serLogisDev.Device = dev;
                                        serLogisDev.CSos = subdevice.GDP.Classes.CIPSafetyDev;
                                        serLogisDev.CSosApplication = safetLogical;
                                        this._devdescbuilders.Add(serLogisDev);
                                        dev.LogicalDevices.Add(serLogisDev);
                                    }
                                    else
                                    {
                                        dev.bMissingLogical = true;
                                    }
                                }
                            }

                            // search for Module Diagnosis (VarCfgProducerIdn)
                            if (dev.bIsSlave)
                            {
                                // Module diagnosis is looked up only for slaves. The flag is
                                // whatever SearchVarCfgProducerIdn reports for this IDN pattern in
                                // the sub-device.
                                dev.bHasModuleDiagnosis = SearchVarCfgProducerIdn(subdevice, "S-0-1500.x.31");
                            }

                            //edit mode: otherwise no parameter shown in drive
                            if (!string.IsNullOrEmpty(subdevice.SubDeviceParametersFile))
                            {
                                LList<IDNITEM> testliHeader3 = new LList<IDNITEM>();
                                // The parameter file name is resolved against the folder that
                                // holds fsName, not against the working directory. The list this
                                // call fills is local to this block.
                                string pathHeader3 = Path.Combine(Path.GetDirectoryName(fsName), subdevice.SubDeviceParametersFile);
                                this.ReadSercosSPDMLFile(pathHeader3, testliHeader3);
                            }

                           
                            //Read old SCP types
                            if (subdevice.SCP != null && subdevice.SCP.Classes != null)
                            {
                                // Older descriptions name SCP classes directly. Synchronization
                                // and WatchdogOfConnection add SCP_SYNC and SCP_WD without
                                // revision bits, each at most once thanks to the Contains checks.
                                if (subdevice.SCP.Classes.Synchronization != null && !dev.liScpTypes.Contains(Sercos3Constants.SCP_SYNC))
                                {
                                    dev.liScpTypes.Add(Sercos3Constants.SCP_SYNC);
                                }
                                if (subdevice.SCP.Classes.WatchdogOfConnection != null && !dev.liScpTypes.Contains(Sercos3Constants.SCP_WD))
                                {
                                    dev.liScpTypes.Add(Sercos3Constants.SCP_WD);
                                }
                            }

                            // A slave without SCP compatibility entries only gets a warning that
                            // names the file, and reading continues.
                            if (subdevice.SCPCompatibilty == null && dev.bIsSlave)
                            {
                                string strError = string.Format(strings.ErrorXmlScpTypeMissing, fsName);
                                ShowMessage(strError, DeviceDescriptionMessageSeverity.Warning);
                            }

                            if (subdevice.SCPCompatibilty != null)
                            {
                                // Newer descriptions list SCP compatibility entries. Their classes
                                // add the plain SYNC and WD types as above, and their profile name
                                // adds a further type that carries the revision number.
                                foreach (SubDeviceTypeSCP scpcompat in subdevice.SCPCompatibilty)
                                {
                                    if (scpcompat.Classes != null)
                                    {
                                        //Read new Scp types
                                        if (scpcompat.Classes.Synchronization != null && !dev.liScpTypes.Contains(Sercos3Constants.SCP_SYNC))
                                        {
                                            dev.liScpTypes.Add(Sercos3Constants.SCP_SYNC);
                                        }
                                        if (scpcompat.Classes.WatchdogOfConnection != null && !dev.liScpTypes.Contains(Sercos3Constants.SCP_WD))
                                        {
                                            dev.liScpTypes.Add(Sercos3Constants.SCP_WD);
                                        }
                                    }

                                    if (scpcompat.ProfileName != null)
                                    {
                                        // Profile names are compared upper-cased, so "scp_sync"
                                        // and "SCP_Sync" both select SCP_SYNC. The profile
                                        // revision number is then ORed in, and the combined value
                                        // is added to liScpTypes once; it can sit next to a plain
                                        // SCP_SYNC added from the classes.
                                        string strScpName = scpcompat.ProfileName.ToUpperInvariant();
                                        switch (strScpName)
                                        {
                                            case "SCP_FIXCFG":
                                                uiScpType = Sercos3Constants.SCP_FIXCFG; break;
                                            case "SCP_VARCFG":
                                                uiScpType = Sercos3Constants.SCP_VARCFG; break;
                                            case "SCP_SYNC":
                                                uiScpType = Sercos3Constants.SCP_SYNC; break;
                                            case "SCP_WD":
                                                uiScpType = Sercos3Constants.SCP_WD; break;
                                            case "SCP_DIAG":
                                                uiScpType = Sercos3Constants.SCP_DIAG; break;
                                            case "SCP_RTB":
                                                uiScpType = Sercos3Constants.SCP_RTB; break;
                                            case "SCP_HP":
                                                uiScpType = Sercos3Constants.SCP_HP; break;
                                            case "SCP_SMP":
                                                uiScpType = Sercos3Constants.SCP_SMP; break;
                                            case "SCP_MUX":
                                                uiScpType = Sercos3Constants.SCP_MUX; break;
                                            case "SCP_NRT":
                                                uiScpType = Sercos3Constants.SCP_NRT; break;
                                            case "SCP_SIG":
                                                uiScpType = Sercos3Constants.SCP_SIG; break;
                                        }
                                        uiScpType |= scpcompat.SERCOSIIIProfileRevisionNumber;
                                        if (!dev.liScpTypes.Contains(uiScpType))
                                        {
                                            dev.liScpTypes.Add(uiScpType);
                                        }

                                        //Read ScpSpdml
                                        string pathScpHeader3 = Path.Combine(Path.GetDirectoryName(fsName), scpcompat.ProfileName);
                                        LList<IDNITEM> testScpliHeader3 = new LList<IDNITEM>();
                                        // A file named exactly like the profile, in its original
                                        // casing, is read from the description's folder. The list
                                        // it fills is not kept.
                                        this.ReadSercosSPDMLFile(pathScpHeader3, testScpliHeader3);
                                    }
                                }
                            }

                            if (subdevice.GDP != null)
                            {
                                // GDP labels are used only when the interface-level label gave no
                                // identity. The loop walks every label, and each valid one
                                // overwrites the same fields, so the last valid label decides the
                                // result.
                                if (!bModuleDeviceFound)
                                {
                                    foreach (ElectronicLabelType elOld in subdevice.GDP.ElectronicLabel)
                                    {
                                        if (elOld.VendorCodeSpecified && !string.IsNullOrEmpty(elOld.DeviceID))
                                        {

                                            if (!string.IsNullOrEmpty(elOld.DeviceName))
                                            {
                                                dev.strDeviceName = elOld.DeviceName.Trim();
                                            }
                                            else
                                            {
                                                dev.strDeviceName = elOld.VendorCode.ToString() + " " + elOld.DeviceID;
                                            }

                                            if (elOld.ComponentName != null)
                                            {
                                                dev.strDeviceDescription = elOld.ComponentName.Trim();
                                            }
                                            else
                                            {
                                                dev.strDeviceDescription = dev.strDeviceName;
                                            }

                                            if (elOld.VendorName != null)
                                            {
                                                dev.strVendorName = elOld.VendorName;
                                            }

                                            if (elOld.DeviceID != null)
                                            {
                                                dev.strProductCode = elOld.DeviceID.Trim();
                                                dev.ulLabelCheck |= 2;
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(elOld.OrderNumber))
                                                {
                                                    dev.strProductCode = elOld.OrderNumber;
                                                }
                                                else
                                                {
                                                    dev.strProductCode = dev.strDeviceName;
                                                }
                                            }
                                            if (elOld.OrderNumber != null)
                                            {
                                                dev.strOrderNumber = elOld.OrderNumber;
                                            }

                                            // Here the revision text is taken from Revision
                                            // whether or not the element was specified, while
                                            // bRevisionAvailable below still follows
                                            // RevisionSpecified.
                                            dev.strProductRevisionNo = elOld.Revision.ToString();
                                            if (dev.strProductRevisionNo == null)
                                            {
                                                dev.strProductRevisionNo = "0";
                                            }
                                            if (elOld.VendorCodeSpecified)
                                            {
                                                dev.ulVendorCodeSoll = elOld.VendorCode;
                                                dev.strVendorCode = dev.ulVendorCodeSoll.ToString("x");
                                                dev.ulLabelCheck |= 1;
                                            }

                                            dev.strFilename = fsName;
                                            dev.strVendorDeviceIDSoll = dev.strProductCode;

                                            dev.bRevisionAvailable = elOld.RevisionSpecified;
                                            if (elOld.RevisionSpecified)
                                            {
                                                dev.usRevision = elOld.Revision;
                                            }

                                        }
                                        else
                                        {
                                            // Any GDP label missing its vendor code or DeviceID
                                            // aborts the whole read with null, discarding devices
                                            // already built from this file.
                                            ShowMessage(strings.NotElectronicLabel, DeviceDescriptionMessageSeverity.Error);
                                            return null;
                                        }
                                    }
                                }

                                // The GDP profile file is read from the description's folder when
                                // a profile name is given. Its results stay in a local list.
                                if (subdevice.GDP.ProfileName != null)
                                {
                                    string pathHeader1 = Path.Combine(Path.GetDirectoryName(fsName), subdevice.GDP.ProfileName);
                                    LList<IDNITEM> testliHeader1 = new LList<IDNITEM>();
                                    this.ReadSercosSPDMLFile(pathHeader1, testliHeader1);
                                }
                            }

                            // Read FSP: ProfileName, IODeviceType, connector and IODataDescription	
                            if (subdevice.FSP != null)
                            {
                                // Each FSP entry may set uiFspType, read its profile file, and
                                // create a standard module for the encoder, power-supply or drive
                                // profile. Its items then become pluggable modules, connector
                                // interfaces and IO modules.
                                foreach (SubDeviceTypeFSP fspobj in subdevice.FSP)
                                {
                                    if (fspobj.ProfileName != null)
                                    {
                                        // Upper-casing makes the match case-insensitive; for
                                        // example, "fsp_drive" with profile revision number 1
                                        // gives FSP_DRIVE ORed with 1.
                                        string strFspName = fspobj.ProfileName.ToUpperInvariant();
                                        switch (strFspName)
                                        {
                                            case "FSP_IO":
                                                uiFspType = Sercos3Constants.FSP_IO; break;
                                            case "FSP_DRIVE":
                                                uiFspType = Sercos3Constants.FSP_DRIVE; break;
                                            case "FSP_ENCODER":
                                                uiFspType = Sercos3Constants.FSP_ENCODER; break;
                                            case "FSP_POWERSUPPLY":
                                                uiFspType = Sercos3Constants.FSP_POWERSUPPLY; break;
                                        }
                                        uiFspType |= fspobj.SERCOSIIIProfileRevisionNumber;

                                        string pathSspmlHeader3 = Path.Combine(Path.GetDirectoryName(fsName), fspobj.ProfileName);
                                        LList<IDNITEM> testSspmlliHeader3 = new LList<IDNITEM>();
                                        this.ReadSercosSPDMLFile(pathSspmlHeader3, testSspmlliHeader3);
                                    }

                                    // create standard Sercos modul -----------------------------
                                    Sercos3Module stdmodul = null;
                                    // The helper is created with a null argument and used only to
                                    // expand the proprietary parameter sets of IO function groups
                                    // further down.
                                    Sercos3XMLFileHelper stdhelper = new Sercos3XMLFileHelper(null);

                                    // create modul for FSP_ENCODER
                                    if ((uiFspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_ENCODER )
                                    {
                                        bool bHasInputs = false;
                                        if (fspobj != null && fspobj.Items != null)
                                        {
                                            foreach (var item in fspobj.Items)
                                            {
                                                if (item is FSPTypeIOModul) { bHasInputs = true; }
                                            }
                                        }
                                        if (!bHasInputs)
                                        {
                                            stdmodul = new Sercos3Module();
                                            stdmodul.Removable = false;
                                            stdmodul.strModuleName = "Encoder";
                                            dev._modules.Add(stdmodul);
                                        }
                                    }

                                    //create modul for FSP Powersuppl
                                    if ((uiFspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_POWERSUPPLY)
                                    {
                                        bool bHasInputs = false;
                                        if (fspobj != null && fspobj.Items != null)
                                        {
                                            foreach (var item in fspobj.Items)
                                            {
                                                if (item is FSPTypeIOModul) { bHasInputs = true; }
                                            }
                                        }
                                        if (!bHasInputs)
                                        {
                                            stdmodul = new Sercos3Module();
                                            stdmodul.Removable = false;
                                            stdmodul.strModuleName = "PowerSupply";
                                            dev._modules.Add(stdmodul);
                                        }
                                    }

                                    // create modul for FSP_DRIVE
                                    if ((uiFspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE) 
                                    {
                                        bool bHasInputs = false;
                                        if (fspobj != null && fspobj.Items != null)
                                        {
                                            foreach (var item in fspobj.Items)
                                            {
                                                if (item is FSPTypeIOModul) { bHasInputs = true; }
                                            }
                                        }
                                        if (!bHasInputs)
                                        {
                                            // bCreateFSPDrive is true when the entry has no items
                                            // at all, or when it has items and its own profile
                                            // name is fsp_drive in any casing.
                                            bool bCreateFSPDrive = false;
                                            if (fspobj == null || fspobj.Items == null)
                                            {
                                                bCreateFSPDrive = true;
                                            }
                                            if (fspobj != null && fspobj.Items != null && fspobj.ProfileName.ToLowerInvariant() == "fsp_drive")
                                            {
                                                bCreateFSPDrive = true;
                                            }
                                            if (bCreateFSPDrive)
                                            {
                                                // ReducedParamsForDrive drops every predefined drive
                                                // parameter. The "Drive" module is still created,
                                                // but without function groups or available
                                                // parameters.
                                                bool bReducedParams = SercosIIIAdaption.ReducedParamsForDrive;
                                                if (!bReducedParams)
                                                {
                                                    //========= Phase 2 =========
                                                    IDNITEM itemPrimaryMode = new IDNITEM();
                                                    // Primary mode (IDN 32, WORD, default "3") goes into
                                                    // the device's phase 2 list, not the module's, and
                                                    // is marked writeable in phase 2 only.
                                                    itemPrimaryMode.bPhase2Writeable = true;
                                                    itemPrimaryMode.stName = "Primary mode";
                                                    itemPrimaryMode.EIDN = new EIDN();
                                                    itemPrimaryMode.EIDN.uiIDN = 32;
                                                    itemPrimaryMode.ulSize = 2;
                                                    itemPrimaryMode.stDataType = "WORD";
                                                    itemPrimaryMode.stDefault = "3";
                                                    dev._ParamsPhase2.Add(itemPrimaryMode);
                                                }

                                                stdmodul = new Sercos3Module();
                                                stdmodul.Removable = false;
                                                stdmodul.strModuleName = "Drive";

                                                if (!bReducedParams)
                                                {
                                                    //========= Phase 3 =========

                                                    // PD-IN 
                                                    FunctionGroupItem fgitemone = new FunctionGroupItem();
                                                    // Predefined cyclic data: Status Word (135, 16 bit)
                                                    // and Actual Position encoder 1 (51, 32 bit) as
                                                    // inputs, and Control Word (134, 16 bit) and Demand
                                                    // Position (47, 32 bit) as outputs. Each has one
                                                    // channel, is removable and has config writeable set
                                                    // to 1.
                                                    fgitemone.EIDN = new EIDN();
                                                    fgitemone.EIDN.uiIDN = 135;
                                                    fgitemone.bRemovable = true;
                                                    fgitemone.stName = "Status Word";
                                                    fgitemone.PDIn = new FunctionGroupData();
                                                    fgitemone.PDIn.uiChannelNbr = 1;
                                                    fgitemone.PDIn.uiChannelWidth = 16;
                                                    fgitemone.uiConfigWriteable = 1;
                                                    stdmodul._FunctionsGroups.Add(fgitemone);

                                                    fgitemone = new FunctionGroupItem();
                                                    fgitemone.EIDN = new EIDN();
                                                    fgitemone.EIDN.uiIDN = 51;
                                                    fgitemone.bRemovable = true;
                                                    fgitemone.stName = "Actual Position encoder 1";
                                                    fgitemone.PDIn = new FunctionGroupData();
                                                    fgitemone.PDIn.uiChannelNbr = 1;
                                                    fgitemone.PDIn.uiChannelWidth = 32;
                                                    fgitemone.uiConfigWriteable = 1;
                                                    stdmodul._FunctionsGroups.Add(fgitemone);

                                                    // PD-OUT 
                                                    fgitemone = new FunctionGroupItem();
                                                    fgitemone.EIDN = new EIDN();
                                                    fgitemone.EIDN.uiIDN = 134;
                                                    fgitemone.bRemovable = true;
                                                    fgitemone.stName = "Control Word";
                                                    fgitemone.PDOut = new FunctionGroupData();
                                                    fgitemone.PDOut.uiChannelNbr = 1;
                                                    fgitemone.PDOut.uiChannelWidth = 16;
                                                    fgitemone.uiConfigWriteable = 1;
                                                    stdmodul._FunctionsGroups.Add(fgitemone);

                                                    fgitemone = new FunctionGroupItem();
                                                    fgitemone.EIDN = new EIDN();
                                                    fgitemone.EIDN.uiIDN = 47;
                                                    fgitemone.bRemovable = true;
                                                    fgitemone.stName = "Demand Position";
                                                    fgitemone.PDOut = new FunctionGroupData();
                                                    fgitemone.PDOut.uiChannelNbr = 1;
                                                    fgitemone.PDOut.uiChannelWidth = 32;
                                                    fgitemone.uiConfigWriteable = 1;
                                                    stdmodul._FunctionsGroups.Add(fgitemone);

                                                    // AT
                                                    IDNITEM itemActualvelocity = new IDNITEM();
                                                    // AT entries are Actual velocity (40), both encoder
                                                    // positions (51 and 53) and Status Word (135). They
                                                    // are mappable, readable and not writable, and
                                                    // writeable in phases 2 to 4. Each is stored as a
                                                    // key of _AvailableParams with a null value.
                                                    itemActualvelocity.bPhase2Writeable = true;
                                                    itemActualvelocity.bPhase3Writeable = true;
                                                    itemActualvelocity.bPhase4Writeable = true;
                                                    itemActualvelocity.stName = "Actual velocity";
                                                    itemActualvelocity.EIDN = new EIDN();
                                                    itemActualvelocity.EIDN.uiIDN = 40;
                                                    itemActualvelocity.ulSize = 4;
                                                    itemActualvelocity.stDataType = "DWORD";
                                                    itemActualvelocity.stDefault = "0";
                                                    itemActualvelocity.bIsMappable = true;
                                                    itemActualvelocity.bIsReadable = true;
                                                    itemActualvelocity.bIsWritable = false;
                                                    stdmodul._AvailableParams[itemActualvelocity] = null;

                                                    IDNITEM itemActualposB1 = new IDNITEM();
                                                    itemActualposB1.bPhase2Writeable = true;
                                                    itemActualposB1.bPhase3Writeable = true;
                                                    itemActualposB1.bPhase4Writeable = true;
                                                    itemActualposB1.stName = "Actual Position encoder 1";
                                                    itemActualposB1.EIDN = new EIDN();
                                                    itemActualposB1.EIDN.uiIDN = 51;
                                                    itemActualposB1.ulSize = 4;
                                                    itemActualposB1.stDataType = "DWORD";
                                                    itemActualposB1.stDefault = "0";
                                                    itemActualposB1.bIsMappable = true;
                                                    itemActualposB1.bIsReadable = true;
                                                    itemActualposB1.bIsWritable = false;
                                                    stdmodul._AvailableParams[itemActualposB1] = null;

                                                    IDNITEM itemActualposB2 = new IDNITEM();
                                                    itemActualposB2.bPhase2Writeable = true;
                                                    itemActualposB2.bPhase3Writeable = true;
                                                    itemActualposB2.bPhase4Writeable = true;
                                                    itemActualposB2.stName = "Actual Position encoder 2";
                                                    itemActualposB2.EIDN = new EIDN();
                                                    itemActualposB2.EIDN.uiIDN = 53;
                                                    itemActualposB2.ulSize = 4;
                                                    itemActualposB2.stDataType = "DWORD";
                                                    itemActualposB2.stDefault = "0";
                                                    itemActualposB2.bIsMappable = true;
                                                    itemActualposB2.bIsReadable = true;
                                                    itemActualposB2.bIsWritable = false;
                                                    stdmodul._AvailableParams[itemActualposB2] = null;

                                                    IDNITEM itemStatuswort = new IDNITEM();
                                                    itemStatuswort.bPhase2Writeable = true;
                                                    itemStatuswort.bPhase3Writeable = true;
                                                    itemStatuswort.bPhase4Writeable = true;
                                                    itemStatuswort.stName = "Status Word";
                                                    itemStatuswort.EIDN = new EIDN();
                                                    itemStatuswort.EIDN.uiIDN = 135;
                                                    itemStatuswort.ulSize = 2;
                                                    itemStatuswort.stDataType = "WORD";
                                                    itemStatuswort.stDefault = "0";
                                                    itemStatuswort.bIsMappable = true;
                                                    itemStatuswort.bIsReadable = true;
                                                    itemStatuswort.bIsWritable = false;
                                                    stdmodul._AvailableParams[itemStatuswort] = null;

                                                    // MD
                                                    IDNITEM itemDemandvelocit = new IDNITEM(); 
                                                    // MD entries are Demand Velocity (36), Demand
                                                    // Position (47), Demand Torque (80, WORD) and
                                                    // Control Word (134, WORD). They are mappable,
                                                    // writable and not readable, the opposite access of
                                                    // the AT entries above.
                                                    itemDemandvelocit.bPhase2Writeable = true;
                                                    itemDemandvelocit.bPhase3Writeable = true;
                                                    itemDemandvelocit.bPhase4Writeable = true;
                                                    itemDemandvelocit.stName = "Demand Velocity";
                                                    itemDemandvelocit.EIDN = new EIDN();
                                                    itemDemandvelocit.EIDN.uiIDN = 36;
                                                    itemDemandvelocit.ulSize = 4;
                                                    itemDemandvelocit.stDataType = "DWORD";
                                                    itemDemandvelocit.stDefault = "0";
                                                    itemDemandvelocit.bIsMappable = true;
                                                    itemDemandvelocit.bIsReadable = false;
                                                    itemDemandvelocit.bIsWritable = true;
                                                    stdmodul._AvailableParams[itemDemandvelocit] = null;

                                                    IDNITEM itemDemandposit = new IDNITEM();
                                                    itemDemandposit.bPhase2Writeable = true;
                                                    itemDemandposit.bPhase3Writeable = true;
                                                    itemDemandposit.bPhase4Writeable = true;
                                                    itemDemandposit.stName = "Demand Position";
                                                    itemDemandposit.EIDN = new EIDN();
                                                    itemDemandposit.EIDN.uiIDN = 47;
                                                    itemDemandposit.ulSize = 4;
                                                    itemDemandposit.stDataType = "DWORD";
                                                    itemDemandposit.stDefault = "0";
                                                    itemDemandposit.bIsMappable = true;
                                                    itemDemandposit.bIsReadable = false;
                                                    itemDemandposit.bIsWritable = true;
                                                    stdmodul._AvailableParams[itemDemandposit] = null;

                                                    IDNITEM itemDemandtorque = new IDNITEM();
                                                    itemDemandtorque.bPhase2Writeable = true;
                                                    itemDemandtorque.bPhase3Writeable = true;
                                                    itemDemandtorque.bPhase4Writeable = true;
                                                    itemDemandtorque.stName = "Demand Torque";
                                                    itemDemandtorque.EIDN = new EIDN();
                                                    itemDemandtorque.EIDN.uiIDN = 80;
                                                    itemDemandtorque.ulSize = 2;
                                                    itemDemandtorque.stDataType = "WORD";
                                                    itemDemandtorque.stDefault = "0";
                                                    itemDemandtorque.bIsMappable = true;
                                                    itemDemandtorque.bIsReadable = false;
                                                    itemDemandtorque.bIsWritable = true;
                                                    stdmodul._AvailableParams[itemDemandtorque] = null;

                                                    IDNITEM itemControlword = new IDNITEM();
                                                    itemControlword.bPhase2Writeable = true;
                                                    itemControlword.bPhase3Writeable = true;
                                                    itemControlword.bPhase4Writeable = true;
                                                    itemControlword.stName = "Control Word";
                                                    itemControlword.EIDN = new EIDN();
                                                    itemControlword.EIDN.uiIDN = 134;
                                                    itemControlword.ulSize = 2;
                                                    itemControlword.stDataType = "WORD";
                                                    itemControlword.stDefault = "0";
                                                    itemControlword.bIsMappable = true;
                                                    itemControlword.bIsReadable = false;
                                                    itemControlword.bIsWritable = true;
                                                    stdmodul._AvailableParams[itemControlword] = null;
                                                }

                                                // The module is added to the device after its groups
                                                // and parameters are set. The parameter lists built
                                                // next still reach it through the stdmodul
                                                // reference.
                                                dev._modules.Add(stdmodul);
                                            }
                                        }
                                    }
                                    // -------------------------

                                    if (stdmodul != null)
                                    {
                                        // Only a standard encoder, power-supply or drive module
                                        // gets this parameter pass. Candidate parameters start
                                        // with whatever the sub-device parameter file yields.
                                        LList<IDNITEM> _availableParams = new LList<IDNITEM>();
                                        // Parameter block 2
                                        if (!string.IsNullOrEmpty(subdevice.SubDeviceParametersFile))
                                        {
                                            string pathMergeSpdml = Path.Combine(Path.GetDirectoryName(fsName), subdevice.SubDeviceParametersFile);
                                            this.ReadSercosSPDMLFile(pathMergeSpdml, _availableParams);
                                        }

                                        // Parameter block 3
                                        string strValues = VarCfgConsumerId(subdevice);
                                        // The consumer and producer IDN lists come as
                                        // comma-separated text. When both are empty, the SPDML
                                        // database is not loaded and only file parameters remain
                                        // candidates.
                                        string strValuesProducer = VarCfgProducerIdn(subdevice);
                                        if (!string.IsNullOrEmpty(strValues) || !string.IsNullOrEmpty(strValuesProducer))
                                        {
                                            // read spdml database
                                            SPDML_Database SPDMLItemDB = new SPDML_Database();
                                            // When either list has entries, every item of a new
                                            // SPDML_Database is appended as a candidate, after the
                                            // file parameters, so file items are matched first.
                                            _availableParams.AddRange(SPDMLItemDB.SPDML_Items);
                                        }

                                        // set all P-0-1001 parameters read/write false (default)
                                        foreach (IDNITEM item in _availableParams)
                                        {
                                            // All candidates start neither readable nor writable,
                                            // so only IDNs named in the lists below end up with
                                            // access flags.
                                            item.bIsReadable = false;
                                            item.bIsWritable = false;
                                        }

                                        if (!string.IsNullOrEmpty(strValues))
                                        {
                                            // set P-0-1001 for all needed parameters
                                            string[] _IdnList = strValues.Split(new char[] { ',' });
                                            // Splitting on commas and skipping empty pieces means
                                            // "A,,B," yields just the two IDNs A and B.
                                            foreach (string strId in _IdnList)
                                            {
                                                if (!string.IsNullOrEmpty(strId))
                                                {
                                                    bool bParamExists = false;
                                                    EIDN test = new EIDN();
                                                    // Parse fills test from the text. The candidate list
                                                    // is then scanned in order, and the first item that
                                                    // matches exactly, or matches apart from the SI, is
                                                    // used.
                                                    test.Parse(strId);
                                                    foreach (IDNITEM item in _availableParams)
                                                    {
                                                        // An exact match marks the candidate object itself
                                                        // as mappable and writable and adds that same object
                                                        // to the module.
                                                        if (item.EIDN.Equals(test))
                                                        {
                                                            item.bIsMappable = true;
                                                            item.bIsWritable = true; // module element can be Read-Only or neither Read nor write (no info in the XML)
                                                            stdmodul._AvailableParams[item] = null;
                                                            bParamExists = true;
                                                            break;
                                                        }
                                                        else if (item.EIDN.CompareWithoutSI(test))
                                                        {
                                                            // A match that differs only in SI is cloned, so the
                                                            // module gets an entry with the requested SI while
                                                            // the candidate keeps its own EIDN.
                                                            IDNITEM itemWithSI = new IDNITEM();
                                                            itemWithSI.Clone(item);
                                                            itemWithSI.EIDN = test;

                                                            itemWithSI.bIsMappable = true;
                                                            itemWithSI.bIsWritable = true;

                                                            stdmodul._AvailableParams[itemWithSI] = null;
                                                            bParamExists = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!bParamExists)
                                                    {
                                                        // An IDN not found among the candidates still gets a
                                                        // bare entry: empty name and type, size 0, writeable
                                                        // in no phase, and only mappable and writable.
                                                        IDNITEM itemP_0_1001 = new IDNITEM();
                                                        itemP_0_1001.bPhase2Writeable = false;
                                                        itemP_0_1001.bPhase3Writeable = false;
                                                        itemP_0_1001.bPhase4Writeable = false;
                                                        itemP_0_1001.stName = String.Empty;
                                                        itemP_0_1001.EIDN = test;
                                                        itemP_0_1001.ulSize = 0;
                                                        itemP_0_1001.stDataType = String.Empty;
                                                        itemP_0_1001.stDefault = String.Empty;

                                                        itemP_0_1001.bIsMappable = true;
                                                        itemP_0_1001.bIsReadable = false;
                                                        itemP_0_1001.bIsWritable = true;
                                                        stdmodul._AvailableParams[itemP_0_1001] = null;
                                                    }
                                                }
                                            }
                                        }

                                        if (!string.IsNullOrEmpty(strValuesProducer))
                                        {
                                            // set P-0-1001 for all needed parameters
                                            string[] _IdnList = strValuesProducer.Split(new char[] { ',' });
                                            foreach (string strId in _IdnList)
                                            {
                                                if (!string.IsNullOrEmpty(strId))
                                                {
                                                    bool bParamExists = false;
                                                    EIDN test = new EIDN();
                                                    test.Parse(strId);
                                                    foreach (IDNITEM item in _availableParams)
                                                    {
                                                        if (item.EIDN.Equals(test))
                                                        {
                                                            // Producer IDNs go through the same matching but are
                                                            // marked readable. An exact match already marked
                                                            // writable by the consumer pass keeps both flags,
                                                            // because it is the same object.
                                                            item.bIsMappable = true;
                                                            item.bIsReadable = true;
                                                            stdmodul._AvailableParams[item] = null;
                                                            bParamExists = true;
                                                            break;
                                                        }
                                                        else if (item.EIDN.CompareWithoutSI(test))
                                                        {
                                                            // As in the consumer pass, a match apart from SI
                                                            // gets its own clone, so an IDN listed by both
                                                            // passes this way yields two separate module
                                                            // entries.
                                                            IDNITEM itemWithSI = new IDNITEM();
                                                            itemWithSI.Clone(item);
                                                            itemWithSI.EIDN = test;

                                                            itemWithSI.bIsMappable = true;
                                                            itemWithSI.bIsReadable = true;

                                                            stdmodul._AvailableParams[itemWithSI] = null;
                                                            bParamExists = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!bParamExists)
                                                    {
                                                        // An unknown producer IDN gets a bare entry that is
                                                        // mappable and readable but not writable.
                                                        IDNITEM itemP_0_1001 = new IDNITEM();
                                                        itemP_0_1001.bPhase2Writeable = false;
                                                        itemP_0_1001.bPhase3Writeable = false;
                                                        itemP_0_1001.bPhase4Writeable = false;
                                                        itemP_0_1001.stName = String.Empty;
                                                        itemP_0_1001.EIDN = test;
                                                        itemP_0_1001.ulSize = 0;
                                                        itemP_0_1001.stDataType = String.Empty;
                                                        itemP_0_1001.stDefault = String.Empty;

                                                        itemP_0_1001.bIsMappable = true;
                                                        itemP_0_1001.bIsReadable = true;
                                                        itemP_0_1001.bIsWritable = false;
                                                        stdmodul._AvailableParams[itemP_0_1001] = null;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // stdmodulFSPIO refers to the IO module most recently built
                                    // from this entry's items. Proprietary parameter sets below
                                    // are added to it.
                                    Sercos3Module stdmodulFSPIO = null;
                                    if (fspobj != null && fspobj.Items != null)
                                    {
                                        foreach (object unit in fspobj.Items)
                                        {
                                            // read ModulCode with standard modul
                                            if (unit is FSPTypePluggableModuleTypeCode)
                                            {
                                                // Pluggable module type codes are hex text. Only a
                                                // code that parses is added to the standard
                                                // sub-device, with its allowed, fixed and used slot
                                                // lists converted by ValueListT_to_Int_List.
                                                FSPTypePluggableModuleTypeCode plugObj = unit as FSPTypePluggableModuleTypeCode;
                                                if (plugObj != null)
                                                {
                                                    string moduleTypeCode = plugObj.PluggableModuleTypeCode;
                                                    if (moduleTypeCode != null && moduleTypeCode != String.Empty)
                                                    {
                                                        PluggableModule plugModul = new PluggableModule();
                                                        // All "0x" substrings are removed because HexNumber
                                                        // parsing takes no prefix. For example, "0x1A2B"
                                                        // becomes "1A2B" and parses to 6699, while text that
                                                        // still fails, such as "0X1A", drops the module.
                                                        moduleTypeCode = moduleTypeCode.Replace("0x", "");
                                                        if (ulong.TryParse(moduleTypeCode, System.Globalization.NumberStyles.HexNumber, null, out plugModul._uiModuleTypeCode))
                                                        {
                                                            subDev1._listPluggableModules.Add(plugModul);
                                                            if (plugObj.AllowedInSlots != null)
                                                            {
                                                                plugModul._listAllowedSlots = ValueListT_to_Int_List(plugObj.AllowedInSlots);
                                                            }
                                                            if (plugObj.FixedInSlots != null)
                                                            {
                                                                plugModul._listFixedSlots = ValueListT_to_Int_List(plugObj.FixedInSlots);
                                                            }
                                                            if (plugObj.UsedInSlots != null)
                                                            {
                                                                plugModul._listUsedSlots = ValueListT_to_Int_List(plugObj.UsedInSlots);
                                                            }
                                                            // IsSubBusSlave and the vendor code are copied only
                                                            // when set, so otherwise the module keeps its
                                                            // defaults. ModuleRefId is always copied, even when
                                                            // null.
                                                            if (plugObj.IsSubBusSlave)
                                                            {
                                                                plugModul.bIsSubModule = plugObj.IsSubBusSlave;
                                                            }
                                                            plugModul.stModuleRefId = plugObj.ModuleRefId;

                                                            if (plugObj.VendorCodeSpecified)
                                                            {
                                                                plugModul.bVendorCodeSpecified = plugObj.VendorCodeSpecified;
                                                                plugModul.iVendorCode = plugObj.VendorCode;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // read Connector
                                            if (unit is FSPTypeConnector)
                                            {
                                                FSPTypeConnector stdSubunit = unit as FSPTypeConnector;

                                                if (stdSubunit != null)
                                                {
                                                    // set the info for the Sercos connector
                                                    if (!subDev1._listAdditionalInterfaces.Contains("{23DC158C-CE17-4209-8F54-97D702C2FBC4}"))
                                                    {
                                                        subDev1._listAdditionalInterfaces.Add("{23DC158C-CE17-4209-8F54-97D702C2FBC4}");
                                                    }
                                                    
                                                    {
                                                        foreach (object unit1 in stdSubunit.Interface)
                                                        {
                                                            // Each Interface item is read as an array of raw XML
                                                            // nodes. Each node's inner text becomes an id of the
                                                            // form prefix ".Connector." direction "." text; for
                                                            // example, direction "in" and text "X" give the
                                                            // prefix followed by ".Connector.IN.X", added
                                                            // without a duplicate check.
                                                            var unit2 = unit1 as XmlNode[];
                                                            foreach (XmlNode unit3 in unit2)
                                                            {
                                                                // set the info for the module connector (e.g. CoE or EoE)
                                                                string strConnector = INTERFACE_COMMON_SERCOS3_MODULE + ".Connector." + stdSubunit.Direction.ToUpperInvariant() + "." + unit3.InnerText;
                                                                subDev1._listAdditionalInterfaces.Add(strConnector);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (unit is FSPTypeIOModul)
                                            {
                                                FSPTypeIOModul stdSubunit = unit as FSPTypeIOModul;
                                                // Each IO module item becomes its own Sercos3Module
                                                // holding the deserialized XML object. It is added
                                                // to the device before its function groups are
                                                // filled.
                                                stdmodulFSPIO = new Sercos3Module();
                                                stdmodulFSPIO.Modul = stdSubunit;

                                                if (stdSubunit.ModuleRefId != null)
                                                {
                                                    stdmodulFSPIO.ModuleRefId = stdSubunit.ModuleRefId;
                                                }

                                                // Missing IO function groups, or an empty IO type on
                                                // the first group, only raise a warning naming the
                                                // file.
                                                if (stdSubunit.IOFG == null || String.IsNullOrEmpty(stdSubunit.IOFG[0].IO_type_String))
                                                {
                                                    string strError = string.Format(strings.ErrorXmlIoTypeMissing, fsName);
                                                    ShowMessage(strError, DeviceDescriptionMessageSeverity.Warning);
                                                }

                                                // The module name is Name if present, otherwise the
                                                // first group's IO type, otherwise "Module".
                                                if (stdSubunit.Name != null)
                                                {
                                                    stdmodulFSPIO.strModuleName = stdSubunit.Name;
                                                }
                                                else
                                                {
                                                    if (stdSubunit.IOFG != null && !String.IsNullOrEmpty(stdSubunit.IOFG[0].IO_type_String))
                                                    {
                                                        stdmodulFSPIO.strModuleName = stdSubunit.IOFG[0].IO_type_String;
                                                    }
                                                    else
                                                    {
                                                        stdmodulFSPIO.strModuleName = "Module";
                                                    }
                                                }

                                                if (stdSubunit.ModuleTypeCode != null)
                                                {
                                                    //moduleTypeCode is double in hex
                                                    string moduleTypeCode = stdSubunit.ModuleTypeCode;
                                                    moduleTypeCode = moduleTypeCode.Replace("0x", "");
                                                    // If the hex text does not parse, TryParse leaves
                                                    // uiModulTypeCodeSoll at 0 with no warning. Only a
                                                    // missing ModuleTypeCode is reported.
                                                    ulong.TryParse(moduleTypeCode, System.Globalization.NumberStyles.HexNumber, null, out stdmodulFSPIO.uiModulTypeCodeSoll);
                                                }
                                                else
                                                {
                                                    string strError = string.Format(strings.ErrorXmlModuletypecodeMissing, fsName);
                                                    ShowMessage(strError, DeviceDescriptionMessageSeverity.Warning);
                                                }

                                                // Pluggable decides whether the module can be
                                                // removed when it is specified. Otherwise the first
                                                // function group's Removable flag decides.
                                                if (stdSubunit.PluggableSpecified)
                                                {
                                                    stdmodulFSPIO.Removable = stdSubunit.Pluggable;
                                                }
                                                else
                                                {
                                                    stdmodulFSPIO.Removable = stdSubunit.IOFG[0].Removable;
                                                }

                                                if (!string.IsNullOrEmpty(stdSubunit.IOFG[0].IO_type_String))
                                                {
                                                    // A module is passive when the first group's IO type
                                                    // is "passive" in any casing, or is exactly "1516".
                                                    stdmodulFSPIO.Passive = stdSubunit.IOFG[0].IO_type_String.ToLowerInvariant() == "passive"
                                                        || stdSubunit.IOFG[0].IO_type_String == "1516";
                                                }
                                                dev._modules.Add(stdmodulFSPIO);

                                                // Each IO function group becomes one
                                                // FunctionGroupItem. ReadIoFg fills its process-data
                                                // and diagnosis ranges from the matching XML
                                                // elements, using uiFspType.
                                                foreach (FSPTypeIOModulIOFG stdSubunitIO in stdSubunit.IOFG)
                                                {
                                                    // interface for FGs 
                                                    FunctionGroupItem fgitem = new FunctionGroupItem();

                                                    // sort the data ranges -------------
                                                    ReadIoFg(uiFspType, stdSubunitIO.PDIN, fgitem, fgitem.PDIn);
                                                    ReadIoFg(uiFspType, stdSubunitIO.PDOUT, fgitem, fgitem.PDOut);

                                                    ReadIoFg(uiFspType, stdSubunitIO.DIAGIN, fgitem, fgitem.DiagIn);
                                                    ReadIoFg(uiFspType, stdSubunitIO.DIAGOUT, fgitem, fgitem.DiagOut);
                                                    // ------------------------

                                                    if (stdSubunitIO.SupportedQualifier != null)
                                                    {
                                                        // ConfigurableOutsideContainer is taken from the
                                                        // qualifier only when it is specified.
                                                        if (stdSubunitIO.SupportedQualifier.ConfigurableOutsideContainerSpecified)
                                                        {
                                                            fgitem.IoMonitoring.bConfigurableOutsideContainer = stdSubunitIO.SupportedQualifier.ConfigurableOutsideContainer;
                                                        }

                                                        if (!string.IsNullOrEmpty(stdSubunitIO.SupportedQualifier.IDN_IN))
                                                        {
                                                            // The qualifier IDNs are parsed and their SI is
                                                            // forced to 0. If the qualifier did not already
                                                            // allow configuration outside the container,
                                                            // SearchVarCfgProducerIdn on the raw IDN text
                                                            // decides the flag.
                                                            fgitem.IoMonitoring.EIDN_IN = new EIDN();
                                                            fgitem.IoMonitoring.EIDN_IN.Parse(stdSubunitIO.SupportedQualifier.IDN_IN);
                                                            fgitem.IoMonitoring.EIDN_IN.uiSI = 0;

                                                            if (!fgitem.IoMonitoring.bConfigurableOutsideContainer)
                                                            {
                                                                fgitem.IoMonitoring.bConfigurableOutsideContainer = SearchVarCfgProducerIdn(subdevice, stdSubunitIO.SupportedQualifier.IDN_IN);
                                                            }
                                                        }

                                                        if (!string.IsNullOrEmpty(stdSubunitIO.SupportedQualifier.IDN_OUT))
                                                        {
                                                            fgitem.IoMonitoring.EIDN_OUT = new EIDN();
                                                            fgitem.IoMonitoring.EIDN_OUT.Parse(stdSubunitIO.SupportedQualifier.IDN_OUT);
                                                            fgitem.IoMonitoring.EIDN_OUT.uiSI = 0;

                                                            if (!fgitem.IoMonitoring.bConfigurableOutsideContainer)
                                                            {
                                                                // This is checked after the input IDN, so once the
                                                                // input side has set the flag, the output IDN is not
                                                                // searched.
                                                                fgitem.IoMonitoring.bConfigurableOutsideContainer = SearchVarCfgProducerIdn(subdevice, stdSubunitIO.SupportedQualifier.IDN_OUT);
                                                            }
                                                        }
                                                    }

                                                    if (!string.IsNullOrEmpty(stdSubunitIO.IO_type_String))
                                                    {
                                                        // The group name is the IO type text, or "Unknown"
                                                        // when it is empty.
                                                        fgitem.stName = stdSubunitIO.IO_type_String;
                                                    }
                                                    else
                                                    {
                                                        fgitem.stName = "Unknown";
                                                    }
                                                    
                                                    fgitem.bRemovable = stdSubunitIO.Removable;
                                                    fgitem.bReplace = stdSubunitIO.Replace;
                                                    fgitem.uiConfigFG = (ushort)0;
                                                    // uiConfigFG starts at 0, and a direction whose
                                                    // channel count times width is zero is disabled. For
                                                    // example, 4 channels of width 0 give 0 and set
                                                    // CONSTANT_CONFIGFG_DISABLEINPUTS.
                                                    if (fgitem.PDIn.uiChannelNbr * fgitem.PDIn.uiChannelWidth == 0)
                                                    {
                                                        fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                                                    }
                                                    if (fgitem.PDOut.uiChannelNbr * fgitem.PDOut.uiChannelWidth == 0)
                                                    {
                                                        fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                                                    }
                                                    // SMP IO groups, and groups named "safety smp" in
                                                    // any casing, have both directions disabled
                                                    // regardless of their sizes.
                                                    if (stdSubunitIO.IO_type_String == "SMP IO" ||
                                                        (stdSubunitIO.FG_Name != null && stdSubunitIO.FG_Name.ToLowerInvariant() == "safety smp"))
                                                    {
                                                        fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                                                        fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                                                    }

                                                    // Config writeable is 1 when either the PD input or
                                                    // the PD output explicitly allows configuration
                                                    // outside the container, and 0 otherwise.
                                                    fgitem.uiConfigWriteable = 0;
                                                    if (stdSubunitIO.PDIN != null && stdSubunitIO.PDIN.ConfigurableOutsideContainerSpecified && stdSubunitIO.PDIN.ConfigurableOutsideContainer)
                                                    {
                                                        fgitem.uiConfigWriteable = 1;
                                                    }
                                                    if (stdSubunitIO.PDOUT != null && stdSubunitIO.PDOUT.ConfigurableOutsideContainerSpecified && stdSubunitIO.PDOUT.ConfigurableOutsideContainer)
                                                    {
                                                        fgitem.uiConfigWriteable = 1;
                                                    }
                                                    if (stdmodulFSPIO != null)
                                                    {
                                                        stdmodulFSPIO._FunctionsGroups.Add(fgitem);
                                                    }

                                                    if (stdSubunitIO.PropritaryParameterSet != null)
                                                    {
                                                        // The group's proprietary parameter sets become IDN
                                                        // items named after their EIDN. They go into the IO
                                                        // module's phase 2, 3 or 4 list.
                                                        foreach (SercosPropritaryParameterSet unitParam in stdhelper.GetPropritaryParameters(stdSubunitIO, true))
                                                        {
                                                            IDNITEM itemP_SET = new IDNITEM();
                                                            itemP_SET.stName = "PropritaryParameterSet_" + unitParam.EIDN.ToString();
                                                            itemP_SET.EIDN = unitParam.EIDN;
                                                            itemP_SET.ulSize = unitParam.uiByteLength;
                                                            // Byte arrays are declared from index 0; for
                                                            // example, 4 bytes give "ARRAY [0..3] OF BYTE", and
                                                            // lengths 0 and 1 both give "ARRAY [0..0] OF BYTE".
                                                            itemP_SET.stDataType = String.Format("ARRAY [0..{0}] OF BYTE", itemP_SET.ulSize > 1 ? itemP_SET.ulSize - 1 : 0);
                                                            itemP_SET.stDefault = unitParam.GetDefault;
                                                            itemP_SET.stEIDNList = unitParam.stEIDNList;
                                                            itemP_SET.uiEIDNOffset = unitParam.uiEIDNOffset;
                                                            if (unitParam.bIsProcedureCommand)
                                                            {
                                                                // Procedure commands are marked Execute, so the item
                                                                // is treated as a command and not as a plain value.
                                                                itemP_SET.command = IDNCOMMAND.Execute;
                                                            }

                                                            // Phases 3 and 4 go to their own lists; any other
                                                            // phase value, including 2, lands in the phase 2
                                                            // list.
                                                            switch (unitParam.uiPhase)
                                                            {
                                                                case 3:
                                                                    stdmodulFSPIO._ParamsPhase3.Add(itemP_SET);
                                                                    break;
                                                                case 4:
                                                                    stdmodulFSPIO._ParamsPhase4.Add(itemP_SET);
                                                                    break;
                                                                default:
                                                                    stdmodulFSPIO._ParamsPhase2.Add(itemP_SET);
                                                                    break;
                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                        } // FSP end foreach
                                    }
                                }

                                // Read Vendor Recommondation
                                if (subdevice.Items != null && subdevice.Items.Length > 0 || subdevice.VendorRecommandation != null)
                                {
                                    // Vendor recommendations are read only inside the FSP branch.
                                    // Since && binds tighter than ||, either non-empty Items or a
                                    // VendorRecommandation element is enough.
                                    Sercos3XMLFileHelper vendorhelper = new Sercos3XMLFileHelper(null);
                                    foreach (SercosPropritaryParameterSet unitParam in vendorhelper.GetVendorRecommondation(subdevice, true))
                                    {
                                        IDNITEM itemP_SET = new IDNITEM();
                                        // Each recommendation is built like a proprietary
                                        // parameter set, but named with the
                                        // "VendorRecommendation_" prefix.
                                        itemP_SET.stName = "VendorRecommendation_" + unitParam.EIDN.ToString();
                                        itemP_SET.EIDN = unitParam.EIDN;
                                        itemP_SET.ulSize = unitParam.uiByteLength;
                                        itemP_SET.stDataType = String.Format("ARRAY [0..{0}] OF BYTE", itemP_SET.ulSize > 1 ? itemP_SET.ulSize - 1 : 0);
                                        itemP_SET.stDefault = unitParam.GetDefault;
                                        itemP_SET.stEIDNList = unitParam.stEIDNList;
                                        itemP_SET.uiEIDNOffset = unitParam.uiEIDNOffset;
                                        if (unitParam.bIsProcedureCommand)
                                        {
                                            itemP_SET.command = IDNCOMMAND.Execute;
                                        }

                                        // For a module device, the parameter goes to the first
                                        // module only when the device has exactly one module; with
                                        // zero or several modules it is dropped. Any other device
                                        // keeps it in its own phase list.
                                        switch (unitParam.uiPhase)
                                        {
                                            case 3:
                                                if (dev.bIsModule)
                                                {
                                                    if (dev._modules.Count == 1) // for FSP devices with one instance only (1 or more modules, but only one function group)
                                                    {
                                                        (dev._modules[0] as Sercos3Module)._ParamsPhase3.Add(itemP_SET);
                                                    }
                                                }
                                                else
                                                {
                                                    dev._ParamsPhase3.Add(itemP_SET);
                                                }
                                                break;
                                            case 4:
                                                if (dev.bIsModule)
                                                {
                                                    if (dev._modules.Count == 1)
                                                    {
                                                        (dev._modules[0] as Sercos3Module)._ParamsPhase4.Add(itemP_SET);
                                                    }
                                                }
                                                else
                                                {
                                                    dev._ParamsPhase4.Add(itemP_SET);
                                                }
                                                break;
                                            default:
                                                if (dev.bIsModule)
                                                {
                                                    if (dev._modules.Count == 1)
                                                    {
                                                        (dev._modules[0] as Sercos3Module)._ParamsPhase2.Add(itemP_SET);
                                                    }
                                                }
                                                else
                                                {
                                                    dev._ParamsPhase2.Add(itemP_SET);
                                                }
                                                break;
                                        }
                                    }
                                }
                            }


                            // usFspTypeSoll receives the current uiFspType, including the revision
                            // bits ORed in, so the last recognized FSP profile decides.
                            dev.usFspTypeSoll = uiFspType;
                            // Only entries with several sub-devices get an index; for example,
                            // three sub-devices get "0", "1" and "2", and all but the first are
                            // hidden.
                            if (serSlave.SERCOSIII_Interface.SubDevice.Length > 1)
                            {
                                // find devices with the same ordern codes and get FirstModulDevices

                                if (iSubCounter > 0)
                                {
                                    // Later sub-devices are linked both ways to every device
                                    // already collected, from this or earlier entries, that has
                                    // the same vendor code text and product code.
                                    foreach (Sercos3Device stddev in lstDevices)
                                    {
                                        if ((stddev.strVendorCode == dev.strVendorCode) &&
                                            (stddev.strProductCode == dev.strProductCode))
                                        {
                                            stddev.liDependentDevices.Add(dev);
                                            dev.liDependentDevices.Add(stddev);
                                        }
                                    }
                                    dev.bHide = true;
                                }

                                dev.strModulIndex = iSubCounter.ToString();
                                ++iSubCounter;
                            }

                            // Only a device whose name is exactly empty is reported and left out
                            // here; every other device is added to the result.
                            if (dev.strDeviceName == String.Empty)
                            {
                                ShowMessage(strings.NotElectronicLabel, DeviceDescriptionMessageSeverity.Error);
                            }
                            else
                            {
                                lstDevices.Add(dev);
                            }
                        } 
                        // subdevice
                    } 
                    // serSlave
                }             
                else
                {
                    // NOT a Sercos3-SlaveDescription...
                    ShowError(fsName + ":" + strings.NotSercos3XML);
                    // The reader is closed before the null return for a file that is not Sercos
                    // III.
                    xmlreader.Close();
                    return null;
                }

                // On the normal path, the reader is closed and the collected devices are returned.
                xmlreader.Close();
                return lstDevices;
            }
            catch (Exception ex)
            {
                // Any exception from parsing or building becomes an error message that includes
                // the exception text, and the method then falls through to return null.
                ShowMessage(strings.ErrorInXMLFile + " " + ex.Message, DeviceDescriptionMessageSeverity.Error);
                // ignore .. if parsing is going wrong
            }

            return null;
        }
    }
}
