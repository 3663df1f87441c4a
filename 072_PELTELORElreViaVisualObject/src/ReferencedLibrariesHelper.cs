/*
 * Collects the library projects referenced by one application together with those of the global
 * scope, which is represented by Guid.Empty. Initialize first indexes every open project by its
 * Id, ignoring case. It then picks one of two nested strategies by compiler version, and both
 * strategies resolve library names through that index owned by the outer helper. The newer
 * strategy merges flat name lists from a cache. The older one walks precompile contexts
 * recursively and resolves placeholders through the device identification of the application's
 * target. AllLibraryProjects reads the strategy built in Initialize, so Initialize must be called
 * first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.VisualObject;

using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Helper class that determines the library projects referenced by an application and the global scope.
    /// </summary>
    [TypeGuid("{1FC3F153-5BE3-4d1f-B60B-EDCCC30E4745}")]  
    public class ReferencedLibrariesHelper 
        : 
        IReferencedLibrariesSearcher
    {

        #region Private fields
        /// <summary>
        /// Strategy created in Initialize; null before that call, which the Debug.Assert in
        /// AllLibraryProjects checks.
        /// </summary>
        private ILibReferenceImplementation _impl;
        /// <summary>
        /// Index from project Id to project, ignoring case, so library names match regardless of
        /// casing; nothing clears it, so repeated Initialize calls keep earlier entries.
        /// </summary>
        private Dictionary<string, IProject> _dictAllLibraries = new Dictionary<string, IProject>(StringComparer.OrdinalIgnoreCase);
        #endregion

        public ReferencedLibrariesHelper()
            : base()
        {
        }

        /// <summary>
        /// Fills the project index before creating the strategy, because both strategy constructors
        /// compute their whole result immediately from it; with the order reversed they would find
        /// no libraries.
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdApp)
        {
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                // Projects with an empty Id are skipped, and for duplicate Ids the first project
                // enumerated is kept.
                if (String.IsNullOrEmpty(project.Id) == false && !_dictAllLibraries.ContainsKey(project.Id))
                {
                    _dictAllLibraries.Add(project.Id, project);
                }
            }

            if (CompilerVersions.GE_V34)
            {
                _impl = new LibReferenceImplementationRecent(iProjectHandle, gdApp, this);
            }
            else
            {
                _impl = new LibReferenceImplementation3320(iProjectHandle, gdApp, this);
            }
        }
       
        /// <summary>
        /// list of all library projects, that are referenced by application and global type
        /// </summary>
        /// <value>all library projects, that are referenced by application and global type</value>
        /// <remarks>see IReferencedLibrariesSearcher</remarks>
        /// <example>see IReferencedLibrariesSearcher</example>
        public IProject[] AllLibraryProjects
        {
            get
            {
                // The strategy's collection is copied into a new array on every read, so changing
                // the returned array never alters the stored result.
                System.Diagnostics.Debug.Assert(_impl != null);
                ICollection<IProject> coll = _impl.AllLibraryProjects;
                IProject[] tpResult = new IProject[coll.Count];
                coll.CopyTo(tpResult, 0);
                return tpResult;
            }
        }

        #region Nested classes

        // ELREVIA V3.4 and later
        private class LibReferenceImplementationRecent : ILibReferenceImplementation
        {
            private ReferencedLibrariesHelper _parent;
            private ICollection<IProject> _result;

            /// <summary>
            /// Computes the result once, here: application and global-scope references are merged,
            /// duplicates are removed ignoring case, the names are sorted, and each name is mapped
            /// to a loaded project.
            /// </summary>
            public LibReferenceImplementationRecent(int iProjectHandle, Guid gdApp, ReferencedLibrariesHelper parent)
            {
                System.Diagnostics.Debug.Assert(parent != null);
                System.Diagnostics.Debug.Assert(parent._dictAllLibraries != null);

                _parent = parent;

                string[] explicit_refs = LibraryReferencesCache.Singleton.GetReferencedLibraries(iProjectHandle, gdApp);
                string[] implicit_refs = LibraryReferencesCache.Singleton.GetReferencedLibraries(iProjectHandle, Guid.Empty);
                // Used only as a case-insensitive set; the values are never read. Example:
                // explicit {"B","a"} and implicit {"A"} leave keys "B" and "a", sorted to "a","B".
                Dictionary<string, object> interim = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (string cst in explicit_refs)
                    interim[cst] = null;
                foreach (string cst in implicit_refs)
                    interim[cst] = null;
                List<string> library_names = new List<string>(interim.Keys);
                library_names.Sort();

                List<IProject> result = new List<IProject>();
                // Names with no matching open project are dropped silently, so the result can be
                // shorter than the merged name list.
                foreach (string name in library_names)
                {
                    IProject project;
                    if (_parent._dictAllLibraries.TryGetValue(name, out project))
                    {
                        result.Add(project);
                    }
                }
                _result = result;
            }

            public ICollection<IProject> AllLibraryProjects        
            { 
                get {return _result;} 
            }
        }

        // ELREVIA V3.3.20
        private class LibReferenceImplementation3320 : ILibReferenceImplementation
        {
            private IDeviceIdentification _deviceId;
            private ReferencedLibrariesHelper _parent;

            private Dictionary<string, IPreCompileContext> _dictAllPreComs = new Dictionary<string, IPreCompileContext>();
            private List<IProject> _allLibraries = new List<IProject>();

            /// <summary>
            /// Everything is computed here: the device identification of the application's target,
            /// an index of precompile contexts by library path, and then a recursive walk starting
            /// from the application context and continuing with the global context.
            /// </summary>
            public LibReferenceImplementation3320(int iProjectHandle, Guid gdApp, ReferencedLibrariesHelper parent)
            {
                System.Diagnostics.Debug.Assert(parent != null);
                System.Diagnostics.Debug.Assert(parent._dictAllLibraries != null);

                _parent = parent;

                // With an empty application guid no device is searched, _deviceId stays null, and
                // all placeholders are skipped later.
                if (gdApp != Guid.Empty)
                {
                    // we need to get the DeviceObject which is connected to prog, because only from it we get the DeviceIdentification
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApp);
                    // Climbs the parent chain until a device object or the root is reached; if the
                    // root is not a device, _deviceId stays null.
                    while (!typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) &&
                            mos.ParentObjectGuid != Guid.Empty)
                    {
                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, mos.ParentObjectGuid);
                    }

                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    {
                        IDeviceObject d = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
                        IDeviceObject5 d5 = d as IDeviceObject5;

                        // The non-simulation identification is used when the device offers it, so
                        // placeholders resolve for the real target.
                        if (d5 != null)
                        {
                            _deviceId = d5.DeviceIdentificationNoSimulation;
                        }
                        else
                        {
                            _deviceId = d.DeviceIdentification;
                        }
                    }
                }

                foreach (IPreCompileContext pcc in APEnvironment.LanguageModelMgr.AllPreCompileContexts(
                    false, // false => different access right
                    true)) // true => order by project
                {
                    // Contexts without a library path are ignored and the first context per path
                    // is kept; unlike the project index, this dictionary compares keys
                    // case-sensitively.
                    if (String.IsNullOrEmpty(pcc.LibraryPath) == false && !_dictAllPreComs.ContainsKey(pcc.LibraryPath))
                    {
                        _dictAllPreComs.Add(pcc.LibraryPath, pcc);
                    }
                }

                IPreCompileContext pccApp = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp);
                IPreCompileContext pccGlobal = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);

                // The application is handled first, so its libraries come before global ones in
                // the list; a context that is not IPreCompileContext4 arrives as null and is
                // skipped.
                AddLibraryProjects(pccApp as IPreCompileContext4);
                AddLibraryProjects(pccGlobal as IPreCompileContext4);
            }

            public ICollection<IProject> AllLibraryProjects
            {
                get { return _allLibraries; }
            }

            /// <summary>
            /// recursive
            /// </summary>
            /// <param name="pcc4"></param>
            private void AddLibraryProjects(IPreCompileContext4 pcc4)
            {
                if (pcc4 == null)
                {
                    return;
                }

                IPrecompileLibInfo[] libInfos = pcc4.ReferencedLibraries;
                ILibraryPlaceholder[] placeholders = pcc4.ReferencedPlaceholders;
                // first handle all libraries;
                foreach (IPrecompileLibInfo pcli in libInfos)
                {
                    IProject project;
                    // The Contains check stops endless recursion on cyclic references and prevents
                    // duplicates: a library is descended into only when it is first added.
                    if (_parent._dictAllLibraries.TryGetValue(pcli.Identification, out project) &&
                        !_allLibraries.Contains(project))
                    {
                        _allLibraries.Add(project);
                        IPreCompileContext referencedPcc;
                        // The library Identification is looked up among keys that were built from
                        // LibraryPath values; without a match, the library is still listed but its
                        // own references are not followed.
                        if (_dictAllPreComs.TryGetValue(pcli.Identification, out referencedPcc))
                        {
                            // call recursively
                            AddLibraryProjects(referencedPcc as IPreCompileContext4);
                        }
                    }
                }

                // handle all placeholders
                foreach (ILibraryPlaceholder plcHoldr in placeholders)
                {
                    ILibraryPlaceholderResolution resolution = APEnvironment.TryCreateLibraryPlaceholderResolution(plcHoldr.Resolver);
                    // A placeholder is resolved only when its resolver can be created and a device
                    // identification is known; otherwise it contributes nothing.
                    if (resolution != null && _deviceId != null)
                    {
                        string warningMsg;
                        string tpId = resolution.ResolvePlaceholder(
                            APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(_deviceId),
                            plcHoldr.Name, plcHoldr.DefaultLibraryId, out warningMsg);

                        IProject project;
                        if (!String.IsNullOrEmpty(tpId) &&
                            _parent._dictAllLibraries.TryGetValue(tpId.ToLowerInvariant(), out project) &&
                            !_allLibraries.Contains(project))
                        {
                            _allLibraries.Add(project);
                            IPreCompileContext referencedPcc;
                            // Recursion uses the resolved id exactly as returned, against the
                            // case-sensitive context index.
                            if (_dictAllPreComs.TryGetValue(tpId, out referencedPcc))
                            {
                                // call recursively
                                AddLibraryProjects(referencedPcc as IPreCompileContext4);
                            }
                        }
                    }
                }
            }
        }

        #endregion Nested classes

        #region Nested interfaces
        /// <summary>
        /// Common shape of both strategies, so Initialize can choose one by version and
        /// AllLibraryProjects stays unaware of which one is used.
        /// </summary>
        private interface ILibReferenceImplementation
        {
            /// <summary>
            /// returns a collection of referenced projects
            /// </summary>
            ICollection<IProject> AllLibraryProjects
            {
                get;
            }
        }

        #endregion Nested interfaces

    }   

}
