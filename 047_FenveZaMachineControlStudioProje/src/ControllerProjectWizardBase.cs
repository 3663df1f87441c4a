/*
 * Builds a controller project from the choices made in a modal controller wizard form. ShowWizard
 * must run first, so that the form exists when the base class later calls PopulateProject.
 * PopulateProject adds the selected controller as the project target and gives it the default
 * tasks in the chosen implementation. It then places any Ethernet masters under a new Ethernet
 * adapter and the root masters directly under the target.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core;
using FenveZa.ElreVia.Comms.Address;

using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Identifiers;
using FenveZa.MachineControlStudio.ProjectBuilder;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    public abstract class ControllerProjectWizardBase : ProjectWizardBase
    {
        /// <summary>
        /// Set by ShowWizard and read by PopulateProject. DisposeObjects null-checks it because the
        /// base class calls it even when the form was never opened.
        /// </summary>
        private ControllerProjectWizardForm _wizardForm;

        protected abstract string DeviceId { get; }

        protected override void DisposeObjects()
        {
            _wizardForm?.Dispose();
        }

        protected override void PopulateProject()
        {
            // A null or empty name from the form falls back to the Drive resource string.
            var deviceName = string.IsNullOrEmpty(_wizardForm.NewDeviceName)
                ? Properties.Resources.Drive
                : _wizardForm.NewDeviceName;
            var targetId = ProjectBuilder.AddTarget(_wizardForm.SelectedDevice.DeviceDesc.DeviceIdentification, deviceName);

            ProjectBuilder.AddDefaultObjectsToTarget(targetId, _wizardForm.TasksToCreate,
                _wizardForm.SelectedPouImplementationObjectFactory, false);

            // The adapter is created only when there is at least one Ethernet master. An empty
            // adapter id aborts population with an exception, which the base Execute catches and
            // reports.
            if (_wizardForm.EthernetMasters.Any())
            {
                var ethernetId = ProjectBuilder.AddEthernetAdapter(targetId);

                if (ethernetId == Guid.Empty)
                {
                    throw new Exception("Failed to add Ethernet adatper");
                }

                foreach (var ethernetMaster in _wizardForm.EthernetMasters)
                {
                    ProjectBuilder.AddDevice(ethernetMaster, ethernetId);
                }
            }

            // Root masters go straight under the target whether or not an Ethernet adapter was
            // added.
            foreach (var rootMaster in _wizardForm.RootMasters)
            {
                ProjectBuilder.AddDevice(rootMaster, targetId);
            }
        }

        protected override bool ShowWizard()
        {
            _wizardForm = new ControllerProjectWizardForm(DeviceId);
            return _wizardForm.ShowDialog() == DialogResult.OK;
        }
    }
}
