/*
 * Shows plugin message dialogs as Windows task dialogs centred on the main frame window, and
 * records a user's choice to hide them. The public ShowDialog offers the hide checkbox only for
 * ISupressibleMessageDialog and never forces. The internal overload skips the dialog and returns
 * the helper's default result when there is no UI, in canary mode, or when the dialog is hidden
 * and not forced. Otherwise ShowTaskDialog shows it and reports the checkbox state. GetAllDialogs
 * instantiates each IMessageDialog type registered in the plugin cache.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ElreVia = global::_3S.ElreVia;


namespace FenveZa.Elrevia.Customisation.MessageDialogs

{
    [TypeGuidAttribute("{C7A37747-D507-4C2B-BD90-F1E89D5DD9B9}")]
    [SystemInterface("FenveZa.Elrevia.Customisation.ViewModifiers.MessageDialogManager")]
    public class MessageDialogManager : IMessageDialogManager
    { 
        #region IMessageDialogManager Members

        public void taskDialog_Opened(object sender, EventArgs e)
        {
            var taskDialog = sender as TaskDialog;
            if (taskDialog != null)
            {
                // for some reason the taskdialog.Icon doesn't actually set the icon, on opened event it doesn't have the icon assigned, so have to do it
                taskDialog.Icon = taskDialog.Icon;
                taskDialog.InstructionText = taskDialog.InstructionText; // force refresh to draw actual icon was being drawn over the icon
            }
        }

        private MessageDialogResult ShowTaskDialog(string text, string instructionText, MessageDialogStandardButtons buttons,
            MessageDialogStandardIcon icon, bool allowHide, out bool hideDialog)
        {
            TaskDialog tDialog = new TaskDialog();
            tDialog.Caption = FenveZa.ElreVia.Plugins.Common.CTIdentifiers.ProductName;
            tDialog.InstructionText = instructionText;
            tDialog.Text = text;
            // These casts map by numeric value, so each message-dialog button and icon member must
            // equal the value of its task-dialog counterpart; the same holds for the result cast
            // below.
            tDialog.StandardButtons = (TaskDialogStandardButtons)buttons;
            tDialog.Icon = (TaskDialogStandardIcon)icon;
            tDialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
             tDialog.OwnerWindowHandle = _3S.ElreVia.Core.SystemInstances.FrameForm.Handle;

            if (allowHide)
            {
                // The checkbox wording depends on whether the dialog has one button or several.
                tDialog.FooterCheckBoxText = MessageDialogHelperMethods.IsSingleButton(buttons) ? global::FenveZa.Elrevia.Customisation.Properties.Resources.SingleOptionCheckboxText : global::FenveZa.Elrevia.Customisation.Properties.Resources.MultiOptionCheckboxText;
                tDialog.FooterCheckBoxChecked = false;
            }

            tDialog.Opened += new EventHandler(taskDialog_Opened);
            TaskDialogResult result;
            try
            {
                result = tDialog.Show();
                // A null checkbox state counts as not hidden.
                hideDialog = tDialog.FooterCheckBoxChecked ?? false;
            }
            finally
            {
                // A new delegate to the same method compares equal, so this removes the handler
                // added above even if Show throws.
                tDialog.Opened -= new EventHandler(taskDialog_Opened);
            }

            return (MessageDialogResult)result;
        }

        internal MessageDialogResult ShowDialog(IMessageDialog dialog, bool allowHide, bool force)
        {
            Guid dialogGuid = dialog.GetTypeGuid();
            // force overrides only the hidden flag; no-UI runs and canary mode still skip the
            // dialog.
            if (CoreHelper.IsRunningNoUi() || APEnvironment.InCanaryMode || (MessageDialogOptionHelper.GetDialogIsHidden(dialogGuid) && !force))
            {
                return MessageDialogOptionHelper.GetDialogDefaultResult(dialogGuid);
            }

            bool dialogHidden;
            // The dialog caption becomes the instruction heading, while the window title is the
            // product name; non-prompt dialogs get no standard buttons.
            MessageDialogResult result = ShowTaskDialog(dialog.Text, dialog.Caption,
                dialog is IPromptMessageDialog ? ((IPromptMessageDialog)dialog).Buttons : MessageDialogStandardButtons.None,
                dialog.Icon, allowHide, out dialogHidden);

            if (dialogHidden)
            {
                // Example: ticking the box and pressing Yes saves Yes with the hidden flag, so
                // later unforced calls skip the dialog and take the helper's default result.
                MessageDialogOptionHelper.SaveDialog(dialogGuid, true, result);
            }

            return result;
        }

        public List<IMessageDialog> GetAllDialogs()
        {
            var messageDialogs = new List<IMessageDialog>();
            foreach (Guid dialogGuid in  _3S.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetTypes(
  typeof(IMessageDialog).FullName))
            {
                // Types whose instance comes back null are left out; each call builds fresh
                // instances.
                var messageDialog = dialogGuid.CreateInstanceSafe<IMessageDialog>();
                if (messageDialog != null)
                {
                    messageDialogs.Add(messageDialog);
                }
            }

            return messageDialogs;
        }

        #endregion IMessageDialogManager Members

        #region ICommonMessageDialog Members

        public MessageDialogResult ShowDialog(IMessageDialog dialog)
        {
            return ShowDialog(dialog, dialog is ISupressibleMessageDialog, false);
        }

        #endregion ICommonMessageDialog Members
    }
}
