using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal class IDInfo
    {
        public readonly TargetIdentification TargetIdent;
        /// <summary>
        /// This is null or blank when the device setting could not be read; HasIDSetting checks for
        /// that.
        /// </summary>
        public string IdentificationSettingContents;

        public IDInfo(TargetIdentification targetIdent)
        {
            TargetIdent = targetIdent;
        }

        public string SerialNumber => TargetIdent?.SerialNumber;

        /// <summary>Means we have a SN field and it has a value</summary>
        public bool HasSerialNumber => !String.IsNullOrWhiteSpace(TargetIdent?.SerialNumber);

        /// <summary>Means we did manage to query the device for the IdSetting, and it has a value</summary>
        public bool HasIDSetting => !string.IsNullOrWhiteSpace(IdentificationSettingContents);

        /// <summary>Means we have both an SN field and an IDSetting, and they are not equal</summary>
        public bool HasSerialAndSettingConflict => HasSerialNumber && HasIDSetting && (SerialNumber != IdentificationSettingContents);

        /// <summary>Means the underlying device tested returned neither serial nor setting, so it doesn't support this feature or doesn't have an ID </summary>
        public bool HasNeitherSerialNorSetting => !HasSerialNumber && !HasIDSetting;
    }
}
