using System;
using System.Collections.Generic;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.GVLObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using IObject = _3S.ElreVia.Core.Objects.IObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// override of the Add object command to hide the library managers
    /// </summary>
    [TypeGuid("{44D954E9-47FD-4840-AA34-FA94487083DF}")]
    public class CustomizedAddObjectListCommand : ICustomizedListCommand3
    {
        /// <summary>
        /// Used to replace existing object factories.
        /// </summary>
        private static Dictionary<Type, IObjectFactory> ReplacementFactories;

        /// <summary>
        /// To store cached factories
        /// </summary>
        private IObjectFactory[] _cachedFactories;
        /// <summary>
        /// To store cached texts
        /// </summary>
        private string[] _cachedTexts;
        /// <summary>
        /// To store cached icons
        /// </summary>
        private System.Drawing.Icon[] _cachedIcons;
        /// <summary>
        /// To store the cached selected node
        /// </summary>
        private ISVNode _cachedSelectedSvNode;

        #region Implementation of ICustomizedListCommand2

        /// <summary>
        /// Sent after the command has been added to the UI.
        /// </summary>
        /// <param name="originalCommand"></param>
        public void AddedToUI(ICommand originalCommand)
        {
            // The original command must also be told it was added, because every other query is
            // passed through to it.
            originalCommand.AddedToUI();
            // The project-switch handler moves the selection subscription to the new project and
            // clears this instance's cache.
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// The command is executed since a batch line was passed that refers to the command.
        /// </summary>
        /// <param name="arguments">list of the arguments for the command as it was passed by the extern application or parsed in the batch file</param>
        /// <param name="originalCommand"></param>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // Exactly one argument is required: the index into the list built by the last
            // UpdateCache.
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(originalCommand.BatchCommand, arguments.Length, 1);
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(originalCommand.BatchCommand, arguments.Length, 1);
            // The command opens a dialog, so it is refused when running without a UI.
            if (CoreHelper.IsRunningNoUi())
                throw new BatchInteractiveException(originalCommand.BatchCommand);

            // Any parse failure, including overflow or an empty string, is reported as a wrong
            // argument type for argument 0.
            int nIndex = -1;
            try
            {
                nIndex = int.Parse(arguments[0]);
            }
            catch
            {
                throw new BatchWrongArgumentTypeException(originalCommand.BatchCommand, 0, typeof(int).FullName);
            }

            // The replacement map is static and built once per process, so factories registered
            // later are never included.
            if (ReplacementFactories == null)
            {
                ReplacementFactories = new Dictionary<Type, IObjectFactory>();
                foreach (IObjectFactory factory in SystemInstances.ObjectMgr.ObjectFactoryManager.Factories)
                {
                    // create dictionary with replacement factory requests
                    if (typeof (IStandardObjectFactoryReplacement).IsAssignableFrom(factory.GetType()))
                    {
                        // Add throws if two factories replace the same type, because the type key
                        // would be duplicated.
                        var guid = ((IStandardObjectFactoryReplacement) factory).ReplacedObjectTypeGuid;
                        // replace dictionary entry with updated factory
                        ReplacementFactories.Add(ComponentManager.Singleton.GetPlugInType(guid, false), factory);
                    }
                }
            }

            // The cache is rebuilt if needed; an index outside the list is reported as a wrong
            // argument for argument 0.
            UpdateCache();
            if (_cachedFactories == null || nIndex < 0 || nIndex >= _cachedFactories.Length)
                throw new BatchWrongArgumentTypeException(originalCommand.BatchCommand, 0, typeof(int).FullName);
            var f = _cachedFactories[nIndex];
            // A replacement factory is used only when a single node is selected and that factory
            // accepts the node's object as parent.
            if (ReplacementFactories.Count > 0 && _cachedSelectedSvNode != null)
            {
                var t = f.GetType();
                if (ReplacementFactories.ContainsKey(t))
                {
                    var nodeMetaObjectStub = _cachedSelectedSvNode.GetMetaObjectStub();
                    IStandardObjectFactoryReplacement newFactory = ReplacementFactories[t] as IStandardObjectFactoryReplacement;
                    IMetaObject parentMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(nodeMetaObjectStub.ProjectHandle, nodeMetaObjectStub.ObjectGuid);
                    if (parentMetaObject != null && newFactory != null && newFactory.AcceptsParentObject(parentMetaObject.Object))
                    {
                        f = ReplacementFactories[t];
                    }
                }
            }


            var addDlg = new AddObjectNoListDialog();
            addDlg.Initialize(_cachedSelectedSvNode, f);

            if (addDlg.ShowDialog(SystemInstances.FrameForm) == System.Windows.Forms.DialogResult.OK)
            {
                var newGuid = addDlg.ObjectGuid;
                var completelyInitialized = addDlg.CompletelyInitialized;
                // Only objects the dialog left partly initialized, and that still exist, are
                // opened in their default editor.
                if (newGuid != Guid.Empty && !completelyInitialized && SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, newGuid))
                {
                    ObjectCommandHelper.EditObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, newGuid);
                }
            }
        }

        /// <summary>
        /// Returns the string to represent the command as it appears in the batch file.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        /// Returns the categry GUID.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        /// <summary>
        /// Returns the description of the command.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        /// Returns a value which indicates whether the command is enabled.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public bool GetEnabled(ICommand originalCommand)
        {
            // The cache is refreshed here because the enabled query is made before the subcommands
            // are listed.
            UpdateCache();
            return originalCommand.Enabled;
        }

        /// <summary>
        /// Returns a large icon.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        /// <summary>
        /// Returns the name of the command.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        /// <summary>
        /// Returns a small icon.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        /// <summary>
        /// Returns a short description for the command being shown within a tooltip.
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        /// <summary>
        /// Return if the command is visible or not.
        /// </summary>
        /// <param name="bContextMenu"></param>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        /// <summary>
        /// Returns the GUID of the command supplied by the framework.
        /// </summary>
        public Guid OriginalCommandGuid => CommandGuids.Elrevia.AddObjectListCommand;

        /// <summary>
        /// Sent after the command has been removed from the UI.
        /// </summary>
        /// <param name="originalCommand"></param>
        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
            SystemInstances.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
        }

        #endregion

        #region Implementation of ICustomizedListCommand

        /// <summary>
        /// Within the ELREVIA UI selecting a list command will mostly open a further page.
        /// But for answering the batch command automatically the arguments need to be translated to the selection indexes to call the corresponding list commands.
        /// </summary>
        /// <param name="nIndex">the selected</param>
        /// <param name="originalCommand"></param>
        /// <param name="bInvokedByContextMenu"></param>
        /// <returns></returns>
        public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu, IListCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments(nIndex);
        }

        /// <summary>
        /// Returns the names of all declared subcommands (i.e. submenu items).
        /// </summary>
        /// <returns></returns>
        public string[] GetSubcommands(IListCommand originalCommand)
        {
            // The returned texts line up index for index with _cachedFactories, which ExecuteBatch
            // then indexes into.
            UpdateCache();
            return _cachedTexts;
        }

        #endregion

        /// <summary>
        /// Get the list of sub commands (menu items)
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public Icon[] GetSubcommandIcons(IListCommand2 originalCommand)
        {
            // May return null or stale icons if UpdateCache has not run since the last ClearCache.
            return _cachedIcons;
        }

        /// <summary>
        /// Returns the default index.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>
        /// The index which should have the default subcommand.
        /// </returns>
        public int GetDefaultIndex(IListCommand4 originalCommand)
        {
            return originalCommand.DefaultIndex;
        }

        /// <summary>
        /// Updates the cache.
        /// </summary>
        private void UpdateCache()
        {
            // Any selection other than exactly one node counts as "no selection", and the list is
            // then filtered with a null parent.
            ISVNode[] selectedNodes = SystemInstances.Engine.Projects.PrimaryProject == null ? null : SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
            ISVNode singleSelectedSvNode = null, objectNode;
            IMetaObject obj = null;
            if (selectedNodes != null && selectedNodes.Length == 1)
            {
                singleSelectedSvNode = selectedNodes[0];
                objectNode = singleSelectedSvNode;
                // Folders are skipped on the way up, so the parent check uses the nearest real
                // object above the selection.
                while (objectNode != null && objectNode.IsFolder)
                    objectNode = objectNode.Parent;
                if (objectNode != null)
                {
                    obj = objectNode.GetObjectToRead();
                }
            }
            // The cache is reused only while the selected node GUID is unchanged, including the
            // case where neither call had a selection.
            if (_cachedFactories != null && _cachedIcons != null && _cachedTexts != null)
            {
                // we have something
                if (singleSelectedSvNode == null && _cachedSelectedSvNode == null || singleSelectedSvNode != null && _cachedSelectedSvNode != null && singleSelectedSvNode.ObjectGuid == _cachedSelectedSvNode.ObjectGuid)
                    // we have all data, set the nodes
                    return;
            }
            // Set cached node
            _cachedSelectedSvNode = singleSelectedSvNode;
            // create list
            List<IObjectFactory> factoryInstances = new List<IObjectFactory>();
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                foreach (IObjectFactory factory in SystemInstances.ObjectMgr.ObjectFactoryManager.Factories)
                {
                    bool accepted = false;
                    // A factory whose checks throw is treated as rejected, so it is left out of
                    // the list instead of aborting it.
                    try
                    {
                        // skip hidden factories
                        if (factory is IHiddenApplicationObjectFactory)
                            continue;

                        if (obj != null)
                        {
                            if (CheckObjectRelationships(obj, factory))
                                accepted = true;
                        }
                        else
                        {
                            if (CheckObjectRelationships(null, factory))
                                accepted = true;
                        }
                    }
                    catch
                    { };
                    if (accepted)
                    {
                        // Factories without a wizard page are left out because the add dialog
                        // could not show them.
                        if (factory.WizardPage != null)  // factories without wizards are internal only and not selectable
                            factoryInstances.Add(factory);
                    }
                }
            }

            // Names are compared with the current culture; the list order also decides which batch
            // index picks which factory.
            factoryInstances.Sort((f1, f2) => String.Compare(f1.Name, f2.Name));

            // create arrays
            _cachedFactories = factoryInstances.ToArray();
            _cachedIcons = new Icon[_cachedFactories.Length];
            _cachedTexts = new String[_cachedFactories.Length];
            // fill arrays
            for (int i = 0; i < _cachedFactories.Length; i++)
            {
                _cachedIcons[i] = _cachedFactories[i].SmallIcon;
                // The trailing "..." marks that choosing an entry opens a dialog.
                _cachedTexts[i] = _cachedFactories[i].Name + "...";
            }
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        private void ClearCache()
        {
            // Clearing all four fields together makes UpdateCache rebuild on its next call.
            _cachedFactories = null;
            _cachedIcons = null;
            _cachedSelectedSvNode = null;
            _cachedTexts = null;
        }

        /// <summary>
        /// Checks the object relationships.
        /// </summary>
        /// <param name="parentMetaObject">The parent meta object.</param>
        /// <param name="factory">The factory.</param>
        /// <returns></returns>
        private static bool CheckObjectRelationships(IMetaObject parentMetaObject, IObjectFactory factory)
        {
            // we accept folder objects as childs everywhere
            if (typeof(IFolderObject).IsAssignableFrom(factory.ObjectType))
            {
                // Folder objects may be added under any parent, even one that would otherwise
                // refuse them.
                return true;
            }

            // folders accept all childs
            if (parentMetaObject != null && typeof(IFolderObject).IsAssignableFrom(parentMetaObject.Object.GetType()))
            {
                // A folder parent accepts every factory, including task-local GVLs, because this
                // check runs before that exclusion.
                return true;
            }

            // deny the addition of TaskLocalGVLs via the Add Object dialog.
            // they should only be added via the TaskLocalGvlManager.
            if(typeof(ITasklocalGVLObject).IsAssignableFrom(factory.ObjectType))
            {
                // Task-local GVLs never appear in this list unless the parent is a folder.
                return false;
            }

            var acceptChildObject = true;
            if (parentMetaObject != null)
            {
                acceptChildObject = parentMetaObject.Object.AcceptsChildObject(factory.ObjectType);
            }
            var parentObject = parentMetaObject != null ? parentMetaObject.Object : null;
            // Both sides must agree: the parent accepts the type and the factory accepts the
            // parent, which is null when nothing is selected.
            acceptChildObject = acceptChildObject && factory.AcceptsParentObject(parentObject);
            return acceptChildObject;
        }


        /// <summary>
        /// Called when [primary project switched].
        /// </summary>
        /// <param name="oldProject">The old project.</param>
        /// <param name="newProject">The new project.</param>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                // The subscription follows the primary project so selection events never come from
                // a project that is no longer primary.
                if (oldProject != null)
                    oldProject.SelectionChanged -= OnSelectionChanged;
                if (newProject != null)
                    newProject.SelectionChanged += OnSelectionChanged;
                ClearCache();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="project">The project.</param>
        private void OnSelectionChanged(IProject project)
        {
            // Any selection change invalidates the factory list, since acceptance depends on the
            // selected parent.
            ClearCache();
        }
    }
}
