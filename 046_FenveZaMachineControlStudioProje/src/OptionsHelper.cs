/*
 * Reads, and creates on demand, the plugin option holding the list of new-project locations.
 */
using System.Collections;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    internal static class OptionsHelper
    {
        /// <summary>
        /// Looks up or creates the sub key under the plugin root on every access instead of caching
        /// it.
        /// </summary>
        public static IOptionKey OptionKey { get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Plugin).CreateSubKey(SUB_KEY); } }

        public static ArrayList NewProjectLocations
        {
            get
            {
                // Stores an empty list first when no ArrayList value exists, so the cast below
                // gets a list.
                if (!OptionKey.HasValue(NEW_PROJECT_LOCATIONS, typeof(ArrayList)))
                {
                    OptionKey[NEW_PROJECT_LOCATIONS] = new ArrayList();
                }
                return (ArrayList)OptionKey[NEW_PROJECT_LOCATIONS];
            }
        }

        private const string NEW_PROJECT_LOCATIONS = "NewProjectLocations";
        private const string SUB_KEY = @"{A45C4DEC-304A-491c-BB07-0413896AA152}";
    }
}
