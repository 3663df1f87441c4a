/*
 * Lets the user open a .project or .library file by dropping it on the main IDE window. Once the
 * engine is available, it enables dropping on the main form and every nested control and attaches
 * the same DragEnter and DragDrop handlers to each. DragEnter allows a copy for any dropped file
 * list. DragDrop accepts only a single file with one of those extensions and runs the file-open
 * command on it.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Commands;
using FenveZa.MachineControlStudio.Common.Guids;
using System.Reflection;
using _3S.ElreVia.Core;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Customisation.SystemEventHandlers
{
    [SystemInterface("FenveZa.Elrevia.Customisation.SystemEventHandlers.DragDropHandler")]
    [TypeGuid("{C5FD6A11-2A01-4E50-A5B7-DE4F6EE25D0C}")]
    class DragDropHandler : SystemInstanceEventHandlerBase
    {
        private static Form _mainForm;

        protected override SystemInstanceFlags WaitFor => SystemInstanceFlags.Engine;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _mainForm = SystemInstances.EngineOrNull?.Frame.Form;

            if (_mainForm != null)
            {
                _mainForm.AllowDrop = true;
                _mainForm.DragDrop += Ctrl_DragDrop;
                _mainForm.DragEnter += Ctrl2_DragEnter;
                // The control tree is walked only once, so controls added to the form later get no
                // drop handlers.
                AddDragDropToChildControls(_mainForm);
            }
    }

        private void AddDragDropToChildControls(Control ctrl)
        {
            foreach (Control childCtrl in ctrl.Controls)
            {
                if (childCtrl is WebBrowser)
                {
                    ((childCtrl as WebBrowser)).AllowWebBrowserDrop = true;
                }
                else
                {
                    childCtrl.AllowDrop = true;
                }
                childCtrl.DragDrop += Ctrl_DragDrop;
                childCtrl.DragEnter += Ctrl2_DragEnter;
                if (childCtrl.HasChildren)
                {
                    AddDragDropToChildControls(childCtrl);
                }
            }
        }

        private void Ctrl2_DragEnter(object sender, DragEventArgs e)
        {
            // Without returnEventData, IsValidDragDropFile returns "true" for any file list, so
            // the extension check happens only on the drop.
            e.Effect = (IsValidDragDropFile(e) == "true") ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void Ctrl_DragDrop(object sender, DragEventArgs e)
        {
            string openProjectFile = IsValidDragDropFile(e, returnEventData: true);
            if (openProjectFile != string.Empty)
            {
                // A drop is ignored when the sender has a private _treeTableView field of type
                // TreeTableView.
                if (sender.GetType().GetField("_treeTableView", BindingFlags.NonPublic | BindingFlags.Instance)?.FieldType.FullName != "_3S.ElreVia.Controls.Controls.TreeTableView")
                {
                    // With no primary project the file opens at once. Otherwise it opens only on a
                    // Yes answer; a null dialog manager gives null, which is not Yes.
                    if (APEnvironment.EngineOrNull.Projects?.PrimaryProject == null ||
                        APEnvironment.MessageDialogManager?.ShowDialog(new DragOpenMessageDialogue()) == MessageDialogResult.Yes)
                    {
                        APEnvironment.CommandManagerOrNull?.GetCommand(CommandGuids.Elrevia.FileOpenCommand)?.ExecuteBatch(new[] { openProjectFile });  //Open the project...
                    }
                }
            }
        }

        /// <summary>
        /// The result depends on the input and the flag. Data that is not a file list gives empty.
        /// A file list with returnEventData false gives "true". With returnEventData true, the path
        /// is returned only if exactly one file ending in .project or .library (in any letter case)
        /// was dropped; otherwise the result is empty. Dropping A.PROJECT yields its path, while
        /// two .project files yield empty.
        /// </summary>
        private string IsValidDragDropFile(DragEventArgs eData, bool returnEventData = false)
        {
            if (eData.Data.GetDataPresent(DataFormats.FileDrop) && eData.Data.GetData(DataFormats.FileDrop) is string[])
            {
                if (returnEventData)
                {
                    var ddFilenames = (string[])eData.Data.GetData(DataFormats.FileDrop);
                    if ((ddFilenames.Length == 1) && ((System.IO.Path.GetExtension(ddFilenames[0])?.ToLower() == ".project") ||
                           (System.IO.Path.GetExtension(ddFilenames[0])?.ToLower() == ".library")))
                    {
                        // .project or .library file being opened
                        return ddFilenames[0];
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return "true";
                }
            }
            return string.Empty;
        }
    }
}
