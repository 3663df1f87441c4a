/*
 * Stores two user settings, the last chosen implementation factory GUID and the last selected
 * device ID, under a fixed subkey of the user option root. Every access resolves the key again
 * through OptionKey. Each getter returns a fallback, Guid.Empty or DefaultDeviceId, when the value
 * is missing or holds another type.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    internal static class OptionsHelper
    {
        private const string ImplementaionObjectFactorySettingName = "ImplementationObjectFactory";
        private const string UserOptionsSubKey = "{6C6439A4-07F0-4515-97AC-B87346B08ACF}";
        private const string LastSelectedDeviceSettingName = "LastSelectedDevice";
        internal const string DefaultDeviceId = "1060 0010";

        /// <summary>
        /// Option root under which the user options are stored.
        /// </summary>
        private const OptionRoot UserOptionRoot = (OptionRoot)4;

        public static Guid ImplementationObjectFactory
        {
            get
            {
                // HasValue also checks the stored type, so a value of another type yields
                // Guid.Empty instead of a failing cast.
                if (OptionKey.HasValue(ImplementaionObjectFactorySettingName, typeof(Guid)))
                {
                    return (Guid)OptionKey[ImplementaionObjectFactorySettingName];
                }
                return Guid.Empty;
            }
            set
            {
                OptionKey[ImplementaionObjectFactorySettingName] = value;
            }
        }

        public static string LastSelectedDeviceId
        {
            get
            {
                if (OptionKey.HasValue(LastSelectedDeviceSettingName, typeof(string)))
                {
                    return (string)OptionKey[LastSelectedDeviceSettingName];
                }
                // Returned when no string has been stored yet, for example before the first device
                // choice.
                return DefaultDeviceId;
            }
            set
            {
                OptionKey[LastSelectedDeviceSettingName] = value;
            }
        }

        /// <summary>
        /// Resolved again on each property access, so every read and write goes straight to the
        /// option storage.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return SystemInstances
                    .OptionStorage
                    .GetRootKey(UserOptionRoot).CreateSubKey(UserOptionsSubKey);
            }
        }
    }
}
