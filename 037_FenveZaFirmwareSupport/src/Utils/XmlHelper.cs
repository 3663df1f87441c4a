using System.Xml;
using _3S.ElreVia.DeviceObject;
using FenveZa.FirmwareSupport.Actions;
using FenveZa.FirmwareSupport.Actions.Multiple;
using FenveZa.FirmwareSupport.Info;

namespace FenveZa.FirmwareSupport.Utils
{
    /// <summary>
    /// Reads the firmware element of a device's custom device data:
    /// &lt;Firmware supportUpgrading="true"&gt;&lt;action name="updatefirmware" …&gt;…&lt;/action&gt;&lt;/Firmware&gt;,
    /// the update being the tree of its "action" nodes.
    /// </summary>
    public static class XmlHelper
    {
        public const string FIRMWARE_ELEMENT = "Firmware";

        /// <summary>The attribute's value; null where the node has no such attribute.</summary>
        public static string GetAttributeValue(XmlNode node, string name)
        {
            return node?.Attributes?[name]?.Value;
        }

        /// <summary>Whether the device's firmware can be upgraded; no update is built.</summary>
        public static FirmwareInfo GetBasicFirmwareNode(XmlNode firmwareNode, IDeviceObject device)
        {
            bool.TryParse(GetAttributeValue(firmwareNode, "supportUpgrading"), out bool supportUpgrading);
            return new FirmwareInfo(device, supportUpgrading, null);
        }

        /// <summary>
        /// As GetBasicFirmwareNode, with the update built from the firmware element's "action" node
        /// for the device (null where it has none).
        /// </summary>
        public static FirmwareInfo GetDetailedFirmwareNode(XmlNode firmwareNode, IDeviceObject device)
        {
            FirmwareInfo basic = GetBasicFirmwareNode(firmwareNode, device);
            XmlNode actionNode = firmwareNode.SelectSingleNode("action");
            FirmwareUpdateAction update = actionNode == null ? null : BaseAction.BuildAction<FirmwareUpdateAction>(actionNode);
            update?.SetDeviceObject(device);
            return new FirmwareInfo(device, basic.SupportUpgrading, update);
        }
    }
}
