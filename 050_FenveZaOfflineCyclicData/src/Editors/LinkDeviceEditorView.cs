using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Markup;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Factories;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Tabs;
using FenveZa.OfflineCyclicData.Tabs.Devices;
using FenveZa.OfflineCyclicData.Tabs.Links;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Editors
{
    public class LinkDeviceEditorView : TopLevelTab, IModalHostedControl, INotifyPropertyChanged, IComponentConnector
    {
        private int _handle;
        private Guid _objectGuid;
        private LinkDeviceWrapper _wrapper;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;
        private IMetaObjectStub _linkStub;
        private bool _contentLoaded;

        public string FormTitle
        {
            get
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(_handle, _objectGuid);
                if (stub != null)
                {
                    IMetaObjectStub parent = SystemInstances.ObjectMgr.GetMetaObjectStub(_handle, stub.ParentObjectGuid);
                    string baseTitle = parent.Name;
                    int slot = CommsAddressHelper.GetSlot(parent);
                    if (slot != -1 && parent.ParentObjectGuid != Guid.Empty)
                    {
                        IMetaObjectStub parentStub = SystemInstances.ObjectMgr.GetMetaObjectStub(_handle, parent.ParentObjectGuid);
                        return string.Format("{0} : {1} ({2}) Real Time Ethernet Configuration", parentStub.Name, baseTitle, slot);
                    }
                    return baseTitle + " :  Real Time Ethernet Configuration";
                }
                return string.Empty;
            }
        }

        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new DelegateCommand(OnOkExecute, OnCanOkExecute)); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancelExecute)); }
        }

        public bool IsReadOnly
        {
            get { return CyclicSysInstances.MonitorManager.IsMonitoring; }
        }

        public LinkDeviceEditorView()
        {
            InitializeComponent();
            DataContext = this;
        }

        public override void OnApplyTemplate()
        {
            DeviceEditorLinksTab linksTab = new DeviceEditorLinksTab();
            linksTab.ReadOnly = IsReadOnly;
            AddTab(new DeviceEditorDeviceTab { ReadOnly = IsReadOnly });
            AddTab(linksTab);
            if (_linkStub != null)
            {
                SelectTab("TAB_DeviceEditor_Links");
                linksTab.SelectLink(_linkStub.ObjectGuid);
            }
            else
            {
                SelectTab("TAB_DeviceEditor_Device");
            }
            base.OnApplyTemplate();
        }

        public void SetObject(int handle, Guid objectguid)
        {
            _handle = handle;
            _objectGuid = objectguid;
        }

        public void Reload()
        {
            if (_wrapper != null)
            {
                return;
            }
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(_handle, _objectGuid);
            if (typeof(Devices.ILinkDevice).IsAssignableFrom(stub.ObjectType))
            {
                _wrapper = new LinkDeviceWrapper(_handle, _objectGuid, stub.Index);
            }
            else if (typeof(Links.ICyclicLink).IsAssignableFrom(stub.ObjectType))
            {
                _wrapper = new LinkDeviceWrapper(_handle, stub.ParentObjectGuid, stub.Index);
                _linkStub = stub;
            }
            SelectedDevice = new LinkDeviceViewModel(_wrapper, null);
        }

        public bool CanSave()
        {
            return true;
        }

        public void Save(bool commit)
        {
            _wrapper.Save(commit);
        }

        public event CloseDelegate Close;

        public void CloseHostWindow(bool result)
        {
            Save(result);
            CloseDelegate close = Close;
            if (close != null)
            {
                close(this, result);
            }
            if (_wrapper != null)
            {
                _wrapper.Dispose();
            }
        }

        private bool OnCanOkExecute(object obj)
        {
            return CanSave();
        }

        private void OnOkExecute(object obj)
        {
            CloseHostWindow(true);
        }

        private void OnCancelExecute(object obj)
        {
            CloseHostWindow(false);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/FenveZa.OfflineCyclicData.Editors.plugin;component/editors/linkdeviceeditorview.xaml", UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
