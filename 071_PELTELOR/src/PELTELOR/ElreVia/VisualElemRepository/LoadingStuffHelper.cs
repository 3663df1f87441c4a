/*
 * Queues visualization libraries for the primary project and later writes them into its library
 * manager object in one step. AssureLibraryLoadedWithDependencies and AssureLibraryLoaded create a
 * primary project if none exists and collect display names. FinishLoadAllProjects then finds or
 * creates the library manager object, adds every queued name and enforces the precompile contexts.
 * The three fields record what this instance created or queued, so UndoAll can unload those
 * libraries, remove a library manager object it added, or close a project it created, and then
 * reset itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using Guid = System.Guid;


namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region internal class LoadingStuffHelper

    internal class LoadingStuffHelper
    {
        /// <summary>
        /// Set by AssurePrimaryProject. When true, UndoAll closes the whole project instead of
        /// unloading libraries one by one.
        /// </summary>
        private bool _primaryProjectCreated = false;
        /// <summary>
        /// Set when AssureLibManObject adds a new library manager object, so UndoAll knows it may
        /// remove that object.
        /// </summary>
        private bool _libManCreated = false;
        /// <summary>
        /// Display names queued for FinishLoadAllProjects, which inserts them. UndoAll unloads the
        /// same names again.
        /// </summary>
        private readonly List<string> _libsToInsertIntoLibman = new List<string>();

        public void AssureLibraryLoadedWithDependencies(string stLibId, bool bPreventAutomaticProfileAssignment, LibraryPlaceholderDefinitions placeholdersToDefine, LibraryPlaceholderDefinitions placeholdersToDefineMain)
        {
            Debug.Assert(placeholdersToDefine != null, "placeholdersToDefine != null");
            
            // -1 means the main visualization library is not present as a project yet. It is
            // queued before the requested library, so it comes first in the queue and is inserted
            // first.
            if (Utilities.GetProjectById(placeholdersToDefine.MainLibDisplayName) == -1)
            {
                var libMain = Utilities.FindLibraryByDisplayName(placeholdersToDefine.MainLibDisplayName);
                if (libMain == null)
                    throw new MainLibraryNotInstalledException(placeholdersToDefine.MainLibDisplayName);
                // first we have to load the library, otherwise the VisualElements from the VisuL2 are not yet available and can't be used as they're already used in the placeholder definitions!
                // well - bad example, this won't be the case for e.g. ElreviaVisu_L4_2.
                AssureLibraryLoaded(libMain, bPreventAutomaticProfileAssignment);
            }

            if (placeholdersToDefineMain == null)
            {
                // If the caller supplies no main definitions, they are derived from the main
                // library's display name. If that also yields null, the call ends in
                // MainLibraryNoPlaceholderReplacementsException.
                placeholdersToDefineMain = LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(placeholdersToDefine.MainLibDisplayName);
            }
            if (placeholdersToDefineMain == null)
            {
                throw new MainLibraryNoPlaceholderReplacementsException(placeholdersToDefine.MainLibDisplayName);
            }
            // placeholdersToDefineMain should only contain placeholders to define which are not already defined by placeholdersToDefine -> that's why the Merge operation has to be called the other way round
            placeholdersToDefine.Merge(placeholdersToDefineMain);

            // and now, let's proceed and try to load the library
            var libToLoad = Utilities.FindLibraryByDisplayName(stLibId);
            if (libToLoad == null)
                throw new InvalidOperationException(string.Format(Strings.LibraryNotAvailable_Pattern, stLibId));

            // the placeholders to define must be defined since loading this particular library as dependant library
            using (new DuringInstallationHelper(placeholdersToDefine))
            {
                if( placeholdersToDefine != null )
                    VisuRepositoryInstallationResolver.Singleton.DefinePlaceholders(placeholdersToDefine);

                // This only queues the library while the placeholder definitions are set on the
                // resolver. Nothing is inserted into the library manager until
                // FinishLoadAllProjects.
                AssureLibraryLoaded(libToLoad, bPreventAutomaticProfileAssignment);

                var visuResolutionOfGivenMain = VisuRepositoryInstallationResolver.Singleton;
                // Failures are collected on the resolver singleton during this scope. Any one of
                // them aborts the call, and the failed placeholder resolution goes into the
                // exception.
                if (visuResolutionOfGivenMain.AnyResolutionFailed)
                    throw new MainLibraryNotSetException(visuResolutionOfGivenMain.FailedPlaceholderResolution);
            }

            // This is reached only when the using block finished without throwing, so failed
            // resolutions are cleared only on that path.
            VisuRepositoryInstallationResolver.Singleton.ResetFailedResolutions();
        }

        public void AssureLibraryLoadedWithDependencies(string stLibId, bool bPreventAutomaticProfileAssignment, LibraryPlaceholderDefinitions placeholdersToDefine)
        {
            // Passing null lets the four-argument overload derive the main library's placeholder
            // definitions itself.
            AssureLibraryLoadedWithDependencies(stLibId, bPreventAutomaticProfileAssignment, placeholdersToDefine, null);
        }

        public void AssureLibraryLoaded(IManagedLibrary lib, bool bPreventProfileAssignment)
        {
            try
            {
                // The flag is raised only for this call. It is set back to false in finally, even
                // if AssurePrimaryProject or the containment check throws.
                if (bPreventProfileAssignment)
                {
                    VisualProfileManager.Singleton.PreventAutomaticProfileAssignment = true;
                }

                AssurePrimaryProject();

                // Queueing is the only effect here. A name already referenced by the primary
                // project, or already queued, is skipped.
                if (!IsLibraryAlreadyContained(lib.DisplayName))
                    _libsToInsertIntoLibman.Add(lib.DisplayName);
            }
            finally
            {
                if (bPreventProfileAssignment)
                {
                    VisualProfileManager.Singleton.PreventAutomaticProfileAssignment = false;
                }
            }
        }

        /// <summary>
        /// Compares against libraries already referenced by the primary project, ignoring case.
        /// Names already queued by this instance also count as contained, so a library is queued
        /// at most once.
        /// </summary>
        private bool IsLibraryAlreadyContained(string displayName)
        {
            Debug.Assert(displayName != null, "displayName != null");
            // Queued names are checked first, so the library loader is asked only for names not
            // yet queued.
            if (_libsToInsertIntoLibman.Exists(n => n.Equals(displayName, StringComparison.OrdinalIgnoreCase)))
                return true;
            // The primary project must exist here. AssureLibraryLoaded calls AssurePrimaryProject
            // before this check.
            var libsRef = APEnvironment.LibraryLoader.GetReferencedLibraries(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty,
                                                                             null, null, false, false);
            foreach (var libDisplayName in libsRef)
            {
                if (libDisplayName.Equals(displayName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        internal void FinishLoadAllProjects(IProgressCallback callback = null)
        {
            // A null callback is replaced by DummyCallback, which reports nothing and never
            // aborts.
            if( callback == null )
                callback = new DummyCallback();
            
            // Libraries are inserted before the precompile contexts are enforced, so the queued
            // libraries are already in the library manager when that step runs.
            InsertLibsIntoLibman(AssureLibManObject());
            ((IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils).EnforcePresenceOfAllPreCompileContexts(callback);
        }

        private Guid AssureLibManObject()
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject");
            
            var primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var libManObjectGuid = Utilities.GetLibManObjectGuid(primaryProjectHandle);
            // A non-empty Guid means the project already has a library manager object. That object
            // is reused and not marked as created here.
            if (libManObjectGuid != Guid.Empty)
            {
                // LibMan object does already exist!
                return libManObjectGuid;
            }
            _libManCreated = true;
            var lmFactory = APEnvironment.CreateLibManObjectFactory();
            // The new object is added at the project root (parent Guid.Empty) under a fresh Guid
            // with the name "Library Manager". The Guid returned is the one InsertLibsIntoLibman
            // opens.
            return APEnvironment.ObjectMgr.AddObject(primaryProjectHandle, Guid.Empty, Guid.NewGuid(), lmFactory.Create(), "Library Manager", -1);
        }

        private void InsertLibsIntoLibman(Guid gd)
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject");
            
            IMetaObject mo = null;
            try
            {
                // Opens the library manager object for modification. The finally block hands it
                // back through SetObject even when an Add throws partway through the queue.
                mo = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, gd);
                var lmObject = (ILibManObject2)mo.Object;
                ILibManObject2 libObj = lmObject;
                foreach (var displayName in _libsToInsertIntoLibman)
                {
                    // Each queued display name becomes one managed item, in queue order, so a main
                    // library queued earlier is added before the requested library.
                    lmObject.Add( libObj.CreateManagedLibManItem(displayName,-1));
                }
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }
        }

        /// <summary>
        /// Undo all actions. All installed libraries will be unloaded. If the primary project was create by
        /// this class it will be closed.
        /// </summary>
        public void UndoAll()
        {
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject != null)
            {
                // For a project this instance did not create, only its own additions are reverted:
                // queued libraries are unloaded, and a library manager object it added is removed.
                if (!_primaryProjectCreated)
                {
                    foreach (var loadLib in _libsToInsertIntoLibman)
                    {
                        APEnvironment.LibraryLoader.UnloadSystemLibrary(loadLib, primaryProject.Handle, Guid.Empty);
                    }
                    if (_libManCreated)
                    {
                        // Because the object was created by this instance, AssureLibManObject
                        // finds its existing Guid here rather than adding a new one.
                        APEnvironment.ObjectMgr.RemoveObject(primaryProject.Handle, AssureLibManObject());
                    }
                }
                if (_primaryProjectCreated)
                {
                    // A project created by AssurePrimaryProject is closed as a whole instead of
                    // reverting each addition.
                    primaryProject.Close();
                }
            }
            // State is reset whether or not a primary project still exists, so the instance can be
            // used again.
            _libManCreated = false;
            _libsToInsertIntoLibman.Clear();
            _primaryProjectCreated = false;
        }

        /// <summary>
        /// Creates an empty project if a primary project does not already exist.
        /// </summary>
        public void AssurePrimaryProject()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                // The project is created in the temp directory as "unnamed" with the Primary and
                // ProvidesLanguageModel attributes. It is recorded so UndoAll closes it.
                APEnvironment.Engine.Projects.CreateProject(System.IO.Path.GetTempPath(), "unnamed", new Guid[]{ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
                _primaryProjectCreated = true;
            }
        }
    }

    /// <summary>
    /// No-op progress sink used when FinishLoadAllProjects gets no callback. It never reports, is
    /// never abortable and ignores any value assigned to Abortable.
    /// </summary>
    internal class DummyCallback : IProgressCallback2
    {
        public void TaskProgressAbsolute(string stItem, int nItemsCompleted)
        {
        }

        public bool Abortable
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool Aborting
        {
            get
            {
                return false;
            }
        }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
        }

        public void TaskProgress(string stItem)
        {
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
        }

        public void Finish()
        {
        }
    }
    #endregion LoadingStuffHelper
}
