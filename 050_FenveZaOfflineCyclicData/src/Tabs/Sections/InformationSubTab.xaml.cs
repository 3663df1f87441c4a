/*
 * Turns a local help file path into an absolute URI for the embedded browser, and diverts
 * navigation to compiled-help topic links to the online help service instead of letting the
 * browser load them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using FenveZa.ElreVia.Plugins.Common.Data;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.OnlineHelp;

namespace FenveZa.OfflineCyclicData.Tabs.Sections;

/// <summary>
///     Interaction logic for InformationSubTab.xaml
/// </summary>
public partial class InformationSubTab
{
    public string CyclicDataSourceUri { get; private set; } // the Help URL

    internal static string ViewInfoId = "TAB_Information";

    public InformationSubTab(TabContext mode) : base(mode)
    {
        string localFilePath = AdditionalDeviceDataManager.GetFilePath(string.Empty, KnownDataFiles.CyclicDataFeatureHelp);
        // When no help file path is found, CyclicDataSourceUri stays null.
        if (!string.IsNullOrEmpty(localFilePath))
        {
            CyclicDataSourceUri = new Uri(localFilePath).AbsoluteUri;
        }

        InitializeComponent();
        Info = new TabInfo(ViewInfoId, "Information", "Help on mapping data between FenveZa devices using RTMoE.");
        DataContext = this;
    }

    private void WebBrowser_OnNavigating(object sender, NavigatingCancelEventArgs e)
    {
        // The comparison is lowercased, so ".CHM::" links match too.
        if (e.Uri is { AbsoluteUri: not null } && e.Uri.AbsoluteUri.ToLowerInvariant().Contains(".chm::"))
        {
            IOnlineHelpService helpService = CoreHelper.CreateInstanceSafe<IOnlineHelpService>(ObjectGuids.Elrevia.OnlineHelpService);
            helpService?.ShowTopic(e.Uri.AbsoluteUri);
            // Navigation is cancelled even when the help service could not be created, so the
            // browser never follows these links.
            e.Cancel = true;
        }
    }
}
