/*
 * Base WPF control for device editor pages that owns a LinkDeviceWrapper and the
 * LinkDeviceViewModel built over it, forwards the view model's property changes as its own, and
 * keeps itself disabled while monitoring runs or any application is logged in. Initialize must run
 * once before SelectedDevice is used; Save passes through to the wrapper, and Dispose(bool)
 * detaches the subscriptions made in the constructor and in Initialize and disposes the wrapper.
 */
namespace FenveZa.OfflineCyclicData.EditorPages
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;

    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Online;

    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.OfflineCyclicData.Objects;
    using FenveZa.OfflineCyclicData.ViewModel;
    using FenveZa.ElreVia.Plugins.Common.Annotations;

    public abstract class EditorControlBase : UserControl, INotifyPropertyChanged, IDisposable
    {
        private bool _isInitialized;
        private bool _isDisposed;
        private LinkDeviceWrapper _wrapper;

        protected EditorControlBase()
            : base()
        {
            // Monitoring and login or logout events all recompute IsEnabled; these subscriptions
            // on global managers are removed again in Dispose(bool), otherwise those managers
            // would keep the control reachable.
            CyclicSysInstances.MonitorManager.MonitorStateChanged += OnMonitorManager_MonitorStateChanged;
            SystemInstances.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLoginOrOut;
            SystemInstances.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLoginOrOut;
            this.UpdateEnabledState();
        }

        ~EditorControlBase()
        {
            this.Dispose(false);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual LinkDeviceViewModel SelectedDevice { get; set; }

        private void SelectedDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises under the same property name so listeners of this control, such as
            // EditorPageBase, see view model changes.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(e.PropertyName));
        }

        private void OnMonitorManager_MonitorStateChanged(object sender, EventArgs e)
        {
            this.UpdateEnabledState();
        }

        private void OnAfterApplicationLoginOrOut(object sender, OnlineEventArgs e)
        {
            this.UpdateEnabledState();
        }

        public void Initialize(Guid objectGuid, int index)
        {
            // Repeat calls are ignored, so the wrapper and view model are created once per
            // control.
            if (_isInitialized)
            {
                return;
            }

            this._wrapper = new LinkDeviceWrapper(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid, index);
            this.SelectedDevice = new LinkDeviceViewModel(this._wrapper, null);
            this.SelectedDevice.PropertyChanged += this.SelectedDevice_PropertyChanged;
            _isInitialized = true;
        }

        public virtual void Save(bool commit)
        {
            this._wrapper?.Save(commit);
        }

        [NotifyPropertyChangedInvocator]
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void Dispose(bool isDisposing)
        {
            this.SelectedDevice.PropertyChanged -= this.SelectedDevice_PropertyChanged;

            CyclicSysInstances.MonitorManager.MonitorStateChanged -= OnMonitorManager_MonitorStateChanged;
            SystemInstances.OnlineMgr.AfterApplicationLogin -= OnAfterApplicationLoginOrOut;
            SystemInstances.OnlineMgr.AfterApplicationLogout -= OnAfterApplicationLoginOrOut;
            this._wrapper?.Dispose();
        }
        protected virtual void UpdateEnabledState()
        {
            // Editing is allowed only when neither monitoring nor any application login is active.
            IsEnabled = !CyclicSysInstances.MonitorManager.IsMonitoring && !ProjectHelper.IsAnyApplicationLoggedIn();
        }

        public void Dispose()
        {
            // The flag turns repeat Dispose calls into no-ops, and finalization is suppressed
            // because Dispose(true) already releases everything.
            if (!_isDisposed)
            {
                GC.SuppressFinalize(this);

                _isDisposed = true;
                this.Dispose(true);
            }
        }
    }

}
