using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region class LibraryErrors
    /// <summary>
    /// Helps to keep track of all errors that may happen during resolving internal
    /// library dependencies
    /// </summary>
    internal class LibraryErrors
    {
        private readonly List<string> _lstMissingLibs = new List<string>();
        private readonly List<string> _lstUnresolvedPlaceholders = new List<string>();

        public void AddMissingLibrary(string stLibName)
        {
            Debug.Assert(stLibName != null, "stLibName != null");
            
            if (!_lstMissingLibs.Contains(stLibName))
                _lstMissingLibs.Add(stLibName);
        }

        /// <summary>
        /// Only the part before the first '#' is recorded; leading '#' characters are skipped by
        /// RemoveEmptyEntries, e.g. "#Lib#guid" and "Lib#guid" both give "Lib". An input made only
        /// of '#' characters throws IndexOutOfRangeException.
        /// </summary>
        public void AddUnresolvedLibrary(string stLibPlaceholder)
        {
            Debug.Assert(stLibPlaceholder != null, "stLibPlaceholder != null");
            
            string stLibName = stLibPlaceholder.Split(new char[]{'#'}, StringSplitOptions.RemoveEmptyEntries)[0];    // split faster than regex
            if (!_lstUnresolvedPlaceholders.Contains(stLibName))
                _lstUnresolvedPlaceholders.Add(stLibName);
        }

        /// <summary>
        /// Throws LibrariesNotInstalledException and LibraryPlaceholdersNotResolvedException
        /// if errors are registered.
        /// </summary>
        /// <exception cref="LibrariesNotInstalledException">At least one needed library is not installed.</exception>
        /// <exception cref="LibraryPlaceholdersNotResolvedException">One ore more library placeholders could not be resolved.</exception>
        internal void ThrowIfError()
        {
            if (_lstMissingLibs.Count > 1)    // more than one library are missing
            {
                var stBullet = "  • ";
                    // spaces are needed to avoid problems when resource file is not available!
                throw new LibrariesNotInstalledException(stBullet + string.Join(Environment.NewLine + stBullet, _lstMissingLibs.ToArray()));
            }
            if (_lstMissingLibs.Count > 0)  // single library is missing
            {
                throw new LibraryNotInstalledException(_lstMissingLibs[0]);
            }

            if (_lstUnresolvedPlaceholders.Count > 1) // libraries don't conform to current device
            {
                var stBullet = "  • ";
                    // spaces are needed to avoid problems when resource file is not available!
                throw new LibraryPlaceholdersNotResolvedException(stBullet + string.Join(Environment.NewLine + stBullet, _lstUnresolvedPlaceholders.ToArray()));
            }
            if (_lstUnresolvedPlaceholders.Count > 0) // single library doesn't conform to current device
                throw new LibraryPlaceholdersNotResolvedException(_lstUnresolvedPlaceholders[0]);

        }


    }
    #endregion LibraryErrors
}
