/*
 * Lists the signatures that PerformanceCacheHelper accepts for the cache, grouped into an
 * "Application" and a "Project" group in ProjectCacheItems and into one group per library path in
 * LibraryCacheItems. The control is its own DataContext and exposes its lists and commands for
 * binding. Initialise must run first: it stores the application GUID and editor that
 * SearchSignatures, GetManager and code generation rely on. Refresh rebuilds both lists from the
 * application and global precompile contexts. AddSignature and RemoveSignature keep the lists
 * current one signature at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    /// <summary>
    /// Interaction logic for PerformanceCacheView.xaml
    /// </summary>
    public partial class PerformanceCacheView : System.Windows.Controls.UserControl
    {
        private ICommand _refreshCommand;
        private ICommand _generateCodeCommand;
        private ICommand _showMemoryMonitorCommand;
        private ICommand _defaultCacheAllocationCommand;
        private Guid _applicationGuid;
        private IEditor _editor;
        /// <summary>
        /// Set only for the duration of Refresh; commands built with OnCanExecuted report
        /// themselves unavailable while it is true.
        /// </summary>
        private bool _refreshing;

        private static ILanguageModelManager30 LanguageModelManager
        {
            // The as-cast yields null when the engine's manager does not implement
            // ILanguageModelManager30.
            get { return SystemInstances.LanguageModelMgr as ILanguageModelManager30; }
        }

        public Guid ApplicationGuid
        {
            get { return _applicationGuid; }
        }

        public ObservableCollection<PossibleCacheObjectCollectionViewModel> ProjectCacheItems { get; private set; }
        public ObservableCollection<PossibleCacheObjectCollectionViewModel> LibraryCacheItems { get; private set; }

        public ICommand RefreshCommand
        {
            // Each command is created on first access and cached, so every binding receives the
            // same instance.
            get { return _refreshCommand ?? (_refreshCommand = new DelegateCommand(OnRefreshExecuted, OnCanExecuted)); }
        }

        public ICommand GenerateCodeCommand
        {
            get { return _generateCodeCommand ?? (_generateCodeCommand = new DelegateCommand(OnGenerateCodeExecuted, OnCanExecuted)); }
        }

        public ICommand ShowMemoryMonitorCommand
        {
            // Built without a can-execute delegate, so this command stays available even while a
            // refresh is running.
            get { return _showMemoryMonitorCommand ?? (_showMemoryMonitorCommand = new DelegateCommand(OnShowMemoryMonitorExecuted)); }
        }

        public ICommand DefaultCacheAllocationCommand
        {
            get { return _defaultCacheAllocationCommand ?? (_defaultCacheAllocationCommand = new DelegateCommand(OnDefaultCacheExecuted, OnCanExecuted)); }
        }

        public PerformanceCacheView()
        {
            InitializeComponent();
            this.ProjectCacheItems = new ObservableCollection<PossibleCacheObjectCollectionViewModel>();
            this.LibraryCacheItems = new ObservableCollection<PossibleCacheObjectCollectionViewModel>();

            // The collections are created before DataContext is assigned, so the XAML bindings see
            // non-null lists.
            this.DataContext = this;
        }

        internal void Initialise(Guid applicationGuid, IEditor editor)
        {
            _applicationGuid = applicationGuid;
            _editor = editor;
            // Runs immediately after the GUID is stored, because the command passes
            // ApplicationGuid on to the engine command.
            ShowMemoryMonitorCommand.Execute(null);
        }

        /// <summary>
        /// Finds the group by the same rule AddSignature uses to choose it, then removes the first
        /// child whose ObjectGuid matches. When the group is left empty, the group itself is
        /// removed.
        /// </summary>
        internal void RemoveSignature(SignatureWrapper sig)
        {
            if (!PerformanceCacheHelper.CanRunInCache(sig.BaseSignature))
            {
                return;
            }

            if (sig.IsLibrary)
            {
                var group = LibraryCacheItems.FirstOrDefault(g => g.Name == sig.BaseSignature.LibraryPath);
                if (group != null)
                {
                    var toRemove =
                        group.Children.FirstOrDefault(c => c.Signature.ObjectGuid == sig.BaseSignature.ObjectGuid);
                    if (toRemove != null)
                    {
                        group.Children.Remove(toRemove);
                    }

                    if (!group.Children.Any())
                    {
                        LibraryCacheItems.Remove(group);
                        return;
                    }
                }
            }
            else if (sig.IsGlobal)
            {
                var group = ProjectCacheItems.FirstOrDefault(g => g.Name == "Project");
                if (group != null)
                {
                    var toRemove =
                        group.Children.FirstOrDefault(c => c.Signature.ObjectGuid == sig.BaseSignature.ObjectGuid);
                    if (toRemove != null)
                    {
                        group.Children.Remove(toRemove);
                    }

                    if (!group.Children.Any())
                    {
                        ProjectCacheItems.Remove(group);
                        return;
                    }
                }
            }
            else
            {
                var group = ProjectCacheItems.FirstOrDefault(g => g.Name == "Application");
                if (group != null)
                {
                    var toRemove =
                        group.Children.FirstOrDefault(c => c.Signature.ObjectGuid == sig.BaseSignature.ObjectGuid);
                    if (toRemove != null)
                    {
                        group.Children.Remove(toRemove);
                    }

                    if (!group.Children.Any())
                    {
                        ProjectCacheItems.Remove(group);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Signatures are routed to the library, "Project" or "Application" group using the
        /// wrapper's flags. There is no check for an existing entry, so adding the same signature
        /// twice shows it twice.
        /// </summary>
        internal void AddSignature(SignatureWrapper sig)
        {
            // Repeats the filter from SearchSignatures so that callers other than Refresh are
            // filtered too.
            if (!PerformanceCacheHelper.CanRunInCache(sig.BaseSignature))
            {
                return;
            }

            if (sig.IsLibrary)
            {
                AddLibrarySignature(sig.BaseSignature);
            }
            else if (sig.IsGlobal)
            {
                AddGlobalSignature(sig.BaseSignature);
            }
            else
            {
                AddApplicationSignature(sig.BaseSignature);
            }
        }

        internal void Refresh()
        {
            _refreshing = true;

            // The lists are cleared outside the try block; the finally block still resets the flag
            // if the signature search throws.
            ProjectCacheItems.Clear();
            LibraryCacheItems.Clear();

            try
            {
                foreach (var signatureWrapper in SearchSignatures())
                {
                    AddSignature(signatureWrapper);
                }

                SortLibraries();

                // After sorting, this is the alphabetically last library. With libraries "b" and
                // "a", the group "b" is the one expanded.
                var last = LibraryCacheItems.LastOrDefault();
                if (last != null)
                {
                    last.IsExpanded = true;
                }
            }
            finally
            {
                _refreshing = false;
            }
        }

        private void SortLibraries()
        {
            // ToList takes a copy before Clear. Without it, the deferred OrderBy would read the
            // collection only after it had been emptied.
            var libs = LibraryCacheItems.ToList().OrderBy(l => l.Name);
            LibraryCacheItems.Clear();
            foreach (var lib in libs)
            {
                LibraryCacheItems.Add(lib);
            }
        }

        private void AddApplicationSignature(ISignature3 sig)
        {
            // The "Application" group is created the first time it is needed and reused after
            // that.
            var group = ProjectCacheItems.FirstOrDefault(g => g.Name == "Application");
            if (group == null)
            {
                group = new PossibleCacheObjectCollectionViewModel("Application", true);
                ProjectCacheItems.Add(group);
            }

            // Each row gets the manager from the read path; GetManager runs once per signature and
            // may return null.
            group.Children.Add(new PossibleCacheObjectViewModel(sig, _applicationGuid, GetManager()));
        }

        private void AddGlobalSignature(ISignature3 sig)
        {
            var group = ProjectCacheItems.FirstOrDefault(g => g.Name == "Project");
            if (group == null)
            {
                group = new PossibleCacheObjectCollectionViewModel("Project", true);
                ProjectCacheItems.Add(group);
            }

            group.Children.Add(new PossibleCacheObjectViewModel(sig, _applicationGuid, GetManager()));
        }

        private void AddLibrarySignature(ISignature3 sig)
        {
            // Libraries are grouped by LibraryPath, so signatures with equal paths share one
            // group.
            var group = LibraryCacheItems.FirstOrDefault(l => l.Name == sig.LibraryPath);
            if (group == null)
            {
                group = new PossibleCacheObjectCollectionViewModel(sig.LibraryPath, false);
                LibraryCacheItems.Add(group);
            }

            group.Children.Add(new PossibleCacheObjectViewModel(sig, _applicationGuid, GetManager()));
        }

        private bool OnCanExecuted(object obj)
        {
            return !_refreshing;
        }

        private void OnRefreshExecuted(object obj)
        {
            Refresh();
        }

        private void OnGenerateCodeExecuted(object obj)
        {
            // An empty GUID means Initialise has not supplied an application.
            if (_applicationGuid == Guid.Empty)
            {
                throw new InvalidOperationException("View not initialised");
            }

            BuildHelper.FullGenerateCode(_applicationGuid);
        }

        private void OnShowMemoryMonitorExecuted(object obj)
        {
            var cmdMgr = SystemInstances.Engine.CommandManager;
            // The command is looked up by its fixed GUID and skipped silently if the engine does
            // not provide it.
            var cmd = cmdMgr.GetCommand(new Guid("{E2E093D2-54B0-432F-B2C3-0F77BF75E676}"));
            if (cmd != null)
            {
                // The argument is sent as a single "ApplicationGuid=<guid>" string, with the GUID
                // in its default hyphenated format.
                cmd.ExecuteBatch(new string[] {string.Format("ApplicationGuid={0}", ApplicationGuid.ToString())});
            }
        }

        private void OnDefaultCacheExecuted(object obj)
        {
            // Asks the editor for a writable object, because the overrides are changed here.
            var mgr = GetManager(true);
            if (mgr != null)
            {
                mgr.PerformanceCacheOverrides.Clear();
                // The lists are rebuilt after the overrides are cleared, so every row is recreated
                // against the new state.
                Refresh();
            }
        }

        private IEnumerable<SignatureWrapper> SearchSignatures()
        {
            var sigs = new List<SignatureWrapper>();

            // If the context is not IPreCompileContext14, both the application signatures and the
            // library signatures are left out.
            var ctx = LanguageModelManager.GetPrecompileContext(_applicationGuid) as IPreCompileContext14;
            if (ctx != null)
            {
                sigs.AddRange(ctx.AllSignatures.OfType<ISignature3>()
                    .Where(PerformanceCacheHelper.CanRunInCache)
                    .Select(sig => new SignatureWrapper(sig, false)));

                // The foreach runs only for a context that is IPreCompileContext14. If
                // LibraryTable is null, the library loop is skipped.
                if (ctx.LibraryTable != null)
                foreach (var lib in ctx.LibraryTable.GetVisibleLibraries(ctx))
                {
                    // The null-conditional operator lets a library without AllSignatures add
                    // nothing.
                    var libSigs = lib.AllSignatures?.OfType<ISignature3>()
                        .Where(PerformanceCacheHelper.CanRunInCache)
                        .Select(sig => new SignatureWrapper(sig, false));

                    if (libSigs != null)
                    {
                        sigs.AddRange(libSigs);
                    }
                }
            }

            // Guid.Empty selects the global context; its signatures are the only ones wrapped with
            // true.
            var globalCtx = LanguageModelManager.GetPrecompileContext(Guid.Empty);
            if (globalCtx != null)
            {
                sigs.AddRange(globalCtx.AllSignatures.OfType<ISignature3>()
                    .Where(PerformanceCacheHelper.CanRunInCache)
                    .Select(sig => new SignatureWrapper(sig, true)));
            }

            // OrderBy is stable, so signatures with equal OrgName keep their collection order:
            // application first, then libraries, then global.
            return sigs.OrderBy(w => w.BaseSignature.OrgName);
        }

        /// <summary>
        /// Returns null when no editor has been set, when the editor returns no object, or when
        /// that object is not an IPerformanceCacheManager.
        /// </summary>
        private IPerformanceCacheManager GetManager(bool toModify = false)
        {
            if (_editor != null)
            {
                var metaObj = toModify ? _editor.GetObjectToModify() : _editor.GetObjectToRead();
                if (metaObj != null)
                {
                    return metaObj.Object as IPerformanceCacheManager;
                }
            }

            return null;
        }
    }
}
