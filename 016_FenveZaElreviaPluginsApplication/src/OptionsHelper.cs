namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using _3S.ElreVia.Core.Options;
    using static _3S.ElreVia.Core.SystemInstances;

    using System;

    /// <summary>
    /// Store user preferences.
    /// </summary>
    static class OptionsHelper
    {
        /// <summary>
        /// Path to setting sub key when storing the selected ImplementationObjectFactory.
        /// </summary>
        const string ImplementaionObjectFactorySettingName = "ImplementationObjectFactory";

        /// <summary>
        /// Path to user options sub key.
        /// </summary>
        const string UserOptionsSubKey = "{6C6439A4-07F0-4515-97AC-B87346B08ACF}";

        /// <summary>
        /// Store and query the quering selected implementation object factory.
        /// 
        /// This can be empty when no pou is selected.
        /// </summary>
        public static Guid ImplementationObjectFactory
        {
            // Returns Guid.Empty when nothing is stored or the stored value is not a Guid, which
            // callers read as no preference.
            get
            {
                return OptionKey.HasValue(ImplementaionObjectFactorySettingName, typeof(Guid))
                    ? (Guid)OptionKey[ImplementaionObjectFactorySettingName]
                    : Guid.Empty;
            }
            set
            {
                OptionKey[ImplementaionObjectFactorySettingName] = value;
            }
        }

        /// <summary>
        /// Access to user options sub key.
        /// </summary>
        static IOptionKey OptionKey
        {
            get
            {
                // CreateSubKey opens the user subkey, creating it on first access, so reads and
                // writes never find it missing.
                return OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(UserOptionsSubKey);
            }
        }
    }
}
