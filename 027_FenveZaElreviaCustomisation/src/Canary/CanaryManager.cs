/*
 * When the environment reports canary mode, this hooks engine UI-ready, application-exit and
 * primary-project-switch events once all system instances are available. Each switch to a non-null
 * project then sets the version compatibility manager to ignore version selection always. The
 * UI-ready and exit handlers have empty bodies. Exceptions thrown while subscribing or while
 * setting the mode are caught and discarded.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VersionCompatibilityManager;
using FenveZa.MachineControlStudio.Common;
using System;
using ElreVia = global::_3S.ElreVia;

namespace FenveZa.Elrevia.Customisation.Canary
{
    // Enable Version Compatibility Prompt removal in Canary mode

    [TypeGuidAttribute("{0923C5A5-DD07-4FC4-B68D-17DCB39A4810}")]
    [SystemInterface("FenveZa.Elrevia.Customisation.Canary.CanaryManager")]
    public class CanaryManager : ISystemInstanceRequiresInitialization
    {
        private void Engine_UIOptsReady()
        {
        }

        private void Application_ApplicationClosing(object sender, EventArgs e)
        {
        }

        // Set version selection mode on primary project detection only in Canary mode
        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // A null new project leaves the selection mode as it is.
            if(newProject != null)
            {
                try
                {
                    // A failure to resolve the manager or to set the mode is discarded, so the
                    // project switch carries on.
                    IVersionCompatibilityManager vm = global::_3S.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IVersionCompatibilityManager3>();
                    vm.SetVersionSelectionMode(VersionSelectionMode.IgnoreAlways);
                }
                catch (Exception)
                {

                }
            }
        }

        public void OnAllSystemInstancesAvailable()
        {
            // Outside canary mode no handler is attached, so this class never changes the mode.
            if(APEnvironment.InCanaryMode)
            {
                try
                {
                    APEnvironment.Engine.UIReady += new EngineStateHandler(Engine_UIOptsReady);
                    System.Windows.Forms.Application.ApplicationExit += new EventHandler(Application_ApplicationClosing);
                    
                    APEnvironment.Engine.Projects.PrimaryProjectSwitched +=Projects_PrimaryProjectSwitched;
                }
                catch(Exception)
                {
                }

            }
        }
    }
}
