/*
 * Reads, writes and deletes a device identification value stored under the SerialNumber key of the
 * SysTarget configuration component. GetIdInfo combines the device's target identification with
 * that stored value into an IDInfo, and FormatHumanReadable renders the result as localized lines.
 * GetIdInfo and SetZaldetorIdSetting first call EnsureDeviceConnectedAndPrimaryThread;
 * DeleteZaldetorIdSetting does not.
 */
using System;
using System.Text;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
	static class IdSettingHelper
	{
        public static string ID_SETTING_COMPONENT => "SysTarget";

        public static string ID_SETTING_KEY => "SerialNumber";


        internal static string FormatHumanReadable(this IDInfo info)
        {
            // Show the data we collected, but from a UI point of view, not by revealing variable names.

            TargetIdentification targetId = info.TargetIdent;
            var sb = new StringBuilder();

            // First block: node name, then target type, ID and version, then name, vendor and,
            // when present, runtime core version.
            sb.AppendLine(string.Format(Resources.FormatIdInfoNodeName, targetId.NodeName));
            sb.AppendLine(string.Format(Resources.FormatIdInfoTargetInfo, targetId.Type, targetId.TargetID,targetId.Version));
            sb.AppendLine(string.Format(Resources.FormatIdInfoTargetName, targetId.Name));
            sb.AppendLine(string.Format(Resources.FormatIdInfoVendor, targetId.Vendor));
            if (targetId.RuntimeCoreVersion != null)
                sb.AppendLine(string.Format(Resources.FormatIdInfoCoreVersion, targetId.RuntimeCoreVersion));
            sb.AppendLine();

            // The serial number and the stored ID setting are each shown only when non-blank, as
            // tested by IDInfo.
            if (info.HasSerialNumber)
                sb.AppendLine(string.Format(Resources.FormatIdInfoSerialNUmber, info.SerialNumber));
            if (info.HasIDSetting)
                sb.AppendLine(string.Format(Resources.FormatIdInfoIdSetting, info.IdentificationSettingContents));
            sb.AppendLine();

            // The following appears to be less interesting debug info
            if (targetId.Flags != TargetIdentFlags.None)
                sb.AppendLine(string.Format(Resources.FormatIdInfoTargetFlags, targetId.Flags));
            // Like the flags above, the channel count and the address/netmask pairs are left out
            // when they are zero or null.
            if (targetId.NumChannels != 0)
                sb.AppendLine(string.Format(Resources.FormatIdInfoNumChannels, targetId.NumChannels));
            if (targetId.IPAddresses != null)
                foreach (var ipNet in targetId.IPAddresses)
                    sb.AppendLine(string.Format(Resources.FormatIdInfoIpAddressNetMask, ipNet.Address, ipNet.NetMask));

            return sb.ToString();
        }

        internal static string CreateNewZaldetorIdentification()
        {
            // Delegates to the shared serial-number helper, so generated IDs follow its format.
            return SerialNumberHelper.CreateNewZaldetorIdentification();
        }

        internal static IDInfo GetIdInfo(this IOnlineDevice5 device)
        {
            TargetIdentHelper.EnsureDeviceConnectedAndPrimaryThread(device);

            // The setting is read after the target ident; a blank result leaves HasIDSetting
            // false.
            var idInfo = new IDInfo(TargetIdentHelper.GetTargetIdent(device));
            idInfo.IdentificationSettingContents = TryToReadZaldetorIdSetting(device);
            return idInfo;
        }

		private static string TryToReadZaldetorIdSetting(IOnlineDevice5 device)
		{
            return ConfigHandler.ReadConfigString(device, ID_SETTING_COMPONENT, ID_SETTING_KEY);
        }

        internal static void DeleteZaldetorIdSetting(this IOnlineDevice5 device)
        {
            ConfigHandler.RemoveConfigString(device, ID_SETTING_COMPONENT, ID_SETTING_KEY);
        }

        /// <summary> Write the given newZaldetorId or generate a new one if newZaldetorId == null</summary>
        /// <param name="device"></param>
        /// <param name="newZaldetorId">May be null</param>
        internal static void SetZaldetorIdSetting(this IOnlineDevice5 device, string newZaldetorId = null)
        {
            TargetIdentHelper.EnsureDeviceConnectedAndPrimaryThread(device);
            // A null ID is replaced by a freshly generated one, and a supplied ID is trimmed, so
            // surrounding spaces never reach the device.
            if (newZaldetorId == null)
            {
                newZaldetorId = CreateNewZaldetorIdentification();
            }
            else
            {
                newZaldetorId = newZaldetorId.Trim();
            }

            // Generated and supplied IDs pass the same validity check; a rejected ID throws with
            // the reason, and nothing is written.
            if (!SerialNumberHelper.IsValidSerialNumber(newZaldetorId, out string reason))
                throw new ArgumentOutOfRangeException(nameof(newZaldetorId), reason);
            
            ConfigHandler.WriteConfigString(device, ID_SETTING_COMPONENT, ID_SETTING_KEY, newZaldetorId);
        }
    }
}
