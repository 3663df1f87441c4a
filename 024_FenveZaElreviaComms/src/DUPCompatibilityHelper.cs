using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Comms;
using FenveZa.ElreVia.Comms.Firmware;
using FenveZa.CommsServer;
using System;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
namespace FenveZa.ElreVia.Comms
{
    [TypeGuid("C17438C7-27FE-4BA5-AF31-173AAD6A252E")]
    [SystemInterface("FenveZa.ElreVia.Comms.DUPCompatibilityHelper")]
    public class DUPCompatibilityHelper : IDUPCompatibilityHelper
    {
        /// <summary>
        /// Looks-up the device details based on the plug-in configured IDeviceInterpreter
        /// and checks the ProductId is 0 (or not set) and the hardware revision equals 2
        /// </summary>
        public bool IsGT8HwV2Device(IDeviceObject device)
        {
            CTDeviceIdentification idInfo =
                            DeviceHelper
                            .DeviceInterpreter
                            ?.GetCTDeviceIdentifcationInfo(device.DeviceInfo)
                            ?? null;
            // A null ProductId counts as 0; a null idInfo, whether from a missing interpreter or a
            // failed lookup, gives false.
            return (idInfo != null && ((idInfo.ProductId ?? 0) == 0) && (idInfo.HardwareRevision == 2));
        }

        public IDeviceTypeVersion GetOnlineFirmwareVersion(IDeviceObject projectDevice)
        {
            int build, revision, revisionTest;
            var dvsVersion = FirmwareHelper.GetOnlineFirmwareVersion(projectDevice, out build, out revision,
                out revisionTest);

            // A null version means the drive could not be read, and callers get null rather than a
            // partial version.
            if (dvsVersion == null)
                return null;
            return new Online_Services.DeviceTypeVersion(dvsVersion, build, revision, revisionTest);
        }

        public IDeviceTypeVersion GetOnlineFirmwareVersion(ICTDeviceAddress address)
        {
            int build, revision, revisionTest;
            var dvsVersion = FirmwareHelper.ReadTargetVersion(address, out build, out revision, out revisionTest);

            if (dvsVersion == null)
                return null;
            return new Online_Services.DeviceTypeVersion(dvsVersion, build, revision, revisionTest);
        }

        public bool IsCompatibleFirmwareVersion(IDeviceObject projectDevice, out IDeviceTypeVersion dupVersionInfo)
        {
            // The out value is null whenever the online version could not be read, and the result
            // is then false.
            dupVersionInfo = null;
            IDeviceTypeVersion version = GetOnlineFirmwareVersion(projectDevice);
            if (version != null)
            {
                dupVersionInfo = version;
                // The check passes when the online version is at least the minimum for the project
                // device; an equal version passes.
                return version.DeviceVersion.Version >=
                       FirmwareHelper.GetMinimumFirmwareVersion(projectDevice);
            }
            return false;
        }

        /// <summary>
        /// Returns the hardware device requirement with respect to the online value
        /// Only checks if the product ID equals 0 i.e. a GT8 (currently only GT8s go HW V2)
        /// </summary>
        public bool IsCompatibleHardwareVersion(
                                IDeviceObject projectDevice,
                                out bool identified,
                                out bool onlineChecked,
                                out HardwareIdentifier hwIdent
                                )
        {
            onlineChecked = identified = false;
            hwIdent = HardwareIdentifier.NotChecked;

            CTDeviceIdentification idInfo =
                            DeviceHelper
                            .DeviceInterpreter
                            ?.GetCTDeviceIdentifcationInfo(projectDevice.DeviceInfo);

            if (idInfo != null)
            {
                identified = true;
                // Only devices with ProductId 0 are checked online; every other identified product
                // passes without contacting the drive.
                if (idInfo?.ProductId != 0)
                    return true;

                // Without a CT device address the online check is skipped, and the device is
                // reported as compatible with onlineChecked left false.
                if (projectDevice.CommunicationSettings.Address is ICTDeviceAddress ctDA)
                {
                    bool fullV2Device = (idInfo?.HardwareRevision == 2) ? true : false;

                    hwIdent = this.GetHardwareVersion(ctDA,
                                                        (idInfo?.DerivativeId == 9) ? true : false,
                                                        (idInfo?.ProductId == 0) ? true : false);
                    // Only Unknown, meaning no comms user or no valid response, counts as not
                    // checked; UnknownVersion values count as checked.
                    onlineChecked = (hwIdent == HardwareIdentifier.Unknown) ? false : true;
                    if (!onlineChecked)
                        return false;

                    // Fails when the online hardware generation differs from the one the project
                    // device declares, in either direction.
                    if ((hwIdent.HWV2() && !fullV2Device) || (!hwIdent.HWV2() && fullV2Device))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the comms power type to determine is we are in HW V2 mode. Returns 2 in
        /// HW V2 mode and 1 otherwise. Only works for ECMP protocols
        /// </summary>
        public int? GetHardwareRevisionRequired(Protocol protocol, CommsAddress address, bool isElevator, bool isGT8, out HardwareIdentifier hwIdent)
        {
            hwIdent = this.GetHardwareVersion(protocol, address, isElevator, isGT8);
            // The HWV2 test is either true or false, so this method returns 2 or 1 and never
            // reaches the null return.
            if (hwIdent.HWV2())
                return 2;
            if (!hwIdent.HWV2())
                return 1;
            return null;
        }

        /// <summary>
        /// Reads the hardware version for the drive
        /// </summary>
        public HardwareIdentifier GetHardwareVersion(ICTDeviceAddress address, bool isElevator, bool isGT8)
        {
            return this.GetHardwareVersion(address.CreateCommsProtocol(), address.CreateCommsAddress(), isElevator, isGT8);
        }

        /// <summary>
        /// Reads the hardware version for the drive
        /// </summary>
        public HardwareIdentifier GetHardwareVersion(Protocol protocol, CommsAddress address, bool isElevator, bool isGT8)
        {
            // Unknown is returned unchanged whenever the read fails at any step, which callers
            // treat as "not checked online".
            HardwareIdentifier hwIdent = HardwareIdentifier.Unknown;
            using (PollingCommsUser user = CommsHelper.NewPollingCommsUser(protocol))
            {
                if (user == null)
                    return hwIdent;

                //Read the comms option
                if (isElevator)
                    user.Read(address, 11, 79);
                else
                    user.Read(address, 11, 67);

                // This blocks while pumping UI events until a response arrives.
                if (CommsHelper.WaitForResponse(user, out object responseData) ==
                                T_RESPONSE_STATUS.STATUS_OK)
                {
                    if (responseData is ECMPReadResponse ecmpResponse)
                    {
                        ParameterValueAndStatus comValue = ecmpResponse.ParameterValues?.FirstOrDefault();

                        if (comValue != null)
                        {
                            if (comValue.Value?.UINTData is uint val)
                            {
                                // The whole comms option value is used, so the cases 11, 14 and 17
                                // below can match.
                                var hwVerId = val;

                                //Model        HW V2        HW V1
                                //------      ------       ------
                                //UNIDRIVE    0            1
                                //GT2         0.0          1.0
                                //GT4         2.0          1.3
                                //GT6         3.0          1.3
                                //GT8         4.0          1.3     H0 - Power board issue
                                //                         1.5     H1 - DC comms power issue
                                //                         1.6     H2 - Link issue
                                //                         x       H3 - Power fault0
                                //                         x       H4 - 480V
                                //                         x       H5 - Unknown

                                //Fault codes (MLP4 hardware)
                                //HW Version  Comms Options  Products      Fault code
                                //==========  =============  ============  ==========
                                //1.3         2              GT4,GT6,GT8   1
                                //1.3                        GT4,GT6       3
                                //1.3         6              GT8           4
                                //1.5         5              GT2,GT4,GT6   7
                                //1.5                        GT8           8
                                //1.6         11             GT2,GT4,GT6   0.5
                                //1.6         14             GT8           1.4
                                //All         17             ALL           0.0

                                switch (hwVerId)
                                {
                                    case 2:
                                    case 3:
                                        hwIdent = HardwareIdentifier.V1V01;
                                        break;
                                    case 4:
                                        hwIdent = HardwareIdentifier.V1V13;
                                        break;
                                    case 5:
                                    case 7:
                                        hwIdent = HardwareIdentifier.V1V15;
                                        break;
                                    case 6:
                                    case 8:
                                        hwIdent = HardwareIdentifier.V1V16;
                                        break;
                                    case 11:
                                    case 14:
                                    case 17:
                                        hwIdent = HardwareIdentifier.V2;
                                        break;
                                    default:
                                        hwIdent = HardwareIdentifier.UnknownVersion;
                                        break;
                                }
                                //GT8 can be setup to run in HW1 mode if so configured
                                if (isGT8)
                                {
                                    // For a GT8, a value outside 2 to 8 replaces the mapped value;
                                    // for example, 0 gives UnknownVersionLT5 and 9 gives
                                    // UnknownVersionGT5.
                                    if (hwVerId < 2 || hwVerId > 8) // Not currently released past this value
                                        // UNKVersion as the criteria to be HW v1 wouldn't match
                                        hwIdent = hwVerId < 5 ? HardwareIdentifier.UnknownVersionLT5 : HardwareIdentifier.UnknownVersionGT5;
                                    // we can build for any device (check this both types of UNKV)
                                }
                            }
                        }
                    }
                }
            }
            return hwIdent;
        }
    }
}
