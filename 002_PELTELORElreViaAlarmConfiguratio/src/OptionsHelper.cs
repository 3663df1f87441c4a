using System.Linq;
using _3S.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Reads this plugin's project-specific options.
    /// </summary>
    static class OptionsHelper
    {
        /// <summary>
        /// The option key's GUID
        /// </summary>
        private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
        private const string UNICODE_STRINGS = "UnicodeStrings";

        /// <summary>
        /// The subkey for project specific option values
        /// </summary>
        /// <remarks>
        /// If you access option values then acquire the subkey from the <see cref="IOptionStorage"/>. Do not use any constants or value types. 
        /// The reason that requires all applications to have root option keys. These root option keys are owned by applications and its plugins/provider.
        /// So the reason for defined constants for root key, sub keys and option entries is readbility and and easier maintenance.
        /// </remarks>
        private static IOptionKey  OptionKeyProject { get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY); } }

        /// <summary>
        /// This is false unless the project key holds a bool value under "UnicodeStrings".
        /// </summary>
        internal static bool UseUnicodeStrings
        {
            get
            {
                bool result = false;
                // The type check guards the cast below, because a value of another type would make
                // it throw.
                if (OptionKeyProject.HasValue(UNICODE_STRINGS, typeof(bool)))
                {
                    result = (bool)OptionKeyProject[UNICODE_STRINGS];
                }
                return result;
            }
        }
    }
}
