using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using _3S.ElreVia.Core;
using FenveZa.ElreVia.Plugins.Common.Data;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Sections;

/// <summary>
///     Interaction logic for DownloadSubTab.xaml
/// </summary>
public partial class DownloadSubTab
{
    #region Fields

    private DelegateCommand _downloadCommand;

    private bool _showNoDownloadTip;

    #endregion

    #region Properties

    /// <summary>
    /// CanExecute also updates ShowNoDownloadTip, so the tip refreshes whenever WPF requeries the
    /// command.
    /// </summary>
    public DelegateCommand DownloadCommand => _downloadCommand ?? (_downloadCommand = new DelegateCommand(OnDownloadCommandExecute, OnCanDownloadExecute));

    public bool RunAfterDownload
    {
        // Stored through OptionManager rather than in the tab. The setter always raises the change
        // event.
        get => OptionManager.GetRunAfterDownload();
        set
        {
            OptionManager.SetRunAfterDownload(value);
            OnPropertyChanged(nameof(RunAfterDownload));
        }
    }

    public bool ShowNoDownloadTip
    {
        get => _showNoDownloadTip;

        set
        {
            if (_showNoDownloadTip == value)
            {
                return;
            }

            _showNoDownloadTip = value;
            OnPropertyChanged(nameof(ShowNoDownloadTip));
        }
    }

    #endregion

    public DownloadSubTab(TabContext context) : base(context)
    {
        InitializeComponent();
        Info = new TabInfo("TAB_Download", Properties.Resources.DownloadSubTab_Title, Properties.Resources.DownloadSubTab_Description);
        DataContext = this;
    }

    /// <summary>
    ///     If we are not connected to a device, show a tip to do this later
    /// </summary>
    /// <param name="obj">Unused</param>
    /// <returns>True when a writable network is available</returns>
    private bool OnCanDownloadExecute(object obj)
    {
        // A missing or read-only network disables the download and shows the tip.
        ShowNoDownloadTip = Network == null || Network.IsReadOnly;

        return !ShowNoDownloadTip;
    }

    /// <summary>
    ///     Implement using the DownloadCommand in the pou-object plugin
    /// </summary>
    /// <param name="obj">Unused</param>
    private void OnDownloadCommandExecute(object obj)
    {
        MsgSvr.Clear();

        // If the command manager is not an ICommandManager12, nothing happens and no message is
        // logged.
        ICommandManager12 commandManager = SystemInstances.Engine.CommandManager as ICommandManager12;
        if (commandManager == null)
        {
            return;
        }

        try
        {
            // The batch strings are passed as the arguments of the command with this GUID.
            commandManager.ExecuteCommand(new Guid("{fe09b175-5f71-413a-b5ed-253520184b64}"), CreateBatch());
        }
        catch (Exception e)
        {
            // should never fail, but log a message if it does
            MsgSvr.LogError(Guid.Empty, e.Message);
        }
    }

    /// <summary>
    ///     Create a list of all the devices and options to be downloaded (from the section)
    /// </summary>
    /// <returns>List of applications to download</returns>
    private string[] CreateBatch()
    {
        // root gateways are collected separately and added last
        List<Guid> rootGatewayGuids = [];
        // Resulting order: normal applications in device order, then root gateways, then option
        // flags. For options A and B, root gateway G and RunAfterDownload set: A, B, G,
        // online-change=never, init-persistent-vars, delete-old-apps, start-all-apps.
        List<string> applications = [];

        // just send all the selected devices for this section for now, otherwise we'll have difficulty setting flags for each one
        // as we'll be iterating again to find the device guid

        foreach (DeviceObjectWrapper device in Network.TopLevelDevices)
        {
            // A fresh view model is built here. Membership comes from Section.SectionDevices, not
            // from the Devices tab's checkboxes.
            TopLevelDeviceViewModel deviceInfo = new(device, true);
            if (FenveZa.MachineControlStudio.Common.Helpers.DeviceTypeHelper.IsCoupler(deviceInfo.MetaObject))
            {
                // On couplers the Ethernet device is treated as an option so that its application
                // is included.
                deviceInfo.Options.Add(deviceInfo.FittedEthernet);
            }

            // don't do this selecting the device object, see ProjectHelper.GetDevicePrefixedApplicationName to understand why
            foreach (LinkDeviceViewModel item in deviceInfo.Options)
            {
                // Only devices that are members of the section are downloaded.
                if (Section.SectionDevices.Contains(item.MetaObject.ObjectGuid))
                {
                    // skip COM objects
                    if (item.ApplicationGuid == Guid.Empty)
                        continue;

                    // root gateway??
                    if (item.GatewayMode == GatewayMode.StrictGateway)
                    {
                        rootGatewayGuids.Add(item.ApplicationGuid);
                    }
                    else
                    {
                        applications.Add(ProjectHelper.GetDevicePrefixedApplicationName(item.ApplicationGuid));
                    }
                }
            }
        }

        applications.AddRange(rootGatewayGuids.Select(ProjectHelper.GetDevicePrefixedApplicationName));

        // Flags come after all application names. start-all-apps is added only when
        // RunAfterDownload is true.
        applications.Add("online-change=never");
        applications.Add("init-persistent-vars");
        applications.Add("delete-old-apps");

        if (RunAfterDownload)
        {
            applications.Add("start-all-apps");
        }

        return applications.ToArray();
    }
}
