using _3S.ElreVia.Core.Objects;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    /// <summary>
    /// Coupler wizards run with no dialog: ShowWizard always reports success and there is nothing
    /// to dispose.
    /// </summary>
    public abstract class IoCouplerProjectWizardBase : ProjectWizardBase
    {
        /// <summary>
        /// Device identification id of the coupler each derived wizard creates.
        /// </summary>
        protected abstract string DeviceId { get; }

        protected override void DisposeObjects()
        {

        }

        protected override bool ShowWizard()
        {
            return true;
        }
    }
}
