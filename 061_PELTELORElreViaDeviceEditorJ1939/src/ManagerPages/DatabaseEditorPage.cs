/*
 * Edits the set of installed J1939 databases for a manager device. Installing copies chosen .dbc
 * or .db files into the database folder as .db files, uninstalling deletes the selected files, and
 * one entry can be made the default. Register must run before Reload or Save, because it creates
 * the UpdateHandler that loads and saves the ManagerConfigModel the list box shows. After an
 * install or uninstall, editors opened for the other J1939 managers are reloaded.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_j1939_manager_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/j1939_manager_database.htm")]
    public partial class DatabaseEditorPage : EditorPageBase, IEditorPageAppearance
    {
        /// <summary>
        /// Created in Register and disposed in Unregister; Reload and Save use it without a null
        /// check, so they need Register to have run.
        /// </summary>
        private UpdateHandler _updateHandler;
        /// <summary>
        /// Guid.Empty when the editor frame, device or meta object is missing; used only to skip
        /// this manager when reloading other editors.
        /// </summary>
        private Guid _managerGuid;

        public DatabaseEditorPage()
        {
            InitializeComponent();
        }

        internal void Register(IConnectorEditor editor)
        {
            ((System.ComponentModel.ISupportInitialize)_managerConfigBindingSource).BeginInit();
            
            _managerGuid = editor.ConnectorEditorFrame?.GetAssociatedDeviceObject(false)?.MetaObject?.ObjectGuid ?? Guid.Empty;
            
            // The handler receives the same model instance that is bound to the list below, so
            // reloading it refills what the page shows.
            _updateHandler = new UpdateHandler(editor, _configModel);
            _updateHandler.Reload();
            editor.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, false);

            _managerConfigBindingSource.DataSource = _configModel;
            ((System.ComponentModel.ISupportInitialize)_managerConfigBindingSource).EndInit();
            // Mono's binding drops the list's member while the model is only the designer's type, and reads the
            // list anew only when the model's binding is reset.
            databaseListBindingSource.DataMember = "DatabaseList";
            _configModel.PropertyChanged += (sender, e) => _managerConfigBindingSource.ResetBindings(true);
        }

        internal void Unregister()
        {
            _updateHandler.Dispose();
        }
        /// <summary>
        /// Field initializers run before the constructor body, so the model exists when Register
        /// hands it to the UpdateHandler.
        /// </summary>
        private ManagerConfigModel _configModel = new ManagerConfigModel();

        public override string PageName
        {
            get { return Strings.DatabasePageName; }
        }

        public override byte EditorPageSelectionIdentifier
        {
            get { return 0; }
        }

        public string PageIdentifier {
            get { return "DatabaseEditorPage"; }
        }

        public void Reload()
        {
            _updateHandler.Reload();
            RefreshToolbarButtons();
            _databaseListBox.ClearSelected();
            // The list allows several selected items, so clearing first leaves the default
            // database as the only selection.
            _databaseListBox.SelectedItem = _configModel.DefaultDatabaseNode;
        }

        /// <summary>
        /// Every editor opened in the primary project for each other manager device in the buffer
        /// is reloaded; this page's own manager is skipped.
        /// </summary>
        private void ReloadAllOpenedDatabaseEditors()
        {
            foreach (Guid deviceGuid in APEnvironment.J1939Singleton.J1939ManagerDeviceBuffer.DeviceGuids)
            {
                if (deviceGuid == _managerGuid) continue;

                foreach (IEditor e in APEnvironment.Engine.EditorManager.GetEditors(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceGuid))
                {
                    e.Reload();
                }
            }
        }

        public void Save(bool bCommit)
        {
            _updateHandler.Save(bCommit);
        }

        private void OnInstallClick(object sender, EventArgs e)
        {
            string destination = string.Empty;
            _openFileDialog.FileName = string.Empty;

            // The extension test reads FileName, the first chosen file, while the loop below
            // processes every entry of FileNames; a cancelled dialog does nothing.
            if (_openFileDialog.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK && 
                (_openFileDialog.FileName.EndsWith(".dbc", StringComparison.InvariantCultureIgnoreCase) ||
                _openFileDialog.FileName.EndsWith(".db", StringComparison.InvariantCultureIgnoreCase)))
            {
                var lengthOp = APEnvironment.Engine.StartLengthyOperation();
                try
                {
                    // One progress step per chosen file; an abort request is honoured only between
                    // files.
                    lengthOp.NextTask(Strings.InstallingDatabase, _openFileDialog.FileNames.Length, string.Empty);
                    lengthOp.Abortable = true;
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    foreach (var filePath in _openFileDialog.FileNames)
                    {
                        if (lengthOp.Aborting)
                            break;

                        lengthOp.TaskProgress(filePath);
                        // The target keeps the base name and always ends in .db, so Truck.dbc and
                        // Truck.db both map to Truck.db in the database folder.
                        destination = Path.Combine(J1939Helper.GetDatabaseFolder(), Path.GetFileNameWithoutExtension(filePath) + ".db");
                        if (AuthFile.Exists(destination))
                        {
                            // The prompt defaults to No; a declined file clears destination and is
                            // skipped, leaving the installed copy untouched.
                            if (APEnvironment.MessageService.Prompt(string.Format(Strings.DatabaseAlreadyInstalled, Path.GetFileNameWithoutExtension(filePath)), PromptChoice.YesNo, PromptResult.No, "DatabaseAlreadyInstalled") != PromptResult.Yes)
                            {
                                destination = string.Empty;
                                continue;
                            }

                            AuthFile.Delete(destination);
                        }
                        try
                        {
                            // The source file is opened through DAOFactory and written to the
                            // target; a reported failure or thrown exception only shows an error,
                            // and the loop moves on.
                            using (var daoFactory = DAOFactory.GetDaoFactory(filePath))
                            {
                                if (!daoFactory.SaveToFile(destination, out var errMessage))
                                {
                                    APEnvironment.MessageService.Error(string.Format(Strings.DatabaseInstallError,
                                                                                          Path.GetFileNameWithoutExtension(filePath),
                                                                                          errMessage), "DatabaseInstallError");
                                }
                            }
                        }
                        catch (Exception databaseEx)
                        {
                            APEnvironment.MessageService.Error(databaseEx.Message, databaseEx.Message);
                        }

                        // The list is rebuilt after each file, whether or not it was installed.
                        _configModel.RefreshDatabaseList();
                    }
                }
                catch (Exception ex)
                {
                    // An error outside the per-file try ends the loop; the finally block still
                    // restores the cursor, refreshes the buttons and reloads the other editors.
                    APEnvironment.MessageService.Error(ex.Message, ex.Message);
                }
                finally
                {
                    lengthOp.Finish();
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
                    RefreshToolbarButtons();
                    ReloadAllOpenedDatabaseEditors();
                }
            }

            // destination holds the target of the last file handled, or is empty if that file was
            // declined, so at most that last database is selected and made default; if saving it
            // failed, no matching node is found.
            if (!string.IsNullOrEmpty(destination))
            {
                DatabaseNode selectedNode = _configModel.DatabaseList.FirstOrDefault(node => node.FilePath.Equals(destination));
                if (selectedNode != null)
                {
                    _databaseListBox.SelectedItem = selectedNode;
                    _configModel.DefaultDatabaseNode = selectedNode;
                }
            }
        }
        
        /// <summary>
        /// Needs at least one selected entry and a Yes answer; each selected file is deleted, and a
        /// failing delete is silently skipped.
        /// </summary>
        private void OnUninstallClick(object sender, EventArgs e)
        {
            if (_databaseListBox.SelectedItems.Count > 0 && APEnvironment.MessageService.Prompt(Strings.UninstallDatabaseMessage, PromptChoice.YesNo, PromptResult.No, "UninstallDatabaseMessage") == PromptResult.Yes)
            {
                bool isDefaultDatabaseUninstalled = false;
                foreach (var selectedItem in _databaseListBox.SelectedItems)
                {
                    var item = selectedItem as DatabaseNode;
                    string selectedUri = item?.FilePath;
                    try
                    {
                        AuthFile.Delete(selectedUri);

                        if (item != null && item.IsDefaultDatabase)
                        {
                            isDefaultDatabaseUninstalled = true;
                        }
                    }
                    catch
                    {
                        // ignored 
                    }
                }

                if (isDefaultDatabaseUninstalled)
                {
                    // Nodes compare by FilePath, so the pre-installed database becomes the default
                    // when it is in the list; this is set before the list is refreshed below.
                    DatabaseNode preInstalledNode = _configModel.DatabaseList.FirstOrDefault(database => database.Equals(new DatabaseNode(_configModel.PreInstalledDatabase)));
                    if (preInstalledNode != null)
                    {
                        _configModel.DefaultDatabaseNode = preInstalledNode;
                    }
                }

                _configModel.RefreshDatabaseList();
                RefreshToolbarButtons();
                ReloadAllOpenedDatabaseEditors();
            }
        }

        private void SetAsDefaultClick(object sender, EventArgs e)
        {
            if (_databaseListBox.SelectedItem != null)
            {
                // Double-click also routes here, where SelectedItem is the first of possibly
                // several selected entries.
                _configModel.DefaultDatabaseNode = _databaseListBox.SelectedItem as DatabaseNode;
            }
        }

        /// <summary>
        /// Uninstall is enabled when at least one entry is selected and none of them is the
        /// pre-installed database; Set as default needs exactly one selection.
        /// </summary>
        private void RefreshToolbarButtons()
        {
            bool isPreInstalled = false;
            foreach (var selectedItem in _databaseListBox.SelectedItems)
            {
                isPreInstalled = ((DatabaseNode)selectedItem).Equals(new DatabaseNode(_configModel.PreInstalledDatabase));
                if (isPreInstalled)
                {
                    break;
                }
            }
            _btUninstall.Enabled = !isPreInstalled && _databaseListBox.SelectedItems.Count > 0;
            _btSetAsDefault.Enabled = _databaseListBox.SelectedItems.Count == 1;
        }

        private void _databaseListBox_DoubleClick(object sender, EventArgs e)
        {
            SetAsDefaultClick(null, EventArgs.Empty);
        }

        private void _databaseListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshToolbarButtons();
        }
    }

    /// <summary>
    /// A database list entry identified only by its FilePath: equality and hash code ignore
    /// IsDefaultDatabase, so two nodes for the same path are equal.
    /// </summary>
    public class DatabaseNode
    {
        public DatabaseNode(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public bool IsDefaultDatabase { get; set; }

        public string DisplayName
        {
            get
            {
                // For example C:\db\Truck.db shows as Truck, followed by a space and
                // Strings.Default when it is the default.
                return IsDefaultDatabase ? Path.GetFileNameWithoutExtension(FilePath) + " " + Strings.Default : Path.GetFileNameWithoutExtension(FilePath);
            }
        }

        public override bool Equals(object obj)
        {
            // Delegates to the protected overload on the other object, so null or any
            // non-DatabaseNode gives false.
            return (obj as DatabaseNode)?.Equals(this) ?? false;
        }

        protected bool Equals(DatabaseNode other)
        {
            return FilePath == other.FilePath;
        }

        public override int GetHashCode()
        {
            // A null path hashes to 0, consistent with the string comparison in Equals treating
            // two null paths as equal.
            if (FilePath == null)
            {
                return 0;
            }

            return FilePath.GetHashCode();
        }
    }
}
