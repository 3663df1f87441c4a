/*
 * Provides the options page that lists every suppressible dialog from the dialog manager, grouped
 * by each dialog's Group text. Each row has a check box meaning "shown" and a column for the
 * default response of hidden prompts. Each row's Tag holds a tuple of the dialog, its default
 * result and a shown flag. Unchecking a row fills in the default result, and Save writes every
 * row's hidden state and result through MessageDialogOptionHelper.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    public partial class MessageDialogOptionControl : UserControl
    {
        public MessageDialogOptionControl()
        {
            InitializeComponent();

            foreach (IMessageDialog dialog in Manager.GetAllDialogs())
            {
                if (dialog is ISupressibleMessageDialog)
                {
                    ISupressibleMessageDialog taskDialog = dialog as ISupressibleMessageDialog;

                    Guid guid = CoreHelper.GetTypeGuid(taskDialog);
                    bool isHidden = MessageDialogOptionHelper.GetDialogIsHidden(guid);
                    // Only prompts have a stored response; other dialogs carry None.
                    MessageDialogResult result = dialog is IPromptMessageDialog ? MessageDialogOptionHelper.GetDialogDefaultResult(guid) : MessageDialogResult.None;

                    ListViewItem item = new ListViewItem(taskDialog.Caption) {Checked = !isHidden, Tag = new Tuple<ISupressibleMessageDialog, MessageDialogResult, Boolean>(taskDialog, result, !isHidden), ToolTipText = taskDialog.Text };

                    // The response column is filled only for hidden prompts, but every row gets
                    // the sub-item so that SubItems[1] exists in the check handler.
                    if (isHidden && dialog is IPromptMessageDialog)
                    {
                        item.SubItems.Add(result.ToString());
                    }
                    else
                    {
                        item.SubItems.Add(string.Empty);
                    }

                    // Groups are matched by header text, so dialogs with the same Group string
                    // share one group, which is created on first use.
                    ListViewGroup group = listViewDialogs.Groups.OfType<ListViewGroup>().FirstOrDefault(it => it.Header == taskDialog.Group);

                    if (group == null)
                    {
                        group = new ListViewGroup(taskDialog.Group);
                        listViewDialogs.Groups.Add(group);
                    }

                    item.Group = group;

                    listViewDialogs.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Null if the environment's manager is not a MessageDialogManager.
        /// </summary>
        private MessageDialogManager Manager => APEnvironment.MessageDialogManager as MessageDialogManager;

        private void buttonRestoreAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewDialogs.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary>
        /// The check handler is attached on Load, after the constructor has set each row's initial
        /// Checked state, so building the list does not prompt for responses.
        /// </summary>
        private void HiddenDialogsOptionControl_Load(object sender, EventArgs e)
        {
            listViewDialogs.ItemChecked += listViewDialogs_ItemChecked;
        }

        private void listViewDialogs_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            Tuple<ISupressibleMessageDialog, MessageDialogResult, Boolean> tuple = e.Item.Tag as Tuple<ISupressibleMessageDialog, MessageDialogResult, Boolean>;

            if (tuple != null)
            {
                if (e.Item.Checked)
                {
                    e.Item.Tag = new Tuple<ISupressibleMessageDialog, MessageDialogResult, Boolean>(tuple.Item1, tuple.Item2, true);
                    e.Item.SubItems[1].Text = string.Empty;
                }
                else
                {
                    // Ok is kept for dialogs that are not prompts, and these get no response text.
                    MessageDialogResult defaultResult = MessageDialogResult.Ok;

                    IPromptMessageDialog promptDialog = tuple.Item1 as IPromptMessageDialog;
                    if (promptDialog != null)
                    {
                        // A single button, or none, leaves no choice, so its value is cast
                        // straight to a result, relying on the two enums sharing numbers;
                        // otherwise the dialog is shown through the manager and the user's answer
                        // becomes the default.
                        if (MessageDialogHelperMethods.IsSingleButton(promptDialog.Buttons))
                        {
                            defaultResult = (MessageDialogResult)promptDialog.Buttons;
                        }
                        else
                        {
                            defaultResult = Manager.ShowDialog(tuple.Item1, false, true);
                        }

                        e.Item.SubItems[1].Text = defaultResult.ToString();
                    }

                    e.Item.Tag = new Tuple<ISupressibleMessageDialog, MessageDialogResult, Boolean>(tuple.Item1, defaultResult, false);
                }
            }
        }

        /// <summary>
        /// Writes every row whether or not it changed, saving the hidden flag as the inverse of
        /// Checked and the result from the Tag; it always returns true and leaves message and
        /// errorControl unset.
        /// </summary>
        internal bool Save(ref string message, ref Control errorControl)
        {
            foreach (ListViewItem item in listViewDialogs.Items)
            {
                Tuple<ISupressibleMessageDialog, MessageDialogResult, Boolean> tuple = item.Tag as Tuple<ISupressibleMessageDialog, MessageDialogResult, Boolean>;

                if (tuple != null)
                {
                    MessageDialogOptionHelper.SaveDialog(CoreHelper.GetTypeGuid(tuple.Item1), !item.Checked, tuple.Item2);
                }
            }

            return true;
        }
    }
}
