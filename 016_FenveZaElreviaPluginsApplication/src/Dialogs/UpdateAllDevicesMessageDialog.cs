using FenveZa.Elrevia.Customisation.MessageDialogs;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Dialogs
{
    /// <summary>
    /// A class for the message dialog when updating all devices to a new firmware.
    /// Shows a prompt message dialog that warns the user about a project upgrade.
    /// </summary>
    [TypeGuid("{0E966BE0-D06F-49C0-94D5-EB7EE373FC7B}")]
    public class UpdateAllDevicesMessageDialog : IMessageDialog, IPromptMessageDialog
    {
        /// <summary>
        /// Caption, group, icon and text are read by the host's prompt dialog service, which finds
        /// this class through its type GUID.
        /// </summary>
        public string Caption => "Upgrade project storage format";

        public string Group => "Project Operations";

        public MessageDialogStandardIcon Icon => MessageDialogStandardIcon.Upgrade;

        /// <summary>
        /// The text promises that Cancel leaves every device un-updated and that nothing on disk
        /// changes until the next save, so callers must keep both behaviours true.
        /// </summary>
        public string Text => "Updating all devices may require upgrading the storage format for this project." +
            "\n\n- If you click \"OK\", all changes in your project can be saved without loss of data," +
            " however you may not be able to open this project with previous versions of Machine Control Studio any more." +
            "\n- If you click \"Cancel\", no devices in the project will be updated.\n\nIn either case, the project file stored on disk" +
            " will not be affected until you save the project the next time.";

        /// <summary>
        /// Only OK goes on with the update; Cancel must abort it, as the message text states.
        /// </summary>
        public MessageDialogStandardButtons Buttons => MessageDialogStandardButtons.OKCancel;
    }
}
