/*
 * Document editor for the realtime link network that hosts the WPF LinkNetworkEditorView with a
 * NetworkViewModel as its DataContext. Reload creates the view model from the edited object on
 * first use and afterwards reloads it; Save pushes the section tab control's state and then the
 * view model's. While the window handle exists it listens to object manager, online manager,
 * language model and frame events: link or device changes trigger reloads, and login, logout,
 * download, compile, clear-all and view switches pause, resume or stop monitoring. Printing goes
 * through a CyclicLinkPrintPainter.
 */
namespace FenveZa.OfflineCyclicData.Editors.WinformsHost
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.OnlineHelp;
    using _3S.ElreVia.Core.Printing;
    using _3S.ElreVia.Core.Views;
    using FenveZa.OfflineCyclicData.Devices;
    using FenveZa.OfflineCyclicData.Links;
    using FenveZa.OfflineCyclicData.Properties;
    using FenveZa.OfflineCyclicData.ViewModel;
    using FenveZa.OfflineCyclicData.Views.WinformsHost;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.Core.Objects;

    [TypeGuid("{AC6F86E7-55C3-46E2-81AA-91BA9EBB7857}")]
    [StorageVersion("1.0.12")]
    [AssociatedOnlineHelpTopic("advancedlinkeditor.chm::/working_with_drives.htm")]
    internal class LinkNetworkEditor : BaseEditor, IPrintable
    {
        public LinkNetworkEditor()
            : base(new LinkNetworkEditorView())
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Two editors are equal when they edit the same object in the same project;
        /// IsEditorVisible compares the frame's active view with this editor through Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is LinkNetworkEditor editor)
            {
                return (ProjectHandle == editor.ProjectHandle) && (ObjectGuid == editor.ObjectGuid);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes keeps GetHashCode consistent with Equals.
            return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
        }

        public override string Caption => CommonResources.RealtimeNetworkName;

        public override void Save(bool bCommit)
        {
            // Without a view model only the base save runs; otherwise the section tab control is
            // saved before the view model, and the base save always runs last.
            var networkViewModel = WpfView.DataContext as NetworkViewModel;
            if (networkViewModel != null)
            {
                if (WpfView is LinkNetworkEditorView sectionTabControlUserControl && sectionTabControlUserControl.SectionTabControl != null)
                {
                    sectionTabControlUserControl.SectionTabControl.Save();
                }

                networkViewModel.Save(bCommit);
            }

            base.Save(bCommit);
        }

        public override string Description => CommonResources.RealtimeNetworkDescription;

        /// <summary>
        /// A new 12×12 icon is created from the resource on every read.
        /// </summary>
        public override System.Drawing.Icon SmallIcon => new System.Drawing.Icon(CommonResources.Synchronise, 12, 12);

        public override void Reload()
        {
            // The first call creates the view model from GetObjectToRead and calls Init after
            // making it the DataContext; later calls only reload it. If no object can be read, the
            // DataContext stays unset and every handler that looks for a NetworkViewModel does
            // nothing.
            var networkViewModel = WpfView.DataContext as NetworkViewModel;
            if (networkViewModel != null)
            {
                networkViewModel.Reload();
            }
            else
            {
                var linkObject = this.GetObjectToRead();
                if (linkObject != null)
                {
                    networkViewModel = new NetworkViewModel(linkObject.ProjectHandle, linkObject.ObjectGuid);
                    WpfView.DataContext = networkViewModel;
                    networkViewModel.Init();
                }
            }


            // The section tab control is reloaded after the view model in either branch.
            if (WpfView is LinkNetworkEditorView sectionTabControlUserControl && sectionTabControlUserControl.SectionTabControl != null)
            {
                sectionTabControlUserControl.SectionTabControl.Reload();
            }

            base.Reload();            
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Subscriptions are tied to the window handle and mirrored in OnHandleDestroyed; each
            // manager is cast to the interface version exposing the needed events and skipped when
            // the cast fails.
            var objectManager = SystemInstances.ObjectMgr;
            if (objectManager != null)
            {
                objectManager.ObjectAdded += this.OnObjectManagerObjectAdded;
                objectManager.ObjectRemoved += this.OnObjectManagerObjectRemoved;
                objectManager.ObjectRenamed += this.OnObjectManagerRenamed;
                objectManager.ObjectModified += OnObjectManagerModified;
                objectManager.ProjectSaved += OnProjectSaved;
            }

            var onlineManager = SystemInstances.OnlineMgr as IOnlineManager5;
            if (onlineManager != null)
            {
                onlineManager.AfterApplicationLogin += this.OnAfterApplicationLogin;
                onlineManager.AfterApplicationLogout += this.OnAfterApplicationLogout;
                onlineManager.BeforeApplicationDownload += OnBeforeApplicationDownload;
                onlineManager.BeforeApplicationLogin += OnBeforeApplicationLogin;
                onlineManager.BeforeApplicationLogout += OnBeforeApplicationLogout;
            }
            var languageModelManager = SystemInstances.LanguageModelMgr as ILanguageModelManager12;
            if (languageModelManager != null)
            {
                languageModelManager.BeforeClearAll += this.OnBeforeClearAll;
                languageModelManager.BeforeCompile += this.OnBeforeCompile;
            }

            var frame = SystemInstances.Engine.Frame as IFrame14;
            if (frame != null)
            {
                frame.ActiveViewChanged += OnActiveViewChanged;
            }

            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The null check lets teardown skip the object manager when none is returned.
            var objectManager = SystemInstances.ObjectMgrOrNull;
            if (objectManager != null)
            {
                objectManager.ObjectAdded -= this.OnObjectManagerObjectAdded;
                objectManager.ObjectRemoved -= this.OnObjectManagerObjectRemoved;
                objectManager.ObjectRenamed -= this.OnObjectManagerRenamed;
                objectManager.ObjectModified -= OnObjectManagerModified;
                objectManager.ProjectSaved -= OnProjectSaved;
            }

            var onlineManager = SystemInstances.OnlineMgr as IOnlineManager5;
            if (onlineManager != null)
            {
                onlineManager.AfterApplicationLogin -= this.OnAfterApplicationLogin;
                onlineManager.AfterApplicationLogout -= this.OnAfterApplicationLogout;
                onlineManager.BeforeApplicationLogin -= OnBeforeApplicationLogin;
                onlineManager.BeforeApplicationDownload -= OnBeforeApplicationDownload;
                onlineManager.BeforeApplicationLogout -= OnBeforeApplicationLogout;
            }


            var languageModelManager = SystemInstances.LanguageModelMgr as ILanguageModelManager12;
            if (languageModelManager != null)
            {
                languageModelManager.BeforeClearAll -= this.OnBeforeClearAll;
                languageModelManager.BeforeCompile -= this.OnBeforeCompile;
            }

            var frame = SystemInstances.Engine.Frame as IFrame14;
            if (frame != null)
            {
                frame.ActiveViewChanged -= OnActiveViewChanged;
            }

            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (WpfView is IDisposable disposable)
            {
                disposable.Dispose();
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Pauses the shared monitor manager only if this network's view model is monitoring, and
        /// refreshes its online status whenever a view model exists.
        /// </summary>
        private void TryPauseMonitoring()
        {
            var networkViewModel = WpfView.DataContext as NetworkViewModel;
            if (networkViewModel != null)
            {
                if (networkViewModel.IsMonitoring)
                {
                    CyclicSysInstances.MonitorManager.Pause();
                }
                networkViewModel.UpdateOnlineStatus();
            }
        }

        /// <summary>
        /// Resume counterpart of TryPauseMonitoring, again acting only when this view model is
        /// monitoring.
        /// </summary>
        private void TryResumeMonitoring()
        {
            var networkViewModel = WpfView.DataContext as NetworkViewModel;
            if (networkViewModel != null)
            {
                if (networkViewModel.IsMonitoring)
                {
                    CyclicSysInstances.MonitorManager.Resume();
                }
                networkViewModel.UpdateOnlineStatus();
            }
        }

        /// <summary>
        /// Unlike the pause path, this switches monitoring off on the view model itself instead of
        /// pausing the shared monitor manager, and it also tolerates a null WpfView.
        /// </summary>
        private void StopMonitoring()
        {
            if (WpfView != null)
            {
                var networkViewModel = WpfView.DataContext as NetworkViewModel;
                if (networkViewModel != null)
                {
                    if (networkViewModel.IsMonitoring)
                    {
                        networkViewModel.IsMonitoring = false;
                    }
                    networkViewModel.UpdateOnlineStatus();
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "ProjectLinkEditor";
            this.Size = new System.Drawing.Size(410, 182);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Saves with commit first so pending edits are kept, then runs Init and Reload on the
        /// existing view model; used when link devices are added or removed or a device object is
        /// renamed.
        /// </summary>
        public void ReloadFull()
        {
            Save(true);
            var networkViewModel = WpfView.DataContext as NetworkViewModel;
            if (networkViewModel != null)
            {
                networkViewModel.Init();
                networkViewModel.Reload();
            }
        }

        private bool IsEditorVisible()
        {
            return Equals(SystemInstances.Engine.Frame.ActiveView, this);
        }

        /// <summary>
        /// Remembers the selected device when the inner tab with id TAB_Mappings is active,
        /// reloads, and then restores that selection on the same tab.
        /// </summary>
        private void OnProjectSaved(object sender, ProjectSavedEventArgs e)
        {
            var networkViewModel = WpfView.DataContext as NetworkViewModel;
            LinkDeviceViewModel deviceViewModel = null;
            if (networkViewModel != null)
            {
                if (networkViewModel.SelectedTab?.SelectedTab?.Info.Id == "TAB_Mappings")
                {
                    deviceViewModel = networkViewModel.SelectedTab.SelectedTab.SelectedDevice;
                }
            }

            this.Reload();

            // networkViewModel is non-null here because deviceViewModel is only set when it is.
            if(deviceViewModel != null)
            {
                networkViewModel.SelectedTab.SelectedTab.SelectedDevice = deviceViewModel;
            }
        }

        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            TryPauseMonitoring();
        }

        void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            TryPauseMonitoring();
        }

        /// <summary>
        /// Compiling or clearing all stops monitoring outright rather than pausing it.
        /// </summary>
        void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            StopMonitoring();
        }

        void OnBeforeClearAll(object sender, EventArgs e)
        {
            StopMonitoring();
        }

        /// <summary>
        /// Becoming the active view reloads and resumes monitoring; any other active view pauses
        /// it.
        /// </summary>
        void OnActiveViewChanged(object sender, EventArgs e)
        {
            if (IsEditorVisible())
            {
                Reload();
                TryResumeMonitoring();
            }
            else
            {
                TryPauseMonitoring();
            }
        }

        private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            TryPauseMonitoring();
        }

        /// <summary>
        /// Both after-login and after-logout resume, pairing with the pause done by the matching
        /// before-event.
        /// </summary>
        void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            TryResumeMonitoring();
        }

        void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            TryResumeMonitoring();
        }

        /// <summary>
        /// Removals are filtered by the live object, whereas additions look up a meta object stub
        /// by GUID and test its type.
        /// </summary>
        private void OnObjectManagerObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.Object is ILinkDevice)
            {
                ReloadFull();
            }
        }

        private void OnObjectManagerObjectAdded(object sender, ObjectEventArgs e)
        {
            var objectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(ILinkDevice).IsAssignableFrom(objectStub.ObjectType))
            {
                ReloadFull();
            }
        }

        private void OnObjectManagerRenamed(object sender, ObjectRenamedEventArgs e)
        {
            var objectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Any renamed device object, not only a link device, triggers a full reload.
            if (typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
            {
                ReloadFull();
            }
        }

        private void OnObjectManagerModified(object sender, ObjectModifiedEventArgs e)
        {
            var objectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Modified cyclic links reload only while this editor is not the active view; when it
            // becomes active again, OnActiveViewChanged reloads it.
            if (typeof(ICyclicLink).IsAssignableFrom(objectStub.ObjectType) && !IsEditorVisible())
            {
                Reload();
            }
        }

        /// <summary>
        /// Position and length are ignored; the painter reads from the shared link manager.
        /// </summary>
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            return new CyclicLinkPrintPainter(CyclicSysInstances.LinkManager);
        }

    }
}
