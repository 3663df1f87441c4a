using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.ProjectWizards.ProjectWizards.IO.Couplers
{
    /// <inheritdoc />
    /// <summary>
    /// Class handling the Project Wizard for the IO-210 BC device.
    /// </summary>
    [TypeGuid("{36FB0B98-1B3C-48FD-BA22-D223BB9B3BFC}")]
    public class IO210_BCProjectWizard : IoCouplerProjectWizardBase
    {
        /// <summary>
        /// Sets the coupler device ID that filters the device list to the IO-210 BC.
        /// </summary>
        public IO210_BCProjectWizard()
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Filters for IO-210 BC devices.
        /// </summary>
        protected override string DeviceId => "1060 2004";
    }
}
