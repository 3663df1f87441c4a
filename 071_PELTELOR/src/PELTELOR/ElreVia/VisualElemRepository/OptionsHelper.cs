/*
 * Reads and writes visualization repository settings in the option storage under one shared
 * sub-key. Repository sources live under the current-machine root, and HTML5 control references
 * under the project root. Each access reopens the sub-key through CreateSubKey instead of caching
 * it.
 */
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Helper functions for option storage.
    /// </summary>
    public abstract class OptionsHelper
    {
        /// <summary>
        /// Sub-key name used under both the machine root and the project root.
        /// </summary>
        internal const string SUB_KEY = "{B6FEF690-1BC4-498E-A213-4CD8FE008BF3}";
        private const string REPOSITORY_SOURCES = "RepositorySources2";
        private const string HTML5CONTROLREFERENCES_SUBKEY = "Html5ControlReferences";

        #region Repository Sources

        /// <summary>
        /// Helper function to load the repository sources from option storage.
        /// </summary>
        /// <returns>List of repository sources if there are any.</returns>
        public static RepositorySourceCollection LoadRepositorySources()
        {
            // Returns null when no value of type RepositorySourceCollection is stored, so callers
            // must handle a missing list.
            if (MachineRootKey.HasValue(REPOSITORY_SOURCES, typeof(RepositorySourceCollection)))
                return (RepositorySourceCollection)MachineRootKey[REPOSITORY_SOURCES];
            return null;
        }

        /// <summary>
        /// Helper function to store the repository sources back to the option storage.
        /// </summary>
        /// <param name="sources">Sources to store.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static void StoreRepositorySources(RepositorySourceCollection sources)
        {
            MachineRootKey[REPOSITORY_SOURCES] = sources;
        }

        private static IOptionKey MachineRootKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine).CreateSubKey(SUB_KEY);
            }
        }
        #endregion Repository Sources

        internal static IHtml5ControlReferences Html5ControlReferences
        {
            get
            {
                IHtml5ControlReferences retVal = null;
                // The stored value must have the concrete Html5ControlReferences type. In every
                // other case, including no value at all, a newly constructed
                // Html5ControlReferences is returned, so the getter never yields null.
                if (ProjectRootKey.HasValue(HTML5CONTROLREFERENCES_SUBKEY, typeof(Html5ControlReferences)))
                    retVal = ProjectRootKey[HTML5CONTROLREFERENCES_SUBKEY] as IHtml5ControlReferences;
                return retVal ?? new Html5ControlReferences();
            }
            // This writes into the project option root only. ProjectOptionsModifyHelper is what
            // serializes that root into the workspace object when it is disposed.
            set { ProjectRootKey[HTML5CONTROLREFERENCES_SUBKEY] = value; }
        }

        private static IOptionKey ProjectRootKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
            }
        }
    }
}
