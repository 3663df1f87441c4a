/*
 * Hosts a step-by-step setup wizard for one section as a WPF tab, with a fixed run of sub-tabs
 * that the Back and Next commands walk through in order. SetObject stores the project handle and
 * object guid, and MetaObject then loads the object lazily, so SetObject must come before Reload.
 * Reload builds one NetworkViewModel for the section's parent and picks out this section's view
 * model, which the navigation needs in order to skip sync-only tabs. CloseHostWindow saves with
 * the dialog result, raises Close, then disposes the network.
 */
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using System;
using System.Linq;
using System.Windows.Input;

using FenveZa.MachineControlStudio.Common.WPF;

using FenveZa.OfflineCyclicData.Factories;
using FenveZa.OfflineCyclicData.Sections;
using FenveZa.OfflineCyclicData.Tabs;
using FenveZa.OfflineCyclicData.Tabs.Sections;
using FenveZa.OfflineCyclicData.ViewModel;
using _3S.ElreVia.Core;

namespace FenveZa.OfflineCyclicData.Editors
{
    /// <summary>
    /// Interaction logic for SectionWizardEditorView.xaml
    /// </summary>
    public partial class SectionWizardEditorView : TopLevelTab, IWizardHostedControl
    {
        /// <summary>
        /// Kept from SetObject so MetaObject can fetch the object on demand.
        /// </summary>
        private int _handle;
        private Guid _objectGuid;
        /// <summary>
        /// A null value means the next MetaObject read fetches a fresh read copy; InternalSave
        /// clears it after writing.
        /// </summary>
        private IMetaObject _meta;
        private DelegateCommand _moveForwardCommand;
        private DelegateCommand _moveBackwardCommand;
        private DelegateCommand _cancelCommand;

        public IMetaObject MetaObject
        {
            // Without a prior SetObject this fetches with a zero handle and an empty guid.
            get { return _meta ?? (_meta = SystemInstances.ObjectMgr.GetObjectToRead(_handle, _objectGuid)); }
            protected set { _meta = value; }
        }

        public SectionWizardEditorView()
        {
            InitializeComponent();
            Info = new TabInfo("VIEW_SectionsWizard", "Setup Wizard", "Section");
            // The XAML binds straight to the command properties on this view.
            DataContext = this;
        }

        /// <summary>
        /// Each command is built on first access and cached, so bindings share one instance; its
        /// can-execute defers to the wizard checks below.
        /// </summary>
        public ICommand MoveForwardCommand => _moveForwardCommand ?? (_moveForwardCommand = new DelegateCommand(OnMoveForwardExecute, OnCanMoveForwardExecute));
        public ICommand MoveBackwardCommand => _moveBackwardCommand ?? (_moveBackwardCommand = new DelegateCommand(OnMoveBackwardExecute, OnCanMoveBackwardExecute));
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancelExecute));

        public override void OnApplyTemplate()
        {
            // The order of these calls sets the wizard sequence, because navigation steps through
            // SubTabs by index.
            AddTab(new SectionSetupSubTab(TabContext.Wizard));
            AddTab(new DevicesSubTab(TabContext.Wizard));
            AddTab(new DataSubTab(TabContext.Wizard));
            AddTab(new GatewaysSubTab(TabContext.Wizard));
            AddTab(new ErrorsSubTab(TabContext.Wizard));
            AddTab(new FinishSubTab(TabContext.Wizard, this));

            // Selecting the first tab makes CanMoveBack false at the start.
            SelectedTab = SubTabs.FirstOrDefault();
            base.OnApplyTemplate();
        }

        protected TModel GetModelToRead<TModel>() where TModel : class
        {
            return MetaObject.Object as TModel;
        }

        protected TModel GetModelToWrite<TModel>() where TModel : class
        {
            // Swaps to a modifiable copy only once; later calls see IsToModify true and reuse it.
            if (!MetaObject.IsToModify) _meta = SystemInstances.ObjectMgr.GetObjectToModify(MetaObject);
            return MetaObject.Object as TModel;
        }

        protected void InternalSave(bool commit)
        {
            // Writes back only if GetModelToWrite took a modifiable copy; a read-only copy is just
            // dropped.
            if (_meta != null && _meta.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(MetaObject, commit, this);
            }
            _meta = null;
        }

        #region IModalHostedControl Members

        public string FormTitle
        {
            get { return "Section Wizard"; }
        }

        public void SetObject(int handle, Guid objectguid)
        {
            _handle = handle;
            _objectGuid = objectguid;
        }

        public void Reload()
        {
            var section = GetModelToRead<ISection>();
            // The network is built once per open window; CloseHostWindow disposes it and sets it
            // to null, so a later Reload builds it again.
            if (this.Network == null)
            {
                this.Network = new NetworkViewModel(section.MetaObject.ProjectHandle, section.MetaObject.ParentObjectGuid);
                this.Network.Init();
                this.Network.Reload();

                // Matches on the object guid; if no wrapper matches, Section is left unchanged.
                var wrapper = this.Network.Sections.FirstOrDefault(s=>s.MetaObject.ObjectGuid == section.MetaObject.ObjectGuid);
                if (wrapper != null)
                {
                    this.Section = new SectionViewModel(wrapper);
                }
            }
        }

        public bool CanSave()
        {
            return true;
        }

        public void Save(bool commit)
        {
            if(Network != null)
                this.Network.Save(commit);
        }
        #endregion

        public void CloseHostWindow(bool result)
        {
            // Passing the result means OK commits, while cancel saves without committing; Close
            // fires before the network is disposed, so handlers can still reach it.
            Save(result);
            if (Close != null)
                Close(this, result);
            if (this.Network != null)
            {
                this.Network.Dispose();
                this.Network = null;
            }
                
        }

        public event CloseDelegate Close;

        #region IWizardHostedControl Members

        public bool CanMoveForward()
        {
            var last = SubTabs.LastOrDefault();
            // With no tabs, both values are null and Equals returns true, so moving is refused.
            return !Equals(SelectedTab, last);
        }

        public bool CanMoveBack()
        {
            var first = SubTabs.FirstOrDefault();
            return !Equals(SelectedTab, first);
        }

        public bool MoveForward()
        {
            if (CanMoveForward())
            {
                var index = SubTabs.IndexOf(SelectedTab);

                // A sync section visits every tab, while any other section skips tabs flagged
                // IsSyncOnly. For example, with tabs A, B (sync-only) and C, Next from A lands on
                // C.
                if (Section.IsSyncSection)
                    SelectedTab = SubTabs[index + 1];
                else
                {
                    var more = false;

                    while (!more)
                    {
                        var t = SubTabs[index + 1];

                        if (t.Info.IsSyncOnly)
                            index++;
                        else
                        {
                            SelectedTab = t;
                            more = true;
                        }
                    }
                }
            }
            return false;
        }

        public bool MoveBack()
        {
            if (CanMoveBack())
            {
                var index = SubTabs.IndexOf(SelectedTab);

                // Mirrors MoveForward: it steps down past sync-only tabs unless the section is a
                // sync section.
                if (Section.IsSyncSection)
                    SelectedTab = SubTabs[index - 1];
                else
                {
                    var more = false;

                    while (!more)
                    {
                        var t = SubTabs[index - 1];

                        if (t.Info.IsSyncOnly)
                            index--;
                        else
                        {
                            SelectedTab = t;
                            more = true;
                        }
                    }
                }
            }
            return false;
        }

        public bool Move(string id)
        {
            // Selects by id directly, without the sync-only skipping that Back and Next apply.
            SelectTab(id);
            return true;
        }

        #endregion

        #region Commands

        private bool OnCanMoveBackwardExecute(object obj)
        {
            return CanMoveBack();
        }

        private void OnMoveBackwardExecute(object obj)
        {
            MoveBack();
        }

        private bool OnCanMoveForwardExecute(object obj)
        {
            return CanMoveForward();
        }

        private void OnMoveForwardExecute(object obj)
        {
            MoveForward();
        }

        private void OnCancelExecute(object obj)
        {
            // Finds the devices tab by id and rolls back its device selection before closing
            // without a commit.
            if (SubTabs.FirstOrDefault(t => t?.Info.Id == "TAB_Devices") is DevicesSubTab tab)
            {
                tab.RestoreSelectedDevicesFromCache();
            }
            CloseHostWindow(false);
        }

        #endregion
    }
}
