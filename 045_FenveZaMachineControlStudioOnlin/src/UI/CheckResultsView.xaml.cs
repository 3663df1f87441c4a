/*
 * Code-behind for the results dialog window: it makes the window a dialog owned by the main frame
 * and sends hyperlink clicks to the online help service as topics.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using FenveZa.ElreVia.DralaTia.View;
using FenveZa.ElreVia.DralaTia.WpfHelpers;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;

namespace FenveZa.MachineControlStudio.OnlineRuleService.UI
{
    public partial class CheckResultsView : WindowView
    {
        public CheckResultsView()
        {
            InitializeComponent();

    		 WindowHelper.MakeDialogWindow(this);
	    	 WindowHelper.SetOwnerFromHWnd(this,SystemInstances.FrameForm.Handle);
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            var uri = e.Uri.ToString();
            if (!string.IsNullOrWhiteSpace(uri))
            {
                // The link's URI text is passed as the help topic; when no service instance comes
                // back, ?. skips the call.
                var helpService = CoreHelper.CreateInstanceSafe<IOnlineHelpService>(ObjectGuids.Elrevia.OnlineHelpService);
                helpService?.ShowTopic(uri);
            }
        }
    }
}
