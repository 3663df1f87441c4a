/*
 * Builds a project around an option module fitted into a drive slot, from a modal option-module
 * wizard form that can also configure an I/O coupler. ShowWizard passes the selection mode,
 * DeviceId and DeviceType to the form. PopulateProject then adds the drive as the target, plugs
 * the module into the chosen slot, and gives the module its default tasks and an address. It adds
 * the coupler if one was requested. DisposeObjects runs afterwards from the base class.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;


using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Identifiers;
using FenveZa.MachineControlStudio.ProjectBuilder;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    public abstract class OptionModuleProjectWizardBase : ProjectWizardBase
    {
        private OptionModuleProjectWizardForm _wizardForm;

        /// <summary>
        /// Used with DeviceId both for the form and for the catalogue lookup of the drive outside
        /// drive selection mode. Subclasses may override it.
        /// </summary>
        protected virtual int DeviceType => 4096;

        protected abstract string DeviceId { get; }

        protected abstract bool IsDriveSelectionMode { get; }

        #region Helpers
        private void AddAxisDevices(int quantity, int deviceType, string deviceId, string namePrefix, Guid connectorId, int noAlreadyInProject = 0)
        {
            for (var i = 0; i < quantity; i++)
            {
                var suffix = "";
                // Numbering continues after devices already present. With quantity 2, prefix
                // "Axis" and noAlreadyInProject 0, the names are Axis and Axis_1. With
                // noAlreadyInProject 3, they are Axis_3 and Axis_4, because every name then gets a
                // suffix.
                if (i > 0 || noAlreadyInProject > 0)
                {
                    suffix = $"_{i + noAlreadyInProject}";
                }
                // A factory is requested per device. A null factory makes the entry passed to
                // AddDevice null.
                var deviceDescriptionEntryFactory = CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(ObjectGuids.Mcs.DeviceDescriptionEntryFactory);
                ProjectBuilder.AddDevice(deviceDescriptionEntryFactory?.CreateDeviceDescriptionEntry(deviceType, deviceId, namePrefix + suffix), connectorId);
            }
        }

        private void AddCouplerModules(DataTable sliceOptions, Guid connectorId)
        {
            // Holds the module names placed so far, which GetUniqueSliceName uses to tell
            // duplicates apart.
            var moduleNames = Enumerable.Empty<string>().ToList();

            foreach (DataRow moduleRow in sliceOptions.Rows)
            {
                // An unmatched module name gives a default pair with a null Value, and that row is
                // skipped.
                var moduleDeviceEncoding = _wizardForm.CouplerIoWizard.SliceAndLookupKey.FirstOrDefault(k =>
                    k.Key == (string)moduleRow[_wizardForm.CouplerIoWizard.ModuleColId]).Value;

                if (moduleDeviceEncoding == null)
                    continue;

                // Added before the unique name is computed, so the current module counts among the
                // names already present.
                moduleNames.Add((string)moduleRow[_wizardForm.CouplerIoWizard?.ModuleColId]);

                ProjectBuilder.AddDevice(
                    CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(ObjectGuids.Mcs.DeviceDescriptionEntryFactory)?.CreateDeviceDescriptionEntry(moduleDeviceEncoding.DeviceType, moduleDeviceEncoding.DeviceId, ProjectWizardHelper.GetUniqueSliceName(moduleNames, (string)moduleRow[_wizardForm.CouplerIoWizard.ModuleColId])), connectorId);
            }
        }
        #endregion Helpers

        protected override void DisposeObjects()
        {
            _wizardForm?.Dispose();
        }

        /// <summary>
        /// The drive with the module plugged into the slot chosen. The roles swap with the mode, as
        /// in the form: in drive selection mode the device chosen is the drive and the wizard's device
        /// the module; otherwise the wizard's device is the drive and the device chosen the module.
        /// The module gets the tasks chosen (in the language chosen) and the address entered; the
        /// coupler is added when modules were chosen for it.
        /// </summary>
        protected override void PopulateProject()
        {
            // A null or empty parent name falls back to the Drive resource string.
            var deviceName = string.IsNullOrEmpty(_wizardForm.NewParentDeviceName)
                ? Properties.Resources.Drive
                : _wizardForm.NewParentDeviceName;
            var driveIdentification = _wizardForm.IsDriveSelectionMode
                ? _wizardForm.SelectedDeviceDescription.DeviceIdentification
                : AppsModuleHelper.GetCtDeviceIdentification(DeviceId, DeviceType);
            var moduleDeviceId = _wizardForm.IsDriveSelectionMode
                ? DeviceId
                : _wizardForm.SelectedDeviceDescription.DeviceIdentification.Id;
            var targetId = ProjectBuilder.AddTarget(driveIdentification, deviceName);
            // The module is only attempted when the drive target was created. A failure in either
            // step ends in the same empty id and the same exception.
            var moduleId = targetId != Guid.Empty
                ? ProjectBuilder.AddOptionModule(targetId, moduleDeviceId, _wizardForm.SlotNumber)
                : Guid.Empty;
            if (moduleId == Guid.Empty)
            {
                throw new Exception("Failed to add the module " + DeviceId);
            }

            // Tasks are created under the module object, not under the drive target.
            ProjectBuilder.AddDefaultObjectsToTarget(moduleId, _wizardForm.TasksToCreate,
                _wizardForm.SelectedPouImplementationObjectFactory, false);
            if (_wizardForm.OptionModuleCommsAddressAndProtocol != null)
            {
                ProjectWizardHelper.AddDeviceCommsAddress(moduleId, _wizardForm.OptionModuleCommsAddressAndProtocol);
            }

            // The coupler is added after the module, as a separate target.
            if (_wizardForm.AddCouplerToProject)
            {
                AddCoupler();
            }
        }

        /// <summary>
        /// The coupler chosen on the coupler tab, as a device of the project (named on the tab), with
        /// the modules of its table and the address entered for it.
        /// </summary>
        private void AddCoupler()
        {
            // The coupler is found in the catalogue by id alone and added with AddTarget, not
            // placed under the drive.
            var couplerId = ProjectBuilder.AddTarget(AppsModuleHelper.GetCtDeviceIdentificationFromIdOnly(_wizardForm.CoulplerId), _wizardForm.CouplerIoWizard.DeviceName);
            if (couplerId == Guid.Empty)
            {
                throw new Exception("Failed to add the coupler " + _wizardForm.CoulplerId);
            }

            // Rows whose module has no encoding are skipped. A null address leaves the coupler
            // without one.
            AddCouplerModules(_wizardForm.CouplerIoWizard.InitialSliceOptions, couplerId);
            if (_wizardForm.CouplerIoWizard.CommsAddressAndProtocol != null)
            {
                ProjectWizardHelper.AddDeviceCommsAddress(couplerId, _wizardForm.CouplerIoWizard.CommsAddressAndProtocol);
            }
        }

        protected override bool ShowWizard()
        {
            // The form receives the same mode, id and type that PopulateProject later uses to
            // decide which device is the drive.
            _wizardForm = new OptionModuleProjectWizardForm(IsDriveSelectionMode, DeviceId, DeviceType);
            return _wizardForm.ShowDialog() == DialogResult.OK;
        }
    }
}
