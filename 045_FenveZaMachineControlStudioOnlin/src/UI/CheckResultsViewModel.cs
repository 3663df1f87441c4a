/*
 * Backs the pre-download results dialog. It holds one DeviceResultSet per device that still has
 * something to show, and lets the user run one mitigation command, run every default command, or
 * rerun the checks. Each incoming set is pruned with RemoveInsignificnatResults before it is
 * listed. Later results for a listed device are folded into it by UpdateDeviceResults through
 * ResultHelper.MergeResults. After a command run, a retry that leaves the dialog open, or an
 * Update call, CanFixAny is recomputed from all listed results, and it also drives the Fix All
 * tooltip. Suppression flags the user set are sent to the OnlineRuleService only when the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Model;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using _3S.ElreVia.ApplicationObject;
using FenveZa.ElreVia.DralaTia.ViewModel;
using FenveZa.MachineControlStudio.Common.WPF;

namespace FenveZa.MachineControlStudio.OnlineRuleService.UI
{
    public class CheckResultsViewModel : BaseViewModel
    {
        private OnlineRuleService _parent;

        private ObservableCollection<DeviceResultSet> _deviceResults;
        private bool _canFixAny;

        /// <summary>
        /// Shared setup for the public constructor: an empty list and the three commands bound to
        /// their handlers.
        /// </summary>
        private CheckResultsViewModel(OnlineRuleService parent)
        {
            _parent = parent;

            _deviceResults = new ObservableCollection<DeviceResultSet>();

            DoMitigationCommand = new DelegateCommand(OnExecuteDoMitigation);
            RetryCommand = new DelegateCommand(OnExecuteRetry);
            FixAllCommand = new DelegateCommand(OnExecuteFixAll);
        }

        public CheckResultsViewModel(OnlineRuleService parent, IEnumerable<DeviceResultSet> deviceResultSets) : this(parent)
        {
            foreach (var deviceResultSet in deviceResultSets)
            {
                // Pruning comes before the count test, so a set is only listed by what survives
                // pruning.
                deviceResultSet.RemoveInsignificnatResults();

                if (deviceResultSet.DeviceResults.Count > 0 || deviceResultSet.ApplicationResults.Count > 0)
                {
                    _deviceResults.Add(deviceResultSet);
                }
            }

            _canFixAny = CalculateCanFixAny(_deviceResults);
        }

        public ICollection<DeviceResultSet> DeviceResults => _deviceResults;

        /// <summary>
        /// The tooltip text is derived from this flag, so its change is raised only when
        /// UpdateProperty reports that the value actually changed.
        /// </summary>
        public bool CanFixAny
        {
            get => _canFixAny;
            private set
            {
                if (UpdateProperty(nameof(CanFixAny), ref _canFixAny, value))
                {
                    OnPropertyChanged(nameof(FixAllToolTip));
                }
            }
        }

        public string FixAllToolTip => _canFixAny ? "Perform all default fix commands" : "No fix commands are available";

        public ICommand DoMitigationCommand { get; private set; }
        public ICommand RetryCommand { get; private set; }
        public ICommand FixAllCommand { get; private set; }

        /// <summary>
        /// Merges a newly checked device into the dialog, matching by DeviceIdentification.Id, or
        /// appends it if the device is not listed yet. Returns true when any listed set, or the
        /// appended one, needs interaction. A matched rule keeps its slot even when it is now
        /// NoProblem, since MergeResults replaces by Id whatever the state.
        /// </summary>
        public bool Update(DeviceResultSet deviceResults)
        {
            bool needsUserInteraction = false;

            bool foundDevResultsAndUpdated = false;

            for (int i = 0; i < _deviceResults.Count; i++)
            {
                DeviceResultSet results = _deviceResults[i];

                if (!foundDevResultsAndUpdated && results.Device.DeviceIdentification.Id == deviceResults.Device.DeviceIdentification.Id)
                {
                    UpdateDeviceResults(deviceResults, i);
                    foundDevResultsAndUpdated = true;
                    // Only the first match is merged; the loop goes on so that every device shown
                    // is asked for NeedsInteraction, the match on the set just merged in place.
                }

                if (results.NeedsInteraction)
                {
                    needsUserInteraction = true;
                }
            }

            // didn't find any existing device results -> add new device result set
            if (!foundDevResultsAndUpdated)
            {
                // An unlisted device goes through the same pruning as in the constructor, but here
                // it is appended even if nothing is left.
                deviceResults.RemoveInsignificnatResults();

                _deviceResults.Add(deviceResults);

                if (deviceResults.NeedsInteraction)
                {
                    needsUserInteraction = true;
                }
            }

            // Recomputed on every call because both merging and appending can change which default
            // commands are still available.
            CanFixAny = CalculateCanFixAny(_deviceResults);

            return needsUserInteraction;
        }

        public override void OnClosed()
        {
            base.OnClosed();

            // Suppression choices are sent to the service only here, after the base close
            // handling, so toggles made while the dialog is open are not saved before it closes.
            UpdateSuppressionStates();
        }

        /// <summary>
        /// Merges newResults into the set at oldResultsIndex in place. Device-level results come
        /// first, then application sets matched by their object Guid; sets not yet listed are
        /// appended whole.
        /// </summary>
        private void UpdateDeviceResults(DeviceResultSet newResults, int oldResultsIndex)
        {
            DeviceResultSet deviceResults = _deviceResults[oldResultsIndex];

            // Captured before merging so that ShowDetails is written only when the state crosses
            // to or from NoProblem. For example, Problem before and NoProblem after sets it to
            // false, while Problem to Information leaves it as it was.
            bool bShowDetails = (deviceResults.OverallState != State.NoProblem);

            // first do this for the device only rules (those found based on the device in question).
            ResultHelper.MergeResults(deviceResults.DeviceResults, newResults.DeviceResults);

            // now do the same thing for the applications found on that device. For this process we have to find and match results
            // from each application
            Dictionary<Guid, int> applicationMapping = new Dictionary<Guid, int>();
            for (int i = 0; i < deviceResults.ApplicationResults.Count; ++i)
            {
                AppResultSet appResults = deviceResults.ApplicationResults[i];

                // Dictionary.Add throws if two listed application sets share an ObjectGuid.
                applicationMapping.Add(appResults.Application.MetaObject.ObjectGuid, i);
            }

            foreach (AppResultSet newAppResultSet in newResults.ApplicationResults)
            {
                int index;
                if (applicationMapping.TryGetValue(newAppResultSet.Application.MetaObject.ObjectGuid,out index))
                {
                    ResultHelper.MergeResults(deviceResults.ApplicationResults[index].AppResults, newAppResultSet.AppResults);
                }
                else
                {
                    // didn't have the app result set before -> add it now
                    deviceResults.ApplicationResults.Add(newAppResultSet);
                }
            }

            bool bNowShowDetails = (deviceResults.OverallState != State.NoProblem);

            // if the option is changing, open up the dynamic detail box
            if (bNowShowDetails != bShowDetails) 
            {
                deviceResults.ShowDetails = bNowShowDetails;
            }

            // notify listeners that the overall state has changed
            deviceResults.OnPropertyChanged(nameof(DeviceResultSet.OverallState));
        }

        /// <summary>
        /// Runs one command chosen by the user. The parameter must be an ITriValueCommandParameter
        /// whose third value is the command Guid. Its first and second values are tried first as a
        /// device set and device result, then as an application set and application result;
        /// anything else does nothing.
        /// </summary>
        private void OnExecuteDoMitigation(object parameter)
        {
            CheckResult executedResult = null;

            Guid commandId = default(Guid);

            // try to cast to a triple-value parameter
            if (parameter is ITriValueCommandParameter triValueCommand && triValueCommand.TryGetThird(ref commandId))
            {
                // first check if it is a device command
                if (triValueCommand.TryGetFirst(out DeviceResultSet deviceResultSet) && triValueCommand.TryGetSecond(out DeviceResult deviceResult))
                {
                    // create environment for device command execution and do the mitigation

                    IDeviceCommandEnvironment deviceCommandEnv = new DeviceCommandEnvironment(deviceResultSet.Device, View as System.Windows.Window);

                    // On failure the command is looked up by Id in the result's own Commands so
                    // the failure can be reported with its details; if none matches, nothing is
                    // reported.
                    try
                    {
                        deviceResult.DeviceRule.ExecuteMitigationCommand(deviceCommandEnv, commandId);
                        // Set only after the command returns, so a failed command leaves CanFix as
                        // it was.
                        executedResult = deviceResult;
                    }
                    catch (Exception e)
                    {
                        // find the mitigation command for the result from the result itself
                        foreach (MitigationCommand mitigationResult in deviceResult.Result.Commands)
                        {
                            if (mitigationResult.Id == commandId)
                            {
                                // print the failure message
                                OnlineRuleService.ExportFailedCommandMessage(deviceResultSet.Device.MetaObject.ObjectGuid, deviceResult.DeviceRule.Metadata, mitigationResult, e);
                                break;
                            }
                        }
                    }
                }
                else if (triValueCommand.TryGetFirst(out AppResultSet appResultSet) && triValueCommand.TryGetSecond(out ApplicationResult appResult))
                {
                    // create environment for application command execution and do the mitigation

                    IAppCommandEnvironment appCommandEnv = new AppCommandEnvironment(appResultSet.Application, View as System.Windows.Window);

                    try
                    {
                        appResult.AppRule.ExecuteMitigationCommand(appCommandEnv, commandId);
                        executedResult = appResult;
                    }
                    catch (Exception e)
                    {
                        // find the mitigation command for the result fromt the result itself
                        foreach (MitigationCommand mitigationResult in appResult.Result.Commands)
                        {
                            if (mitigationResult.Id == commandId)
                            {
                                OnlineRuleService.ExportFailedCommandMessage(appResultSet.Application.MetaObject.ObjectGuid, appResult.AppRule.Metadata, mitigationResult, e);
                                break;
                            }
                        }
                    }
                }
            }

            // update the CanFix state if a command was executed
            if (executedResult != null)
            {
                // Only the result whose command succeeded is marked as no longer fixable, and
                // CanFixAny is then recomputed over all devices.
                executedResult.CanFix = false;
                CanFixAny = CalculateCanFixAny(_deviceResults);
            }
        }

        /// <summary>
        /// Reruns the pre-download checks for every listed device with the applications currently
        /// listed for it, and merges each outcome into its slot whether or not it passed. The
        /// dialog is closed with true only if every device passed.
        /// </summary>
        private void OnExecuteRetry(object parameter)
        {
            bool bAllDevicesPassedRetry = true;

            List<IApplicationObject> applicationsOnDevice = new List<IApplicationObject>();

            for (int i = 0; i < _deviceResults.Count; i++)
            {
                DeviceResultSet results = _deviceResults[i];

                // The one list is reused for every device, so it is cleared first to keep the
                // previous device's applications out.
                applicationsOnDevice.Clear();

                foreach (AppResultSet appResultSet in results.ApplicationResults)
                {
                    applicationsOnDevice.Add(appResultSet.Application);
                }

                // re-run the checks
                if (!_parent.PerformPreDownloadChecks(results.Device, applicationsOnDevice, out var newResult))
                {
                    bAllDevicesPassedRetry = false;
                }

                // update the result set
                UpdateDeviceResults(newResult, i);
            }

            // On success the dialog closes, so CanFixAny is refreshed only when the dialog stays
            // open.
            if (bAllDevicesPassedRetry)
            {
                // close the dialog 
                CloseModal(true);
            }
            else
            {
                // update states
                CanFixAny = CalculateCanFixAny(_deviceResults);
            }
        }

        /// <summary>
        /// Runs the default command of every result that is not NoProblem and has one, across
        /// device results and each application set. A failure is reported and the loop keeps going;
        /// CanFix is cleared only on success.
        /// </summary>
        private void OnExecuteFixAll(object parameter)
        {
            for (int i = 0; i < _deviceResults.Count; i++)
            {
                DeviceResultSet deviceResults = _deviceResults[i];

                // create a single command environment for this device if needed
                IDeviceCommandEnvironment deviceCommandEnv = null;

                // fix the device results, as needed
                foreach (DeviceResult result in deviceResults.DeviceResults)
                {
                    if (result.Result.ResultState != State.NoProblem && result.Result.DefaultCommand != null)
                    {
                        // One environment is built lazily per device, on its first fixable result,
                        // and shared by that device's later commands; devices with nothing to fix
                        // get none.
                        if (deviceCommandEnv == null)
                        {
                            deviceCommandEnv = new DeviceCommandEnvironment(deviceResults.Device, View as System.Windows.Window);
                        }

                        try
                        {
                            result.DeviceRule.ExecuteMitigationCommand(deviceCommandEnv, result.Result.DefaultCommand.Id);
                            result.CanFix = false;
                        }
                        catch (Exception e)
                        {
                            // print the failure message
                            OnlineRuleService.ExportFailedCommandMessage(deviceResults.Device.MetaObject.ObjectGuid, result.DeviceRule.Metadata, result.Result.DefaultCommand, e);
                        }
                    }
                }

                // fix any app results, as needed
                foreach (AppResultSet appResultSet in deviceResults.ApplicationResults)
                {
                    // Likewise, one environment per application set, built only when that set has
                    // a fixable result.
                    AppCommandEnvironment appCommandEnv = null;

                    foreach (ApplicationResult appResult in appResultSet.AppResults)
                    {
                        if (appResult.Result.ResultState != State.NoProblem && appResult.Result.DefaultCommand != null)
                        {
                            if (appCommandEnv == null)
                            {
                                appCommandEnv = new AppCommandEnvironment(appResultSet.Application, View as System.Windows.Window);
                            }

                            try
                            {
                                appResult.AppRule.ExecuteMitigationCommand(appCommandEnv, appResult.Result.DefaultCommand.Id);
                                appResult.CanFix = false;
                            }
                            catch (Exception e)
                            {
                                // print the failure message
                                OnlineRuleService.ExportFailedCommandMessage(appResultSet.Application.MetaObject.ObjectGuid, appResult.AppRule.Metadata, appResult.Result.DefaultCommand, e);
                            }
                        }
                    }
                }
            }

            // update can fix state
            CanFixAny = CalculateCanFixAny(_deviceResults);
        }

        /// <summary>
        /// Device-level results and each application set's results are passed separately;
        /// ResultHelper writes back only suppressible rules.
        /// </summary>
        private void UpdateSuppressionStates()
        {
            // go through each set of result and update the suppressions with the parent
            // this will cause plugin config to be updated

            foreach (DeviceResultSet deviceResultSet in _deviceResults)
            {
                ResultHelper.UpdateSuppressionStates(_parent, deviceResultSet.Results);

                foreach (AppResultSet appResultSet in deviceResultSet.ApplicationResults)
                {
                    ResultHelper.UpdateSuppressionStates(_parent,appResultSet.Results);
                }
            }
        }

        /// <summary>
        /// True as soon as any listed result still has CanFix set and offers a DefaultCommand. A
        /// result with CanFix but no DefaultCommand doesn't count, and an empty list gives false.
        /// </summary>
        private static bool CalculateCanFixAny(IEnumerable<DeviceResultSet> resultSets)
        {
            foreach (DeviceResultSet deviceResultSet in resultSets)
            {
                foreach (CheckResult result in deviceResultSet.AllResults)
                {
                    if (result.CanFix && result.Result.DefaultCommand != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
