/*
 * Describes a suppressible Yes/No prompt, grouped under PLCopen, that warns that switching a
 * device to one without PLCopen support deletes its axis devices. ObjectMonitor shows it before
 * such an update and cancels only on No.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Customisation.MessageDialogs;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    [TypeGuid("{44A4D0A6-CEA7-4469-A902-6BB265A06DF2}")]
    internal class DeleteAxisOnUpgradeMessageDialog : ISupressiblePromptMessageDialog
    {
        public MessageDialogStandardButtons Buttons => MessageDialogStandardButtons.Yes | MessageDialogStandardButtons.No;
        public string Caption => "Update to Non-PLCopen Drive";
        public string Group => "PLCopen";
        public MessageDialogStandardIcon Icon => MessageDialogStandardIcon.UserIcon;
        public string Text => "Updating this device to one which doesn't support PLCopen will cause the axis devices to be deleted.\n\nDo you wish to continue?";
    }
}
