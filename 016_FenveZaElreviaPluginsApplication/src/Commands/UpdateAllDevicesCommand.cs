/*
 * Replaces every device in the primary project with its newest repository version through a chain
 * of ReplaceDevice commands, then runs a forced clean all. ExecuteBatch hooks
 * CommandManager.CommandExecuted, and UpdateAllDevicesToLatest checks the project setting,
 * optionally filters to devices with a newer version, asks about the storage format upgrade, opens
 * an undo compound action and starts the first device. Each completed ReplaceDevice command then
 * drives OnCommandExecuted to start the next device, with _devCount serving as both progress
 * counter and index of the next stub. When the chain ends, FinaliseUpdateAll runs once, closes the
 * compound action and reports the final progress through Callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Dialogs;
using FenveZa.MachineControlStudio.Common;
using Guids = FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Commands;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ProjectInfoObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    ///<summary>Command that updates all project devices to the latest available version</summary>
    [TypeGuid("{511C20A9-387F-4B83-8476-E01506114778}")]
    public class UpdateAllDevicesCommand : ICallbackCommand
    {
        #region Fields

        /// <summary>
        /// Devices to process, in order; once the first has been started, _devCount indexes the
        /// next one.
        /// </summary>
        private List<IMetaObjectStub> _devicesToUpdate;
        private IUndoManager6 _undoMgr;
        /// <summary>
        /// True only when this command opened the undo compound action, so FinaliseUpdateAll closes
        /// only what it opened and leaves an outer compound action alone.
        /// </summary>
        private bool _wrappedCommand;
        /// <summary>
        /// Device count plus one, the extra step being the final clean all; with 3 devices it is 4,
        /// and progress runs 0, 1, 2, 3, then 4 for clean all and 5 for done.
        /// </summary>
        private int _itemsToUpdate;
        /// <summary>
        /// Number of devices already started, incremented before each replace attempt so failed
        /// devices also count.
        /// </summary>
        private int _devCount;
        /// <summary>
        /// Set when the device chain is over, either because the list is exhausted or because
        /// another command finished while no replace was running.
        /// </summary>
        private bool _updateDevicesDone;
        /// <summary>
        /// Guards FinaliseUpdateAll so the clean all and the end of the compound action happen once
        /// per run.
        /// </summary>
        private bool _finaliseDone;
        /// <summary>
        /// Gate for OnCommandExecuted; true only from the first replace until FinaliseUpdateAll, so
        /// command events outside a run are ignored.
        /// </summary>
        private bool _updating;

        #endregion

        #region Properties

        public bool CancellationRequested { get; private set; }

        /// <summary>
        /// The chain of replace commands offers no cancellation.
        /// </summary>
        public bool CanCancel
        {
            get { return false; }
        }

        public Guid Category
        {
            get { return Guids.CommandCategoryGuids.Mcs.FenveZaCommandCategory; }
        }

        public string Name
        {
            get { return "Update All Devices To Latest..."; }
        }

        public string Description
        {
            get { return "Updates all project devices to the latest version available"; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            // Disabled while the active application is logged in or when the project holds no
            // device objects.
            get { return !IsLoggedIn && ProjectHelper.FindAllObjectIds<IDeviceObject>().Any(); }
        }

        public string[] BatchCommand
        {
            get { return new string[] { }; }
        }

        #endregion

        /// <summary>
        /// Callback of Command, called when it starts and each time command is executed
        /// </summary>
        public event EventHandler<CallbackCommandEventArgs> Callback;

        #region Methods

        /// <summary>
        /// This method is called if the command is added to the UI
        /// </summary>
        public void AddedToUI() {}

        public string[] CreateBatchArguments()
        {
            return BatchCommand;
        }

        /// <summary>
        /// The handler is attached only for the duration of UpdateAllDevicesToLatest; once it is
        /// removed here, later ReplaceDevice completions no longer advance the chain.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            APEnvironment.CommandManager.CommandExecuted += CommandManager_CommandExecuted;
            // The flag may appear anywhere in the array and is matched exactly, including case;
            // other arguments are ignored.
            bool HigherAvailableOnly = arguments != null && arguments.Length > 0 && arguments.Contains("HigherAvailableOnly");
            UpdateAllDevicesToLatest(HigherAvailableOnly);
            APEnvironment.CommandManager.CommandExecuted -= CommandManager_CommandExecuted;
        }

        /// <summary>
        /// This method is used to check if an command is visible in menu, toolbar or others.
        /// </summary>
        /// <param name="bContextMenu">True if command is displayed in context menu</param>
        /// <returns>True if the command is visible, false if the command is not visible</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Shown in menus and toolbars but never in context menus.
            return !bContextMenu;
        }

        /// <summary>
        /// This method is called if the command is removed from the UI
        /// </summary>
        public void RemovedFromUI() {}

        /// <summary>
        /// This method is called to terminate the given command.
        /// </summary>
        public void TerminateCommand() {}    

        /// <summary>
        /// True only when the online manager reports the primary project's active application as
        /// logged in; with no primary project it is false.
        /// </summary>
        private bool IsLoggedIn
        {
            get
            {
                Guid projectGuid;
                var project = APEnvironment.PrimaryProject;

                if (project?.ActiveApplication != null)
                {
                    projectGuid = project.ActiveApplication;

                    var application = SystemInstances.OnlineMgr.GetApplication(projectGuid);
                    if (application != null && application.IsLoggedIn)
                        return true;
                }
                return false;
            }
        }

        private void UpdateAllDevicesToLatest(bool ifHigherVersionAvailableOnly)
        {
            // Resets the run flags so a repeated execution starts fresh; _devCount and
            // _wrappedCommand are reset later, only once the update is accepted.
            _updateDevicesDone = _finaliseDone = _updating = false;

            //Check for project setting to ignore upgrade prompt
            if (SystemInstances.Engine.Projects.PrimaryProject is IProject6 project)
            {
                // A project info value UpdateDevices of false ends the run here, before any
                // callback is raised.
                if (!ShouldPerformUpdate(project.Handle))
                    return;

                _devicesToUpdate = ProjectHelper.FindAllMetaObjects<IDeviceObject>()?.ToList();
                // The initial callback uses this unfiltered count; the total is recomputed after
                // filtering.
                _itemsToUpdate = _devicesToUpdate.Count() + 1; //Devices + prompt for storage prompt updating + cleanAll
                OnCallback(new CallbackCommandEventArgs(CallbackCommandGuids.CallbackInitialising, "Initiating update all devices", 0, _itemsToUpdate));

                if (ifHigherVersionAvailableOnly)
                {
                    // A device is kept when the newest entry with the same Type and Id has a
                    // higher version, or when the device or its entry cannot be found, so
                    // uncertain cases are still updated.
                    var allDevicesLatestOnly = DeviceHelper.AllDevicesLatestOnly;

                    var newListOfDevicesToUpdate = new List<IMetaObjectStub>();
                    foreach (var deviceStub in _devicesToUpdate)
                    {
                        var device = APEnvironment.ObjectMgr.GetObjectToRead(deviceStub.ProjectHandle, deviceStub.ObjectGuid)?.Object as IDeviceObject;
                        if (device != null)
                        {
                            var instanceVersion = device.DeviceIdentification.Version;
                            var latestVersion = allDevicesLatestOnly.FirstOrDefault(d => d.DeviceIdentification.Type == device.DeviceIdentification.Type && d.DeviceIdentification.Id == device.DeviceIdentification.Id)?.DeviceIdentification.Version;

                            // It should be the case that latestVersion is rarely null here, but check just in case
                            if (latestVersion != null)
                            {
                                var isNewer = Version.TryParse(latestVersion, out var latest) && Version.TryParse(instanceVersion, out var instance)
                                    ? latest > instance
                                    : latestVersion.CompareTo(instanceVersion) > 0;
                                if (isNewer)
                                {
                                    newListOfDevicesToUpdate.Add(deviceStub);
                                }
                            }
                            else
                            {
                                // This is a case we can't try to resolve, so just add it.
                                newListOfDevicesToUpdate.Add(deviceStub);
                            }
                        }
                        else
                        {
                            // We couldn't access the instance for some reason so just include it in our final list.
                            newListOfDevicesToUpdate.Add(deviceStub);
                        }
                    }

                    _devicesToUpdate = newListOfDevicesToUpdate;
                    _itemsToUpdate = _devicesToUpdate.Count() + 1; //Devices + prompt for storage prompt updating + cleanAll
                }

                var applicationUpgradeAvailable = false;
                // The dialog is skipped when no UI is running or no storage format update is
                // required; in both cases the update proceeds without upgrading the storage
                // profile.
                var skipPrompt = CoreHelper.IsRunningNoUi() || !SFMInstances.StorageFormatManager.StorageFormatUpdateRequired;

                if (skipPrompt)
                {
                    applicationUpgradeAvailable = true;
                }
                else
                {
                    // Only a Yes answer proceeds; any other result leaves the devices untouched.
                    applicationUpgradeAvailable = APEnvironment.MessageDialogManager.ShowDialog(new UpdateAllDevicesMessageDialog()) == Elrevia.Customisation.MessageDialogs.MessageDialogResult.Yes;
                }

                if (applicationUpgradeAvailable)
                {
                    if (!skipPrompt)
                        SFMInstances.StorageFormatManager.UpgradeStorageProfileNoPrompt();

                    _devCount = 0;
                    _wrappedCommand = false;
                    _undoMgr = SystemInstances.ObjectMgr.GetUndoManager(APEnvironment.PrimaryProjectHandle) as IUndoManager6;
                    // With an empty list _updating stays false, so no replace runs, no compound
                    // action opens, and neither the clean all nor the final callback happens.
                    if (_devicesToUpdate != null && _devicesToUpdate.Count() > 0)
                    {
                        _updating = true;
                        // A compound action is opened only when none is active and no undo or redo
                        // is running, grouping every replacement into one undo step.
                        if (_undoMgr != null && !_undoMgr.InCompoundAction && !_undoMgr.InRedo && !_undoMgr.InUndo)
                        {
                            _undoMgr.BeginCompoundAction("Update all project devices");
                            _wrappedCommand = true;
                        }
                        // Starts the chain with the first device; the rest are started from
                        // OnCommandExecuted as each ReplaceDevice command completes.
                        UpdateDevice(_devicesToUpdate[0]);
                    }
                }                
            }
        }

        private void CommandManager_CommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            OnCommandExecuted(e.CommandGuid);
        }

        private void OnCommandExecuted(Guid cmdGuid)
        {
            if (!_updating)
                return;

            // A finished ReplaceDevice command moves on while _devCount is below the device count;
            // with 3 devices, completions at _devCount 1 and 2 start devices [1] and [2], and the
            // completion at 3 ends the chain.
            if(cmdGuid == Guids.CommandGuids.Elrevia.ReplaceDeviceCommand)
            {
                if(_devCount < _itemsToUpdate - 1)
                {
                    if (!UpdateDevice(_devicesToUpdate[_devCount]))
                    {
                        // A device whose replace could not be issued is skipped by recursing as if
                        // its replace had completed, which starts the next device or ends the
                        // chain.
                        OnCommandExecuted(Guids.CommandGuids.Elrevia.ReplaceDeviceCommand);
                    }
                }                
                else
                {
                    _updateDevicesDone = true;
                }
            }
            else if (_devCount < _itemsToUpdate-1 && !APEnvironment.OperationManager.ExecutingCommands.Contains(Guids.CommandGuids.Elrevia.ReplaceDeviceCommand))
            {
                _updateDevicesDone = true;
            }
            
            // Checked after either branch, and together with _finaliseDone this makes finalisation
            // happen at most once.
            if (_updateDevicesDone == true && _finaliseDone == false)
            {
                FinaliseUpdateAll();
            }            
        }

        private bool UpdateDevice(IMetaObjectStub deviceStub)
        {
            // Counted before the attempt, so _devCount stays the index of the next stub even when
            // this device fails.
            _devCount++;
            try
            {
                OnCallback(new CallbackCommandEventArgs(deviceStub.ObjectGuid, "Updating " + deviceStub.Name, _devCount, _itemsToUpdate));

                // Exceptions from the callback or the replace are swallowed and reported as false,
                // which makes the caller skip the device.
                if (ExecuteReplaceCommand(deviceStub))
                    return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
                
        private bool ExecuteReplaceCommand(IMetaObjectStub deviceStub)
        {
            var args = BuildReplaceDeviceArguments(deviceStub);

            // Five entries means the arguments were built; BuildReplaceDeviceArguments returns an
            // empty array on any failure.
            if (args.Length == 5)
            {
                APEnvironment.CommandManager?.ExecuteCommand(Guids.CommandGuids.Elrevia.ReplaceDeviceCommand, args);
                return true;
            }

            return false;
        }        

        private void FinaliseUpdateAll()
        {
            // The handler is removed and _finaliseDone is set before clean all runs, so command
            // events raised by clean all cannot re-enter the chain or finalise twice.
            APEnvironment.CommandManager.CommandExecuted -= CommandManager_CommandExecuted;
            _finaliseDone = true;
            // Progress reaches the total here and then total plus one at the end; with 3 devices
            // that is 4 of 4, then 5 of 4.
            OnCallback(new CallbackCommandEventArgs(Guid.Empty, "Clean all", _itemsToUpdate, _itemsToUpdate));
            // The clean all result is ignored, so a failure there does not stop the compound
            // action from being ended.
            TryExecuteCleanAll();

            if (_wrappedCommand)
                _undoMgr?.EndCompoundAction();

            OnCallback(new CallbackCommandEventArgs(Guid.Empty, "Updated all devices", _itemsToUpdate + 1, _itemsToUpdate));

            _updateDevicesDone = true;
            _updating = false;
        }

        private bool TryExecuteCleanAll()
        {
            try
            {
                var commandManager = APEnvironment.CommandManagerOrNull;
                if (commandManager != null)
                {
                    commandManager.ExecuteCommand(Guids.CommandGuids.Elrevia.CleanAllCommand, new[] { "--force" });
                    return true;
                }       
            }
            catch {}
            // False when no command manager is available or the command throws.
            return false;
        }

        private string[] BuildReplaceDeviceArguments(IMetaObjectStub deviceStub)
        {
            try
            {
                var device = SystemInstances.ObjectMgr.GetObjectToRead(deviceStub.ProjectHandle, deviceStub.ObjectGuid).Object as IDeviceObject;
                if (device != null)
                {
                    // The five arguments are, in order: project handle, device type, device id,
                    // target version and object GUID.
                    return new[]
                    {
                        deviceStub.ProjectHandle.ToString(), // The project handle of the device to update
                        device.DeviceIdentification.Type.ToString(), // The device type of the device to update
                        device.DeviceIdentification.Id, // The device id of the device to update
                        GetLatestDeviceVersion(device), // The new device version to update to
                        device.MetaObject.ObjectGuid.ToString() // The object identifier for the specific object to update
                    };
                }
            }
            catch (InvalidObjectGuidException)
            {
                // Any failure to read the device or its version yields an empty array, which
                // ExecuteReplaceCommand treats as a device it cannot replace.
                return new string[] { };
            }
            catch (Exception)
            {
                return new string[] { };
            }

            return new string[] { };
        }
        
        private string GetLatestDeviceVersion(IDeviceObject device)
        {
            var repository = CoreHelper.GetSystemInstance<IDeviceRepository3>();
            var version = new Version(0, 0);

            foreach(var d in repository.GetAllDevices())
            {
                if(d.DeviceIdentification.Type == device.DeviceIdentification.Type &&
                    d.DeviceIdentification.Id == device.DeviceIdentification.Id)
                {
                    var v = Version.Parse(d.DeviceIdentification.Version);
                    if(v > version)
                    {
                        version = v;
                    }
                }
            }
            return version.ToString();
        }

        private bool ShouldPerformUpdate(int handle)
        {
            // Only the first project info object is read; if none is found, or if UpdateDevices is
            // missing or is not boolean text, the update goes ahead.
            var projectInfoGuid = ProjectHelper.FindAllObjectIds<IProjectInfoObject>().FirstOrDefault();
            if (projectInfoGuid != Guid.Empty)
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(handle, projectInfoGuid).Object is IProjectInfoObject projectInfo && 
                    projectInfo.ContainsValue("UpdateDevices") && 
                    bool.TryParse(projectInfo.GetValue("UpdateDevices").ToString(), out var updateDevices))
                {
                    // bool.TryParse ignores case, so both True and false are honoured.
                    return updateDevices;
                }
            }

            return true; //If project setting does not exist, perform upgrade all devices
        }

        private void OnCallback(CallbackCommandEventArgs e)
        {
            Callback?.Invoke(this, e);
        }
        #endregion
    }
}
