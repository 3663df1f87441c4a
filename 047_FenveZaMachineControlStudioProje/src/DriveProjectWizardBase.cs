/*
 * Builds a drive project from a modal drive wizard form, which may also configure the drive's
 * onboard MCi and an I/O coupler with modules. ShowWizard creates the form preset with the default
 * name and the concrete wizard's device id. The base class then calls PopulateProject, which reads
 * the form's results, and finally DisposeObjects. Each device is created through ProjectBuilder; a
 * target that comes back as an empty Guid is turned into an exception.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms.Address;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;


using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Identifiers;
using FenveZa.MachineControlStudio.ProjectBuilder;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    public abstract class DriveProjectWizardBase : ProjectWizardBase
    {
        /// <summary>
        /// Shared by ShowWizard, PopulateProject, AddCoupler and AddCouplerModules, and null until
        /// ShowWizard runs.
        /// </summary>
        private DriveProjectWizardForm _wizardForm;

        protected abstract string DeviceId { get; }

        /// <summary>
        /// Looked up through CoreHelper on each access rather than stored in a field.
        /// </summary>
        private static IAutoAddressHelper AddressHelper => CoreHelper.GetSystemInstance<IAutoAddressHelper>();

        #region Helpers
        private void AddAxisDevices(int quantity, int deviceType, string deviceId, string namePrefix, Guid connectorId)
        {
            for (var i = 0; i < quantity; i++)
            {
                var suffix = "";
                // Only the first device keeps the bare prefix. For quantity 3 and prefix "Axis",
                // the names are Axis, Axis_1 and Axis_2.
                if (i > 0)
                {
                    suffix = $"_{i}";
                }
                // A new factory is requested for every device. If it cannot be created, the
                // null-conditional passes null as the entry to AddDevice.
                var deviceDescriptionEntryFactory = CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(ObjectGuids.Mcs.DeviceDescriptionEntryFactory);
                ProjectBuilder.AddDevice(deviceDescriptionEntryFactory?.CreateDeviceDescriptionEntry(deviceType, deviceId, namePrefix + suffix), connectorId);
            }
        }

        private void AddCouplerModules(DataTable sliceOptions, Guid connectorId)
        {
            // Collects the names of the modules placed so far, so that GetUniqueSliceName can tell
            // repeated module names apart.
            var moduleNames = Enumerable.Empty<string>().ToList();

            foreach (DataRow moduleRow in sliceOptions.Rows)
            {
                // Maps the row's module name to its device encoding. When no key matches,
                // FirstOrDefault yields a default pair whose Value is null, and that row is
                // skipped.
                var moduleDeviceEncoding = _wizardForm.CouplerIoWizard.SliceAndLookupKey.FirstOrDefault(k =>
                    k.Key == (string)moduleRow[_wizardForm.CouplerIoWizard.ModuleColId]).Value;

                if (moduleDeviceEncoding == null)
                    continue;

                // The name is recorded before the unique name is computed, so the current module
                // is already among the names passed to GetUniqueSliceName.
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
        /// The drive with the tasks chosen (in the language chosen); the onboard MCi, when its tab
        /// was shown, with its own tasks; the coupler, when modules were chosen for it.
        /// </summary>
        protected override void PopulateProject()
        {
            var deviceName = string.IsNullOrEmpty(_wizardForm.NewDeviceName)
                ? Properties.Resources.Drive
                : _wizardForm.NewDeviceName;
            // The drive comes from the form's selected description, and the drive becomes the
            // target every later step hangs off.
            var targetId = ProjectBuilder.AddTarget(_wizardForm.SelectedDeviceDescription.DeviceIdentification, deviceName);
            if (targetId == Guid.Empty)
            {
                throw new Exception("Failed to add the drive " + deviceName);
            }

            ProjectBuilder.AddDefaultObjectsToTarget(targetId, _wizardForm.TasksToCreate,
                _wizardForm.SelectedPouImplementationObjectFactory, false);

            var onboardMCi = _wizardForm.FFMCiWizard;
            // Without an MCi wizard, or with a null TasksToCreate, the onboard MCi gets no tasks.
            if (onboardMCi?.TasksToCreate != null)
            {
                // Finds the onboard MCi among the objects already below the new target, taking the
                // first one that DeviceTypeHelper.IsFFMCi accepts. Guid.Empty is used when none is
                // found.
                var onboardMCiId = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(targetId)?.FirstOrDefault(DeviceTypeHelper.IsFFMCi)?.MetaObject.ObjectGuid ?? Guid.Empty;
                ProjectBuilder.AddDefaultObjectsToTarget(onboardMCiId, onboardMCi.TasksToCreate,
                    onboardMCi.SelectedPouImplementationObjectFactory, false);
            }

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
            // The coupler is looked up in the catalogue by id alone and added with AddTarget like
            // the drive, not placed under it.
            var couplerId = ProjectBuilder.AddTarget(AppsModuleHelper.GetCtDeviceIdentificationFromIdOnly(_wizardForm.CoulplerId), _wizardForm.CouplerIoWizard.DeviceName);
            if (couplerId == Guid.Empty)
            {
                throw new Exception("Failed to add the coupler " + _wizardForm.CoulplerId);
            }

            // Rows whose module has no encoding are left out. A null address leaves the coupler
            // without one.
            AddCouplerModules(_wizardForm.CouplerIoWizard.InitialSliceOptions, couplerId);
            if (_wizardForm.CouplerIoWizard.CommsAddressAndProtocol != null)
            {
                ProjectWizardHelper.AddDeviceCommsAddress(couplerId, _wizardForm.CouplerIoWizard.CommsAddressAndProtocol);
            }
        }

        protected override bool ShowWizard()
        {
            // NewDeviceName is preset to the same Drive resource that PopulateProject falls back
            // to when the user clears the name.
            _wizardForm = new DriveProjectWizardForm()
            {
                NewDeviceName = Properties.Resources.Drive,
                NewDeviceType = DeviceId
            };
            return _wizardForm.ShowDialog() == DialogResult.OK;
        }
    }
}
