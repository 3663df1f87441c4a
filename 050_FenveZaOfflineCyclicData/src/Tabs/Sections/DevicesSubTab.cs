using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Factories;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Sections;

/// <summary>
///     Interaction logic for DevicesSubTab.xaml
/// </summary>
public partial class DevicesSubTab
{
    #region Fields

    private DelegateCommand _selectAllCommand;

    /// <summary>
    ///     If we are build UI at the moment
    /// </summary>
    private bool _building;

    #endregion

    #region Properties

    public IEnumerable<LinkDeviceViewModel> FilteredLinkDevices => FilteredDevices.SelectMany(d => d.Options);


    public ICommand SelectAllCommand => _selectAllCommand ?? (_selectAllCommand = new DelegateCommand(OnSelectAllExecute));

    public List<Guid> SelectedDevicesCache { get; set; }

    public string SyncSelectionInfo => "Please note that only one module per drive can be selected when synchronised data exchange is enabled as synchronous links between modules with the same parent drive are not permitted.";

    public bool ShowSyncRestrictionInfo => TabContext == TabContext.Wizard;

    /// <summary>
    ///     Disabled if the editor is open as a wizard as it will result in double the number of devices being added when done
    /// </summary>
    public bool CanSelectAll => TabContext != TabContext.Wizard;

    #endregion

    public DevicesSubTab(TabContext mode) : base(mode)
    {
        InitializeComponent();
        Info = new TabInfo("TAB_Devices", Properties.Resources.DevicesSubTab_Title, Properties.Resources.DevicesSubTab_Description);
        DataContext = this;
    }

    /// <summary>
    /// Sets _building for the whole pass so the PropertyChanged handlers ignore the checkbox
    /// changes made here. It must be cleared at the end or the tab stops reacting to the user.
    /// </summary>
    internal override void OnActivated()
    {
        base.OnActivated();
        _building = true;

        // The list is built only on first activation. Later wizard activations reuse it and only
        // re-attach the handlers that OnDeactivated detached.
        if (!FilteredDevices.Any())
        {
            if (TabContext == TabContext.Wizard && SelectedDevicesCache == null)
            {
                // Snapshot of the section members taken once, before this tab changes anything. It
                // is a copy, so later AddDevice/RemoveDevice calls do not alter it.
                SelectedDevicesCache = new List<Guid>(Section.SectionDevices);
            }

            foreach (DeviceObjectWrapper device in Network.TopLevelDevices)
            {
                TopLevelDeviceViewModel deviceInfo = new(device, null, TabContext != TabContext.Wizard);
                if (deviceInfo.FittedEthernet != null)
                {
                    deviceInfo.FittedEthernet.PropertyChanged += OnDevicePropertyChanged;
                    if (Section.SectionDevices.Contains(deviceInfo.FittedEthernet.MetaObject.ObjectGuid))
                    {
                        // ensure all drives already in this section are always selected
                        if (TabContext != TabContext.Wizard || !Section.IsSyncSection)
                        {
                            deviceInfo.FittedEthernet.IsSelected = true;
                            deviceInfo.FittedEthernet.CanSelect = true;
                        }
                        else // on the wizard for sync sections all drives will be checked so disable the checkboxes
                        {
                            deviceInfo.FittedEthernet.CanSelect = false;
                        }
                    }
                    else if (TabContext == TabContext.Wizard && Section.IsSyncSection)
                    {
                        deviceInfo.FittedEthernet.CanSelect = false;
                    }
                }

                foreach (LinkDeviceViewModel optionDevice in deviceInfo.Options)
                {
                    optionDevice.PropertyChanged += OnDevicePropertyChanged;
                    // In the wizard, every option module starts checked, even outside the section.
                    // On sync sections the extra ones are trimmed further down.
                    if (Section.SectionDevices.Contains(optionDevice.MetaObject.ObjectGuid) ||
                        TabContext == TabContext.Wizard)
                    {
                        // any device added by the Create Sync Section wizard should preselect any option modules
                        optionDevice.IsSelected = true;
                        optionDevice.CanSelect = true;
                    }
                }

                // Drives with neither a fitted Ethernet nor option modules are not listed.
                if (deviceInfo.FittedEthernet != null || deviceInfo.Options.Any())
                {
                    FilteredDevices.Add(deviceInfo);
                }
            }
        }
        else if (TabContext == TabContext.Wizard)
        {
            foreach (TopLevelDeviceViewModel device in FilteredDevices)
            {
                if (device.FittedEthernet != null)
                {
                    device.FittedEthernet.PropertyChanged += OnDevicePropertyChanged;
                    // CanSelect is compared with true, so a null value takes the else branch.
                    if (Section.IsSyncSection && device.FittedEthernet.CanSelect == true)
                    {
                        // because the tab is always re-created each time the user goes to add devices, ensure no devices are already checked (excl. Section.SectionDevices which are always checked)
                        device.FittedEthernet.IsSelected = false;
                        device.FittedEthernet.CanSelect = false;
                    }
                    else
                    {
                        if (!Section.IsSyncSection && device.FittedEthernet.CanSelect != true)
                        {
                            device.FittedEthernet.CanSelect = true;
                        }
                    }
                }

                foreach (LinkDeviceViewModel optionDevice in device.Options)
                {
                    optionDevice.PropertyChanged += OnDevicePropertyChanged;
                }
            }
        }

        // for sync sections, set the preferred sync master
        if (Network != null && Section != null && Section.IsSyncSection)
        {
            // if there are no existing master selected, select the first option module (if any)
            if (Section.SectionMaster == Guid.Empty && Network.LinkDevices.Any())
            {
                SelectedDevice = FilteredLinkDevices.FirstOrDefault(d => d.IsSelected != null && d.IsSelected.Value);
            }
            else
            {
                // find the specified preferred index and select it
                foreach (LinkDeviceViewModel device in FilteredLinkDevices)
                {
                    if (device.MetaObject.ObjectGuid == Section.SectionMaster)
                    {
                        SelectedDevice = device;
                    }
                }
            }

            if (SelectedDevice == null)
            {
                SelectedDevice = FilteredLinkDevices.FirstOrDefault(d => d.IsSelected != null && d.IsSelected.Value);
            }
        }

        // on the sync wizard, ensure only one of any options modules for each drive is checked
        if (TabContext == TabContext.Wizard && Section.IsSyncSection)
        {
            foreach (TopLevelDeviceViewModel device in FilteredDevices.Where(d => d.Options != null))
            {
                // IsSelected must hold a value here, because .Value throws on null.
                bool moreThanOneSelected = device.Options.Count(o => o.IsSelected.Value) > 1;

                for (int i = 0; i < device.Options.Count; i++)
                {
                    // Only index 0 is left untouched. With options A, B and C all checked, B and C
                    // are unchecked.
                    if (moreThanOneSelected && i != 0)
                    {
                        device.Options[i].IsSelected = false;
                    }

                    // Added on every sync-wizard activation and removed in OnDeactivated, so at
                    // most one subscription is live at a time.
                    device.Options[i].PropertyChanged += OnOptionDevicePropertyChanged;
                }
            }
        }

        _building = false;
    }

    /// <summary>
    /// Writes the checkbox state into the section. Unchecked devices are removed from both the
    /// section and the network. Handlers are detached here to pair with the ones attached on
    /// activation.
    /// </summary>
    internal override void OnDeactivated()
    {
        // add the checked items to our section information, and store the id.
        if (Section != null && Network != null)
        {
            foreach (TopLevelDeviceViewModel deviceInfo in FilteredDevices)
            {
                if (deviceInfo.FittedEthernet != null)
                {
                    deviceInfo.FittedEthernet.PropertyChanged -= OnDevicePropertyChanged;
                    // The drive's own IsSelected decides, not FittedEthernet.IsSelected.
                    if (deviceInfo.IsSelected != null && deviceInfo.IsSelected.Value)
                    {
                        Section.AddDevice(deviceInfo.FittedEthernet.MetaObject.ObjectGuid);
                    }
                    else
                    {
                        Section.RemoveDevice(deviceInfo.FittedEthernet.MetaObject.ObjectGuid);
                        Network.RemoveDeviceFromSection(deviceInfo.FittedEthernet, Section.MetaObject.ObjectGuid);
                    }
                }

                foreach (LinkDeviceViewModel optionDevice in deviceInfo.Options)
                {
                    optionDevice.PropertyChanged -= OnDevicePropertyChanged;
                    optionDevice.PropertyChanged -= OnOptionDevicePropertyChanged;

                    if (optionDevice.MetaObject == null)
                    {
                        continue;
                    }

                    if (optionDevice.IsSelected != null && optionDevice.IsSelected.Value)
                    {
                        Section.AddDevice(optionDevice.MetaObject.ObjectGuid);
                    }
                    else
                    {
                        Section.RemoveDevice(optionDevice.MetaObject.ObjectGuid);
                        if (Section.MetaObject != null)
                        {
                            Network.RemoveDeviceFromSection(optionDevice, Section.MetaObject.ObjectGuid);
                        }
                    }
                }
            }

            // With no selected device, SectionMaster is left unchanged.
            if (SelectedDevice != null)
            {
                Section.SectionMaster = SelectedDevice.MetaObject.ObjectGuid;

                // Set the PreferedSyncMaster property on the option device viewmodels so that it will show the star
                foreach (TopLevelDeviceViewModel device in FilteredDevices)
                {
                    foreach (LinkDeviceViewModel optionDevice in device.Options)
                    {
                        // Unchecked options keep their previous PreferedSyncMaster value.
                        if (optionDevice.IsSelected != null && optionDevice.IsSelected.Value)
                        {
                            optionDevice.PreferedSyncMaster = optionDevice == SelectedDevice
                                ? PreferredSyncMaster.High
                                : PreferredSyncMaster.NonMaster;
                        }
                    }
                }
            }
        }

        base.OnDeactivated();
    }

    /// <summary>
    /// The master is written as soon as the selection changes, not only on deactivation.
    /// </summary>
    protected override void OnSelectedDeviceChanged()
    {
        // relevant when inserting into an existing sync section
        if (Network != null && Section != null)
        {
            if (SelectedDevice != null)
            {
                Section.SectionMaster = SelectedDevice.MetaObject.ObjectGuid;
            }
            else
            {
                Section.SectionMaster = Guid.Empty;
            }
        }

        base.OnSelectedDeviceChanged();
    }

    /// <summary>
    ///     On the Create Sync Section wizard, when a new page has become active, re-add any devices that were in the cached list.
    ///     The tab is re-created each time the user moves to previous/next wizard pages to have a fresh UI.
    ///     So we don't want the current selection.
    /// </summary>
    /// <remarks>
    ///     We don't simply cache the entire list of selected devices because if we allow the user to deselect in the normal
    ///     device editor view tab, then we need to explicitly remove the items from the section and this can only be done from
    ///     this tab as we don't want to operate on a device unnecessarily
    /// </remarks>
    public void RestoreSelectedDevicesFromCache()
    {
        // Only adds devices and skips ones already present. Nothing is removed here.
        if (Section == null || Network == null || SelectedDevicesCache == null) return;

        foreach (Guid guid in SelectedDevicesCache)
        {
            if (!Section.SectionDevices.Contains(guid))
            {
                Section.AddDevice(guid);
            }
        }
    }

    /// <summary>
    ///     Selects all devices in the list
    /// </summary>
    /// <param name="obj">ignored</param>
    private void OnSelectAllExecute(object obj)
    {
        foreach (TopLevelDeviceViewModel d in FilteredDevices)
        {
            d.IsSelected = true;
        }
    }

    private void OnDeviceTextBlockOnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Double-clicking does nothing in the wizard.
        if (TabContext == TabContext.Wizard)
        {
            return;
        }

        // on double-click, open the CT-Object device editor
        if (e.ClickCount != 2)
        {
            return;
        }

        if (sender is not TextBlock {DataContext: LinkDeviceViewModel} textBlock)
        {
            return;
        }

        IMetaObject linkDev = (textBlock.DataContext as LinkDeviceViewModel)?.MetaObject;
        if (linkDev == null)
        {
            return;
        }

        // Saves before opening the module editor and reloads afterwards, so each side works on the
        // other's latest state.
        Network.Save(true);

        // defaults to default, which the module is
        EditorViewHelper.OpenEditorView(linkDev.ProjectHandle, linkDev.ObjectGuid, LinkDeviceEditorFactory.TypeGuid);

        // reload the network
        Network.Reload();
    }

    /// <summary>
    ///     Keep a selected device while devices are checked or unchecked
    /// </summary>
    private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (_building)
        {
            return;
        }

        if (e.PropertyName != "IsSelected")
        {
            return;
        }

        // Reads Section.WriteModel into dirty.
        bool dirty = Section.WriteModel;

        //  there should always be a selected device
        if (sender is LinkDeviceViewModel dev)
        {
            // When the current master is unchecked, the master moves to the first checked option,
            // or to null if none is checked.
            if (dev == SelectedDevice)
            {
                if (dev.IsSelected != null && !(bool)dev.IsSelected)
                {
                    //  select the first available
                    SelectedDevice = FilteredLinkDevices.FirstOrDefault(d => d.IsSelected != null && d.IsSelected.Value);
                }
            }
            else
            {
                // When there is no master, the first option the user checks becomes the master.
                if (SelectedDevice == null)
                {
                    if (dev.IsSelected != null && dev.IsSelected.Value)
                    {
                        SelectedDevice = dev;
                    }
                }
            }
        }
    }

    /// <summary>
    ///     Ensure we have no more than one option module for each drive selected when using Sync and the Wizard
    /// </summary>
    private void OnOptionDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (_building)
        {
            return;
        }

        if (e.PropertyName != "IsSelected")
        {
            return;
        }

        if (sender is not LinkDeviceViewModel dev)
        {
            return;
        }

        if (TabContext != TabContext.Wizard)
        {
            return;
        }

        if (!Section.IsSyncSection)
        {
            return;
        }

        // Unchecking needs no action. This return also ends the PropertyChanged events raised by
        // the unchecks below, so they do not recurse.
        if (!dev.IsSelected.Value)
        {
            return;
        }

        // get the parent top level device
        TopLevelDeviceViewModel deviceInfo = FilteredDevices.FirstOrDefault(d => d.MetaObject.ObjectGuid == dev.Parent?.MetaObject.ObjectGuid);
        // Options are matched to their drive by the parent's ObjectGuid. Nothing happens when at
        // most one option is checked.
        if (deviceInfo?.Options == null || deviceInfo.Options.Count(opt => opt.IsSelected.Value) <= 1)
        {
            return;
        }

        // remove check from any other option modules attached to this drive
        foreach (LinkDeviceViewModel optionDevice in deviceInfo.Options.Where(opt => opt.MetaObject.ObjectGuid != dev.MetaObject.ObjectGuid))
        {
            optionDevice.IsSelected = false;
        }
    }
}
