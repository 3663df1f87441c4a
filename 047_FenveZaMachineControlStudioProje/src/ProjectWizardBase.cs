/*
 * Runs the wizard flow shared by every project wizard. It creates a project builder, stops if the
 * project path already exists, shows the subclass's form, creates the project, and lets the
 * subclass populate it inside one compound undo action. Subclasses supply the form, the population
 * and the disposal of their form through the three abstract members, and reach the builder through
 * ProjectBuilder.
 */
using System;
using System.IO;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;


using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.ProjectBuilder;
using FenveZa.MachineControlStudio.ProjectWizards.Properties;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    public abstract class ProjectWizardBase : IProjectWizard
    {
        private IProjectBuilder _projectBuilder;

        /// <summary>
        /// Guid.Empty here and -1 for ProjectHandle stand for "no builder created yet".
        /// </summary>
        protected Guid ActiveApplication => _projectBuilder?.Project.ActiveApplication ?? Guid.Empty;

        protected IProjectBuilder ProjectBuilder => _projectBuilder;

        protected int ProjectHandle => _projectBuilder?.Project.Handle ?? -1;

        protected abstract void DisposeObjects();

        protected abstract void PopulateProject();

        protected abstract bool ShowWizard();

        public IProject Execute(string projectName, string projectLocation)
        {
            IUndoManager undoManager = null;
            Exception wizardException = null;
            try
            {
                _projectBuilder = CoreHelper.CreateInstanceSafe<IProjectBuilder>(ObjectGuids.Mcs.ProjectBuilder);
                if (_projectBuilder == null)
                {
                    throw new Exception("Unable to create Project Builder.");
                }

                if (_projectBuilder.CheckIfProjectExists(Path.Combine(projectLocation, projectName)))
                {
                    // An existing project at the combined path ends the wizard before any form is
                    // shown, and null tells the caller no project was made.
                    return null;
                }

                if (!ShowWizard())
                {
                    return null;
                }

                if (!_projectBuilder.Create(projectName, projectLocation))
                {
                    return null;
                }


               undoManager = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetUndoManager(_projectBuilder.Project.Handle);
                if (undoManager == null)
                {
                    throw new Exception("Unable to create Undo manager.");
                }

                // Everything PopulateProject adds is grouped into one compound action, which the
                // finally block closes.
                undoManager.BeginCompoundAction(string.Empty);

                PopulateProject();

                return _projectBuilder.Project;
            }
            catch (Exception e)
            {
                // The exception is kept rather than rethrown, so Execute returns null and the
                // finally block reports the message.
                wizardException = e;
                return null;
            }
            finally
            {
                // Runs on every exit, including returns before ShowWizard, which is why subclasses
                // null-check their form.
                DisposeObjects();

                undoManager?.EndCompoundAction();

                if (wizardException != null)
                {
                    MessageBox.Show(string.Format(Resources.FormError, wizardException.Message), Resources.WizardError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // On failure, the builder is disposed and the undo history cleared after the
                    // compound action has ended. On success, the builder is kept because its
                    // Project is returned.
                    _projectBuilder?.Dispose();
                    undoManager?.Clear();
                }
            }
        }
    }
}
