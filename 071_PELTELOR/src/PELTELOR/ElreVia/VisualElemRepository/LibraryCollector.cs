using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region internal class LibraryCollector

    /// <summary>
    /// Helper class to provide functions to provide a list of visualization libraries
    /// </summary>
    internal abstract class LibraryCollector
    {
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static IManagedLibrary[] CollectVisualElementLibraries(bool bOnlyRecentVersions)
        {
            return CollectVisualElementLibraries(APEnvironment.ManagedLibraryMgr.GetAllLibraries(true), bOnlyRecentVersions);
        }

        /// <summary>
        /// Keeps libraries whose project info holds the ProvidesElements value, optionally reduced
        /// to the newest version of each title and company.
        /// </summary>
        public static IManagedLibrary[] CollectVisualElementLibraries(IManagedLibrary[] libsToLoad, bool bOnlyRecentVersions)
        {
            var lstVisuLibs = new ArrayList();

            foreach (IManagedLibrary lib in libsToLoad)
            {
                if (lib.ProjectInfo.ContainsValue(LibraryProperties.ProvidesElements))
                    lstVisuLibs.Add(lib);
            }
            IManagedLibrary[] arVisuLibs = new IManagedLibrary[lstVisuLibs.Count];
            lstVisuLibs.CopyTo(arVisuLibs);

            if (bOnlyRecentVersions)
                return GetRecentLibVersions(arVisuLibs);
            return arVisuLibs;
        }

        /// <summary>
        /// Walks dependencies transitively. The table is keyed by display name, so each library is
        /// visited once and cycles end. Order of the result is not defined.
        /// </summary>
        public static IManagedLibrary[] CollectDependantLibraries(IManagedLibrary[] libsToLoad, LibraryErrors errors)
        {
            if (errors == null)
                throw new ArgumentNullException("errors");
            var htManagedLibs = new Hashtable();
            foreach (IManagedLibrary lib in libsToLoad)
            {
                CollectDependantLibrariesRec(lib, htManagedLibs, errors);
            }
            IManagedLibrary[] arManagedLibs = new IManagedLibrary[htManagedLibs.Count];
            htManagedLibs.Values.CopyTo(arManagedLibs, 0);
            return arManagedLibs;
        }

        public static IManagedLibrary[] CollectDependantLibraries(IManagedLibrary[] libsToLoad)
        {
            return CollectDependantLibraries(libsToLoad, new LibraryErrors());
        }

        #region Dependencies
        private static void CollectDependantLibrariesRec(IManagedLibrary libToAdd, Hashtable ht, LibraryErrors errors)
        {
            // already added?
            if (ht.ContainsKey(libToAdd.DisplayName))
                return;
            
            ht[libToAdd.DisplayName] = libToAdd;

            foreach (string deps in libToAdd.Dependencies)
            {
                bool bToIgnore, bUnresolved;
                string stResolution;
                // Null with bToIgnore set means an empty resolution that is skipped. Null with
                // bUnresolved means the placeholder could not be resolved. Otherwise the resolved
                // name matches no installed library.
                IManagedLibrary lib = LibraryFromDependency(deps, out bToIgnore, out bUnresolved, out stResolution);
                if (lib != null)
                {
                    CollectDependantLibrariesRec(lib, ht, errors);
                }
                else if(!bToIgnore)
                {
                    if (bUnresolved)
                        errors.AddUnresolvedLibrary(deps);
                    else
                        errors.AddMissingLibrary(stResolution);
                }
            }
        }

        private static IManagedLibrary LibraryFromDependency(string stDep, out bool bToIgnore, out bool bUnresolved, out string stResolution)
        {
            System.Diagnostics.Debug.Assert(stDep != null);
            
            stDep = LibraryDisplayNameFromDependency(stDep);
            bToIgnore = false;
            bUnresolved = true;
            stResolution = null;
            
            if (stDep == null) return null;
            if (stDep == string.Empty) 
            {
                bToIgnore = true;   // nothing to do
                return null;
            }
            
            stResolution = stDep;
            bUnresolved = false;
            return Utilities.FindLibraryByDisplayName(stDep);
        }

        /// <summary>
        /// A dependency not starting with '#' is used as display name unchanged. "#name#guid" is
        /// resolved by the resolver with that GUID; a GUID that is not valid throws
        /// FormatException, and an unknown resolver yields null. "#name" alone uses the conversion
        /// device settings and throws when that device is absent.
        /// </summary>
        internal static string LibraryDisplayNameFromDependency(string stDep)
        {
            System.Diagnostics.Debug.Assert(stDep != null);    // should not happend - in any case, we check further below
            
            if (stDep.StartsWith("#"))
            {
                var arPlaceholder = stDep.Split(new char[]{'#'}, StringSplitOptions.RemoveEmptyEntries);
                if (arPlaceholder.Length >= 2)  
                {
                    var guidResolver = new Guid(arPlaceholder[1]);
                    ITargetSettings ts;
                    string stLibDisplayName;
                    // verify that we can
                    if (guidResolver != VisuLibraryResolver.Guid)
                    {
                        var resolver = APEnvironment.TryCreatePlaceholderResolution(guidResolver);
                        if (resolver != null)
                        {
                            ts = GetConversionDeviceTargetSettings();
                            return resolver.ResolvePlaceholder(ts, arPlaceholder[0], null, out stLibDisplayName);
                        }
                        return null;
                    }
                    // The visualization resolver is called without target settings.
                    return new VisuLibraryResolver().ResolvePlaceholder(null, arPlaceholder[0], null, out stLibDisplayName);
                }
                if (arPlaceholder.Length == 1)  // there is only a placeholder inside
                {
                    var ts = GetConversionDeviceTargetSettings();
                    if (ts != null)
                    {
                        string stLibDisplayName;
                        return APEnvironment.CreatePlaceholderResolution().ResolvePlaceholder(ts, arPlaceholder[0], null, out stLibDisplayName);
                    }
                    else
                        throw new Exception("VisuCodeConverter device is not installed");
                }
                return null;
            }
            return stDep;   // because dependency is without resolution data it can be used as display name directly
        }

        private static ITargetSettings GetConversionDeviceTargetSettings()
        {
            var vcDeviceId = VisuConverterDevice.DeviceIdentification;
            if (vcDeviceId == null)
                return null;
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(vcDeviceId);
        }

        #endregion

        #region Filter only the latest versions of the same library from list of libraries
        /// <summary>
        /// Get a list of only the most recent (highest) versions of all found libraries.
        /// </summary>
        /// <param name="libs">List of all installed libraries.</param>
        /// <returns>A list containing only the most recent version of each company plus library version.</returns>
        /// <remarks>Function may go away if Elrevia allows to order by version!</remarks>
        private static IManagedLibrary[] GetRecentLibVersions(IManagedLibrary[] libs)
        {
            List<IManagedLibrary> libList = new List<IManagedLibrary>();
            libList.AddRange(libs);
            libList.Sort(CompareLibsByNameAndVersion);
            // reduce list until only the most recent versions remain: loop through and remove next version, if blocks are equal
            for (int i = 0; i < libList.Count - 1; i++)
            {
                // check block: all libraries of same block have same title and company: after sort, block is consecutively
                while (i < libList.Count - 1 && (libList[i].Company == libList[i + 1].Company && libList[i].Title == libList[i + 1].Title))
                {
                    libList.RemoveAt(i + 1);
                }
            }
            return libList.ToArray();
        }

        /// <summary>
        /// Compares two libraries by title, company and version (higher versions first).
        /// </summary>
        /// <param name="lib1">Lib 1.</param>
        /// <param name="lib2">Lib 2.</param>
        private static int CompareLibsByNameAndVersion(IManagedLibrary lib1, IManagedLibrary lib2)
        {
            int result = string.Compare(lib1.Title, lib2.Title, StringComparison.OrdinalIgnoreCase);
            if (result != 0) return result;
            result = string.Compare(lib1.Company, lib2.Company, StringComparison.OrdinalIgnoreCase);
            if (result != 0) return result;

            // if names are equal, compare versions (higher versions first!)
            if (lib1.Version < lib2.Version) return 1;
            if (lib1.Version > lib2.Version) return -1;
            return 0;
        }
        #endregion

    }
    #endregion LibraryCollector
    
}
