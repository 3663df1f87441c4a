// File: NetworkScanProjectWizard.cs
// Description: This project wizard starts with a NetworkScan as an input.

using System.Windows.Forms;
using FenveZa.MachineControlStudio.ProjectBuilder;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.NetworkScanner;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ImplementationObject;


namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.Projects
{
    [TypeGuid("{02D008EF-1809-4149-A332-41C22398FFA1}")]
    public class NetworkScanProjectWizard : ProjectWizardBase
    {
        /// <summary>
        /// Null until the ImplementationObjectFactory property is first read; after that it holds
        /// the instance that property created.
        /// </summary>
        private IImplementationObjectFactory _implementationObjectFactory;
        /// <summary>
        /// Set by ShowWizard, read by PopulateProject and released by DisposeObjects, so ShowWizard
        /// has to run before PopulateProject can use it.
        /// </summary>
        private INetworkScanner _scannerDialog;

        private IImplementationObjectFactory ImplementationObjectFactory
        {
            get
            {
                // Creates the factory through the component manager on the first read and caches
                // it, so later reads return the same instance.
                return _implementationObjectFactory ?? (_implementationObjectFactory =
                    ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(
                        ObjectGuids.Elrevia.StImplementationObjectFactory));
            }
        }

        protected override void DisposeObjects()
        {
            // Without this check, disposing a wizard whose ShowWizard never ran would fail,
            // because no scanner dialog was created.
            if (_scannerDialog != null)
            {
                _scannerDialog.Dispose();
            }
        }

        protected override void PopulateProject()
        {
            // Builds the project from the top-level devices the scan discovered, using the factory
            // from the property above.
            ProjectBuilder.PopulateFromNetworkScan(_scannerDialog.TopLevelDiscoveredDevices, 
                ImplementationObjectFactory);
        }

        protected override bool ShowWizard()
        {
            _scannerDialog = 
                CoreHelper.CreateInstanceSafe<INetworkScanner>(ObjectGuids.Mcs.NetworkScanner);

            // The dialog is shown with the frame form's window handle as owner and in native
            // lookup mode, and its boolean result becomes the result of ShowWizard.
            return _scannerDialog.ShowDialog(((IWin32Window)SystemInstances.FrameForm).Handle, ProjectLookupMode.Native);
        }
    }
}
