using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.NetworkScanner.Properties;
using FenveZa.MachineControlStudio.ProjectBuilder;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.NetworkScanner.Commands
{
    /// <summary>
    /// Registered with ELREVIA under this type GUID, which must stay stable so the component
    /// manager can locate the command across sessions.
    /// </summary>
    [TypeGuid("{C99008BD-45D9-4DA4-B175-86ED72140ACD}")]
    public class AddDeviceFromNetworkScanCommand : IStandardCommand
    {
        #region Private Members

        /// <summary>
        /// Created lazily by the ImplementationObjectFactory property, never in the constructor.
        /// </summary>
        private IImplementationObjectFactory _implementationObjectFactory = null;

        /// <summary>
        /// ProjectBuilder instance to access native parts of the ELREVIA API.
        /// </summary>
        private IProjectBuilder _projectBuilder;

        /// <summary>
        /// Network Scanner Dialog.
        /// </summary>
        private NetworkScanner _scannerDialog;

        #endregion Private Members

        #region Public Functions

        /// <summary>
        /// Specific part of the constructor that cannot user the commandGuid in the constructor
        /// because it would leed to an exception during the startup of ELREVIA.
        /// </summary>
        protected IImplementationObjectFactory ImplementationObjectFactory
        {
            get
            {
                // Resolving the factory here, on first use, keeps component creation out of the
                // ELREVIA startup path.
                if (_implementationObjectFactory == null)
                    _implementationObjectFactory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(ObjectGuids.Elrevia.StImplementationObjectFactory);
                return _implementationObjectFactory;
            }
        }
        #endregion Public Functions

        #region ICommand

        /// <summary>
        /// Specifies the batch command, i.e. the string with which this command can be accessed from the command line.
        /// The resulting shell command is starting with 'command:'
        /// </summary>
        public string[] BatchCommand => new string[] { "device", "add" };

        /// <summary>
        /// Specifies the category of the command. This is the category as shown in the 'Commands' tab of the 'Customize' dialog.
        /// </summary>
        public Guid Category => CommandCategoryGuids.Elrevia.DeviceCommandCateogry;

        /// <summary>
        /// Gets the descriptive text of the command
        /// that is usually used in tool tip text or a status bar.
        /// </summary>
        public string Description => Name;

        /// <summary>
        /// Gets a value indicating whether the command is enabled or not.
        /// </summary>
        public bool Enabled
        {
            get
            {
                IProject prim = SystemInstances.Engine.Projects.PrimaryProject;
                if (prim == null)
                    return false;

                //get selected object
                ISVNode[] nodes = prim.SelectedSVNodes;
                // With nothing selected the command is offered, and the scan result is placed
                // without a selected parent.
                if (nodes == null || nodes.Length == 0)
                    return true;
                // A multi-selection gives no single parent to insert under, so the command is
                // disabled.
                if (nodes.Length > 1)
                    return false;
                // A device node qualifies only if it still accepts a child interface at the next
                // slot index, its current child count.
                if (typeof(IDeviceObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nodes[0].ProjectHandle, nodes[0].ObjectGuid).ObjectType))
                {
                    IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(nodes[0].ProjectHandle, nodes[0].ObjectGuid);
                    IDeviceObject dev = (IDeviceObject)mo.Object;
                    string[] possibleInterfaces = dev.GetPossibleInterfacesForInsert(mo.SubObjectGuids.Length);
                    return possibleInterfaces != null && possibleInterfaces.Length > 0;
                }
                // An explicit connector is checked the same way, against its own list of
                // insertable interfaces.
                if (typeof(IExplicitConnector).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nodes[0].ProjectHandle, nodes[0].ObjectGuid).ObjectType))
                {
                    IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(nodes[0].ProjectHandle, nodes[0].ObjectGuid);
                    IExplicitConnector connector = (IExplicitConnector)mo.Object;
                    string[] possibleInterfaces = connector.GetPossibleInterfacesForInsert(mo.SubObjectGuids.Length);
                    return possibleInterfaces != null && possibleInterfaces.Length > 0;
                }
                // Any other node type cannot take a scanned device.
                return false;
            }
        }

        /// <summary>
        /// Gets the icon of the command (size must be 32x32 px).
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        /// <summary>
        /// Gets an unique name of the command.
        /// </summary>
        public string Name => "Add Device from Network Scan...";

        /// <summary>
        /// Gets the icon of the command (size must be 16x16 px).
        /// </summary>
        public Icon SmallIcon => null;

        /// <summary>
        /// Gets the tool tip text of the command.
        /// </summary>
        public string ToolTipText => Name;

        public void AddedToUI()
        {
        }

        /// <summary>
        /// Shown in the menu and in the context menu of the device tree alike.
        /// </summary>
        public bool IsVisible(bool bContextMenu) => true;

        /// <summary>
        /// Creates command arguments that have to be sent to ExecuteBatch to restore the command execution.
        /// They will be stored by shell scripts for restoring commands. Commands that return an empty
        /// string[] are simply not restored.
        /// </summary>
        /// <returns>The batch arguments for this command.</returns>
        public string[] CreateBatchArguments()
        {
            // An empty array means this command is never restored from a shell script.
            return new string[] {};
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="arguments">The command arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // The command takes no arguments; any are rejected before the dialog opens.
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // The scan needs a dialog, so running without a UI is refused as interactive.
            if (CoreHelper.IsRunningNoUi())
                throw new BatchInteractiveException(BatchCommand);

            try
            {
                // The dialog is null between runs because the outer finally always clears it, so a
                // re-entrant call while it is open does nothing.
                if (_scannerDialog == null)
                {
                    _scannerDialog = new NetworkScanner();
                    // do not add network sniffing to the batch file 
                    bool result = _scannerDialog.ShowDialog(((IWin32Window)SystemInstances.FrameForm).Handle, ProjectLookupMode.ActiveProject);
                    // A cancelled or failed dialog leaves the project untouched.
                    if (result)
                    {
                        IUndoManager undoManager = null;
                        Exception exc = null;
                        try
                        {
                            /// Note: this rather unusual coding is required
                            /// so that we can load the projectBuilder in time
                            /// AFTER this object has been initialized by ElreVia
                            _projectBuilder = HelperMethods.CreateProjectBuilder();
                            // Without an open primary project there is nothing to add to, so the
                            // command ends quietly.
                            if (!_projectBuilder.OpenPrimaryProject())
                                return;

                            undoManager = SystemInstances.ObjectMgr.GetUndoManager(_projectBuilder.Project.Handle);
                            // Adding devices without an undo manager could not be grouped or
                            // rolled back, so this is treated as an error.
                            if (undoManager == null)
                                throw new Exception("Unable to create Undo manager.");

                            // Everything the scan adds is grouped into one compound action, so a
                            // single undo removes it.
                            undoManager.BeginCompoundAction(string.Empty);

                            _projectBuilder.PopulateFromNetworkScan(_scannerDialog.TopLevelDiscoveredDevices, ImplementationObjectFactory);
                        }
                        catch (Exception e)
                        {
                            // The exception is kept rather than rethrown so the finally block can
                            // close the compound action before reporting it.
                            exc = e;
                        }
                        finally
                        {
                            // The compound action is always ended, even on failure, so the undo
                            // stack is left balanced.
                            if (undoManager != null)
                                undoManager.EndCompoundAction();

                            if (exc != null)
                            {
                                // The user sees the message; the exception does not propagate to
                                // the caller.
                                SystemInstances.Engine.MessageService.Prompt(string.Format(Resources.FormError, exc.Message), PromptChoice.OK, PromptResult.OK);

                                if (_projectBuilder != null)
                                    ((IDisposable)_projectBuilder).Dispose();

                                // After a failure the undo history is cleared, so a partial
                                // insertion cannot be undone into an inconsistent state.
                                if (undoManager != null)
                                    undoManager.Clear();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Disposed and cleared on every path, including early returns and exceptions, so
                // the next run builds a fresh dialog.
                if (_scannerDialog != null)
                    _scannerDialog.Dispose();
                _scannerDialog = null;
            }
        }

        public void RemovedFromUI()
        {
        }

        #endregion ICommand
    }
}
